/*
 * Makes the last column of a details-view list fill the remaining width on each resize, by setting
 * its width to -2 before normal message handling.
 */
using System.Windows.Forms;

    internal class AutoSizeListView : System.Windows.Forms.ListView
{
    const int WM_SIZE = 0x0005; // in Winuser.h

    protected override void WndProc(ref Message message)
    {
        if (message.Msg == WM_SIZE)
        {
            if (this.View == View.Details)
                if (this.Columns.Count > 0)
                    Columns[Columns.Count - 1].Width = -2;
        }
        base.WndProc(ref message);
    }
}
