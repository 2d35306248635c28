/*
 * Keeps the groove settings as text in the given units: depth, width and margin from the edge.
 * Each _U property converts its value through Core_Utils.GetSize_in_U when read.
 */
using System;
using OldModel_temp;

///<summary>
///Описывает параметры Пазов.
///</summary>
[Serializable]
public class GrooveProcessing
{
    public string ProcessingName;
    private Dimensions_Units units = Dimensions_Units.MM;

    private string depth;
    public string Depth { get { return depth; } }
    public int Depth_U { get { return Core_Utils.GetSize_in_U(depth, units); } }


    private string width;
    public string Width { get { return width; } }
    public int Width_U { get { return Core_Utils.GetSize_in_U(width, units); } }


    private string margin;
    public string Margin { get { return margin; } }
    public int Margin_U { get { return Core_Utils.GetSize_in_U(margin, units); } }


	/// <summary>
	/// Arguments come in the order depth, width, margin; StartUp_Script passes SlotsDeep,
	/// SlotsWidth and SlotsOffset in that order.
	/// </summary>
	public GrooveProcessing(string Groove_Depth, string Groove_Width, string Margin_from_Edge, Dimensions_Units Units)
	{
	    units = Units;

	    depth = Groove_Depth;
	    width = Groove_Width;
	    margin = Margin_from_Edge;
	}
	
	/// <summary>
	/// Replaces all three values and the units together.
	/// </summary>
	public void Update_Processing(string Groove_Depth, string Groove_Width, string Margin_from_Edge, Dimensions_Units Units)
	{
	    units = Units;
        depth = Groove_Depth;
        width = Groove_Width;
        margin = Margin_from_Edge;
	}
}
