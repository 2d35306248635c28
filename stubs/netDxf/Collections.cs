// Stand-in for the netDxf library (not netDxf itself): the document's collections the project's scripts fill.
using System.Collections.Generic;
using netDxf.Entities;
using netDxf.Tables;

namespace netDxf.Collections
{
    public class DrawingEntities : List<EntityObject>
    {
    }

    // Holds the layer "0" from the start, as a DXF drawing does
    public class Layers : List<Layer>
    {
        public Layers()
        {
            Add(new Layer("0"));
        }
    }
}
