/*
 * Holds the folder paths the app uses for projects and exported files. Each export folder (PDF,
 * XLS, CSV, TXT, DXF, XML) and the active project path falls back to Progects while its own value
 * is null or empty. Progects in turn falls back to Application.persistentDataPath, so these
 * getters return a usable folder before anything is set. Downloads, Documents and Desktop have no
 * fallback and stay empty until assigned.
 */
using UnityEngine;

public class AppPathes
{
    public string DownloadsFolder { get; set; } = "";
    public string DocumentsFolder { get; set; } = "";
    public string DeskTopFolder { get; set; } = "";

    private string _progects = "";
    /// <summary>
    /// Assigning null or "" restores the fallback, so callers can clear a custom folder without
    /// knowing the default.
    /// </summary>
    public string Progects
    {
        get
        {
            if (string.IsNullOrEmpty(_progects)) return Application.persistentDataPath;
            return _progects;
        }
        set { _progects = value; }
    }

    private string _active_Project_Path = "";
    /// <summary>
    /// Reads through Progects, not the raw field, so an unset project folder chains on to
    /// persistentDataPath.
    /// </summary>
    public string Active_Project_Path
    {
        get
        {
            if (string.IsNullOrEmpty(_active_Project_Path)) return Progects;
            return _active_Project_Path;
        }
        set { _active_Project_Path = value; }
    }

    private string _pDFs = "";
    /// <summary>
    /// Example: with nothing set, PDFs, XLSs and the other export folders all return
    /// persistentDataPath. Setting only Progects moves them all at once.
    /// </summary>
    public string PDFs
    {
        get
        {
            if (string.IsNullOrEmpty(_pDFs)) return Progects;
            return _pDFs;
        }
        set { _pDFs = value; }
    }

    private string _xLSs = "";
    public string XLSs
    {
        get
        {
            if (string.IsNullOrEmpty(_xLSs)) return Progects;
            return _xLSs;
        }
        set { _xLSs = value; }
    }

    private string _cSVs = "";
    public string CSVs
    {
        get
        {
            if (string.IsNullOrEmpty(_cSVs)) return Progects;
            return _cSVs;
        }
        set { _cSVs = value; }
    }

    private string _tXTs = "";
    public string TXTs
    {
        get
        {
            if (string.IsNullOrEmpty(_tXTs)) return Progects;
            return _tXTs;
        }
        set { _tXTs = value; }
    }

    private string _dXFs = "";
    public string DXFs
    {
        get
        {
            if (string.IsNullOrEmpty(_dXFs)) return Progects;
            return _dXFs;
        }
        set { _dXFs = value; }
    }

    private string _xMLs = "";
    public string XMLs
    {
        get
        {
            if (string.IsNullOrEmpty(_xMLs)) return Progects;
            return _xMLs;
        }
        set { _xMLs = value; }
    }

}
