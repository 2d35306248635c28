// Stand-in for the netDxf library (not netDxf itself): drawing units, values as the DXF $INSUNITS codes.
namespace netDxf.Units
{
    public enum DrawingUnits
    {
        Unitless = 0,
        Inches = 1,
        Millimeters = 4
    }
}
