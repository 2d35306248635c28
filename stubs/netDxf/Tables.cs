// Stand-in for the netDxf library (not netDxf itself): the table objects the project's scripts use.
namespace netDxf.Tables
{
    public class Layer
    {
        internal string Name { get; }

        public Layer(string name)
        {
            Name = name;
        }
    }
}
