/*
 * Runs MainForm, passing the first command-line argument or null.
 */
using System;
using System.Windows.Forms;

static class Program
{
	[STAThread]
	static void Main(string[] args)
	{
		Application.EnableVisualStyles();
		Application.Run(new MainForm(args.Length > 0 ? args[0] : null));
	}
}
