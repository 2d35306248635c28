/*
 * On Start, reads an order from a fixed file path and logs its part count. It then writes DXF
 * output for that order into a fixed folder using default DXF_Options.
 */
using UnityEngine;

public class TestDxf : MonoBehaviour
{
    // Start is called before the first frame update

    private void Start()
    {
        IOScript IO = new IOScript();

        Order order;
        bool createNew;
        string errorString;
        order = IO.readFile("D:\\Temp\\DXFTest\\_1.sct", out createNew, out errorString);

        Debug.Log("Test Parts Count " + order.Parts.Count);

        DXF_Writer DXF = new DXF_Writer();


        DXF_Options opt = new DXF_Options();

        string path;
        DXF.WriteDXFs(order, "D:\\Temp\\DXFTest", opt, out path);

      

    }
}
