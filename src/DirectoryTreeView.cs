/*
 * A TreeView that ignores background-erase messages, so it skips erasing before each repaint.
 */
using System;
using System.Windows.Forms;


class DirectoryTreeView : System.Windows.Forms.TreeView
{		
	private const int WM_ERASEBKGND = 0x14;

	protected override void WndProc(ref Message m)
	{
		if (m.Msg == WM_ERASEBKGND)
		{
			m.Result = System.IntPtr.Zero;
			return;
		}
		base.WndProc(ref m);
	}
}
