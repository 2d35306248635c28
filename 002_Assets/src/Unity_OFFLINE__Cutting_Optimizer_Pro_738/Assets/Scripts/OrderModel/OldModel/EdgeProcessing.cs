/*
 * Keeps one edge treatment as text in the given units: a name, a thickness and an optional extra
 * processing value. The _U properties convert the text through Core_Utils.GetSize_in_U on every
 * read, so they follow any Update_Processing call.
 */
using System;
using OldModel_temp;

///<summary>
/// Описывает параметры обработки кромки:
/// толщину окантовки,
/// наличие доп обработки кромки (Криволинейный рез и т.д.),
///</summary>
[Serializable]
public class EdgeProcessing
{
    public string ProcessingName = "";

    Dimensions_Units units = Dimensions_Units.MM;
	private string thickness;

    public string Thickness
    {
        get { return thickness; }
    }

    /// <summary>
    /// Thickness converted with the stored units and recomputed on each access.
    /// </summary>
    public int Thick_U
    {
        get { return Core_Utils.GetSize_in_U(thickness, units); }
    }

	public bool isExtraProcessing;
	private string processing;

    public string Processing
    {
        get { return processing; }
    }

    /// <summary>
    /// Gives 0 when isExtraProcessing is false, whatever processing holds.
    /// </summary>
    public int Process_U
    {
        get { return (isExtraProcessing) ? Core_Utils.GetSize_in_U(processing, units) : 0; }
    }

    public EdgeProcessing(string Description, string Thick, bool is_Extra_Processing, string Extra_Processing, Dimensions_Units Units)
	{
        this.isExtraProcessing = is_Extra_Processing;
        units = Units;
	    this.ProcessingName = Description;
        thickness = Thick;
	    processing = Extra_Processing;
	}
	
	/// <summary>
	/// Overwrites every field with the same assignments as the constructor, so an instance can be
	/// reused in place.
	/// </summary>
	public void Update_Processing(string Description, string Thick, bool is_Extra_Processing, string Extra_Processing, Dimensions_Units Units)
	{
        this.isExtraProcessing = is_Extra_Processing;
        units = Units;
	    this.ProcessingName = Description;
        thickness = Thick;
	    processing = Extra_Processing;
	}
}
