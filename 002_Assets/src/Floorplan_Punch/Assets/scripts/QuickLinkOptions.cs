/// <summary>
/// Pairs a display name with a full path; both properties stay settable after construction.
/// </summary>
public class QuickLinkOptions
{
    public string Name { get; set; }
    public string FullPath { get; set; }

    public QuickLinkOptions() { }
    public QuickLinkOptions(string name, string fullPath)
    {
        Name = name;
        FullPath = fullPath;
    }
}
