// Stand-in for CHDIR_WF.exe, the maker's folder chooser (not the maker's program), written from
// its callers (DXF_Script, KDT_Script, AppSettingsScript): a folder dialog; on OK the chosen
// folder is stored as the user's environment variable GarneNoXmlPath, on Cancel nothing is stored.
using System;
using System.Windows.Forms;

static class CHDIR_WF
{
    [STAThread]
    static void Main()
    {
        using (FolderBrowserDialog dialog = new FolderBrowserDialog())
            if (dialog.ShowDialog() == DialogResult.OK)
                Environment.SetEnvironmentVariable("GarneNoXmlPath", dialog.SelectedPath, EnvironmentVariableTarget.User);
    }
}
