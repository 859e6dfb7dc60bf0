using System.Windows.Forms;

    /// <summary>
    /// A panel that supports double buffering
    /// </summary>
    internal class DoubleBufferedPanel : Panel
    {
        public DoubleBufferedPanel()
            : base()
        {
            this.DoubleBuffered = true;
        }
    }
