/*
 * Returns a settings folder under the machine-wide application data folder, nested under a fixed
 * folder and the product name, and creates any missing folders in that chain on every read.
 */
using System;
using System.Windows.Forms;
using System.IO;

    internal class AppDataPaths
    {
                public static string DataFolder
                {
                    get
                    {
                        string p = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "macros.infotainment", Application.ProductName, "settings"); 
                        if (!Directory.Exists(p))
                            Directory.CreateDirectory(p);
                        return p;
                    }
                }
    }
