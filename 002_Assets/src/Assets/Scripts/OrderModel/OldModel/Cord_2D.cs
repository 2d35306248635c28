#region

using OldModel_temp;

#endregion

/// <summary>
///     Описывает координаты вырезанного прямоугольника, а также его повернутости и информации о листе, на котором он
///     лежит
/// </summary>
public class Cord_2D
{
    public int X;

    public int Y;
	public bool Turned;

	/// <summary>
	/// Defaults to -1, but the constructor always overwrites it with the sheet passed in.
	/// </summary>
	public int Sheet = -1;

    public Cord_2D(int x, int y, bool Turn, int sheet)
	{
        X = x; Y = y;
		Turned = Turn;
		Sheet = sheet;
	}
}
