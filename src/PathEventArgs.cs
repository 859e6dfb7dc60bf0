/*
 * Carries the folder path that DirectoryBrowser reports through PathChanged; handlers can read or
 * replace it.
 */
using System;
using System.IO;
using System.Windows.Forms;

class PathEventArgs : EventArgs
{
    string path;

    public PathEventArgs(string path)
    {
        this.path = path;
    }

    public string Path
    {
        get
        {
            return this.path;
        }
        set
        {
            this.path = value;
        }
    }
}
