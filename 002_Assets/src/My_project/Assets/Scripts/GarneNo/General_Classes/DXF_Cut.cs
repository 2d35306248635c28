/*
 * Holds the start and end points of one cut segment as netDxf vectors.
 */
using GarneNo.Core.Utils;

public class DXF_Cut
{
    public netDxf.Vector2 startPoint;
    public netDxf.Vector2 endPoint;
    public DXF_Cut(netDxf.Vector2 start, netDxf.Vector2 end)
    {
        startPoint = start;
        endPoint = end;
    }
}
