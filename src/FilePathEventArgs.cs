/*
 * Event data holding one file path, which may be null and can be reassigned later.
 */
using System;

class FilePathEventArgs : EventArgs
{
    private string path;

    public FilePathEventArgs(string filePath)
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
