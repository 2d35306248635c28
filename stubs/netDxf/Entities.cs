// Stand-in for the netDxf library (not netDxf itself): the entities the project's scripts draw.
using System.Collections.Generic;
using System.IO;
using netDxf.Tables;

namespace netDxf.Entities
{
    public abstract class EntityObject
    {
        public Layer Layer { get; set; }
        public AciColor Color { get; set; } = AciColor.ByLayer;

        internal abstract void Write(TextWriter w);

        protected void WriteCommon(TextWriter w, string type)
        {
            DxfDocument.Codes(w, 0, type, 8, Layer?.Name ?? "0", 62, Color.Index);
        }
    }

    // R12 POLYLINE with its VERTEX list and SEQEND
    public class Polyline2D : EntityObject
    {
        private readonly List<Vector2> _vertexes;
        private readonly bool _isClosed;

        public Polyline2D(IEnumerable<Vector2> vertexes, bool isClosed)
        {
            _vertexes = new List<Vector2>(vertexes); // the caller clears its list after
            _isClosed = isClosed;
        }

        internal override void Write(TextWriter w)
        {
            WriteCommon(w, "POLYLINE");
            DxfDocument.Codes(w, 66, 1, 10, 0.0, 20, 0.0, 30, 0.0, 70, _isClosed ? 1 : 0);
            foreach (Vector2 v in _vertexes)
            {
                WriteCommon(w, "VERTEX");
                DxfDocument.Codes(w, 10, v.X, 20, v.Y, 30, 0.0);
            }
            WriteCommon(w, "SEQEND");
        }
    }

    // Named by the scripts (using alias) only: nothing draws a text.
    public class Text
    {
    }
}
