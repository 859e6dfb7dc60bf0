using System;

/// <summary>
/// Carries one file path; a null path means no file.
/// </summary>
class PathEventArgs2 : EventArgs
{
    private string path;

    public PathEventArgs2(string filePath)
    {
        path = filePath;
    }

    public string FilePath
    {
        set
        {
            path = value;
        }

        get
        {
            return path;
        }
    }
}
