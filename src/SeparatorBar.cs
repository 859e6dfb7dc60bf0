/*
 * Paints a black vertical line, two pixels wide, along the left edge of a narrow, double-buffered
 * control.
 */
using System.Drawing;
using System.Windows.Forms;

internal class SeparatorBar: Control {
  public SeparatorBar() {
    Name = "ctlKeyframesTimeWindow";
    this.Size = new System.Drawing.Size(2, 50);
    DoubleBuffered = true;
    Width = 2;
  }
  protected override void OnPaint(PaintEventArgs e) {
    using (Pen pen = new Pen(Color.Black, 2)) {
      e.Graphics.DrawLine(pen, 0, 0, 0, Height);
    }
    base.OnPaint(e);
  }
}
