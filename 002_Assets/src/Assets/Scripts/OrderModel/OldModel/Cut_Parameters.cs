/// <summary>
/// Holds a blade width and a margin as read-only integers, set only through its private
/// constructor.
/// </summary>
public class Cut_Parameters
{
    private int blade;
    private int margin;

    public int Blade
    {
        get { return blade; }
    }

    public int Margin
    {
        get { return margin; }
    }

    private Cut_Parameters(int BladeWidth, int Margin)
    {
        blade = BladeWidth;
        this.margin = Margin;
    }
}
