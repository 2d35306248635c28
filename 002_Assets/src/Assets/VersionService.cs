using System;

/// <summary>
/// Serializable class holding a version and a build of the client.
/// </summary>
[Serializable]
public class VersionInfo
{
    public string version;
    public string build;

    /// <summary>
    /// Both fields stay null until a serializer or caller assigns them.
    /// </summary>
    public VersionInfo()
    {
    }
}
