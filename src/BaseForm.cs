using System;
using System.Windows.Forms;

/// <summary>
/// Base of the editor panels shown under the timeline. An editor raises Changed after every edit
/// it has written into the show, so the host can mark the project as modified.
/// </summary>
internal class BaseForm : UserControl
{
    public event EventHandler Changed;

    /// <summary>
    /// Raises Changed with this editor as the sender.
    /// </summary>
    protected void OnChanged()
    {
        if (Changed != null)
            Changed(this, EventArgs.Empty);
    }
}
