/// <summary>
/// Holds DXF output settings: start point, direction, Hod mode, a sorting axis that defaults to Y,
/// and flags for contour, parts, cuts, cut optimizing, rests, texts and colour, all on by default.
/// </summary>
public class DXF_Options
{
	public StartingPoint StartPoint { get; set; }
	public DXF_Direction Direction { get; set; }

	public Obhod Hod { get; set; }

	public bool Contur { get; set; } = true;
	public bool Parts { get; set; } = true;
	public Axis SortingAxis = Axis.Y;
	public bool Cuts { get; set; } = true;
	public bool Optimize_Cuts { get; set; } = true;
	public bool Rests { get; set; } = true;
	public bool Texts { get; set; } = true;
	public bool Colored { get; set; } = true;
}
