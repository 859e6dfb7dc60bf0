using System.Drawing;
using System.Windows.Forms;
using AxWMPLib;
using HI.Common.Configuration;

/// <summary>
/// The borderless window that hosts the media player playing a show's audio and video. It is
/// shown full size on the video display chosen in the screen menu, and stays hidden when none is
/// chosen or that display is gone; the player plays either way.
/// </summary>
internal class VideoWindow : Form
{
    private AxWindowsMediaPlayer player;

    public VideoWindow()
    {
        this.player = new AxWindowsMediaPlayer();
        this.player.Dock = DockStyle.Fill;
        this.Controls.Add(this.player);
        this.BackColor = Color.Black;
        this.FormBorderStyle = FormBorderStyle.None;
        this.ShowInTaskbar = false;
        this.StartPosition = FormStartPosition.Manual;
    }

    public AxWindowsMediaPlayer Player
    {
        get { return this.player; }
    }

    public void ShowOnScreen()
    {
        string videoDisplay = SpaghettiConfiguration.Instance.VideoDisplay;
        if (videoDisplay == null)
        {
            return;
        }
        foreach (Screen screen in Screen.AllScreens)
        {
            // The display is named as the screen menu names it: the part of the device name after
            // the last backslash, cut at the first NUL.
            string name = screen.DeviceName.Substring(screen.DeviceName.LastIndexOf('\\') + 1);
            int end = name.IndexOf('\0');
            if (end != -1)
            {
                name = name.Substring(0, end);
            }
            if (name == videoDisplay)
            {
                this.Bounds = screen.Bounds;
                this.Show();
                return;
            }
        }
    }

    // MainForm keeps this window and its player for every playback, so closing it only hides it.
    protected override void OnFormClosing(FormClosingEventArgs e)
    {
        if (e.CloseReason == CloseReason.UserClosing)
        {
            e.Cancel = true;
            this.Hide();
        }
        base.OnFormClosing(e);
    }
}
