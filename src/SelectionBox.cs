/*
 * Shows a square control with a draggable, resizable selection rectangle, stored as four edges in
 * a logical 0..0xFFFF space and drawn by scaling down to pixels. A mouse press picks the edge,
 * corner or interior under the pointer. Button-held moves then drag that part, clamp it to the
 * space and to a minimum size, repaint and raise Changed. Buttonless moves only set the cursor and
 * record the drag offset. Arrow keys nudge the chosen part by one logical unit. SetView and the
 * Center, RelativeWidth and RelativeHeight properties convert between the edges and a centred,
 * y-up view with fractional sizes.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

class SelectionBox : Control
{
	/// <summary>
	/// Raised after each button-held mouse move and each handled key press; the args passed are the
	/// mouse or key event args.
	/// </summary>
	public event EventHandler Changed;
	/// <summary>
	/// Raised on every mouse-up while active, whatever handle is chosen.
	/// </summary>
	public event EventHandler Released;

	/// <summary>
	/// Chosen on mouse down and kept until the next press; keyboard nudges act on it too.
	/// </summary>
	enum DragHandle
	{
		None, TopEdge, BottomEdge, LeftEdge, RightEdge,
		TopLeftCorner, TopRightCorner, BottomLeftCorner, BottomRightCorner, Move,
	}

	/// <summary>
	/// When false, the box is not painted and mouse input is ignored, but OnPreviewKeyDown does not
	/// check it.
	/// </summary>
	private bool active = true;

	/// <summary>
	/// Logical coordinates in 0..0xFFFF with y growing downward; the drag clamps keep topY below
	/// bottomY and leftX below rightX by at least grip.
	/// </summary>
	private int topY, bottomY, leftX, rightX;

	private DragHandle handle;

	/// <summary>
	/// Offset from the box's top-left to the pointer, in logical units, so a Move drag keeps the
	/// grabbed point under the cursor instead of jumping.
	/// </summary>
	private Point dragOffset;

	/// <summary>
	/// scale is logical units per pixel; grip is four pixels in logical units, used both as hit
	/// tolerance and as the minimum box size during drags.
	/// </summary>
	private double scale, grip;

	public SelectionBox()
	{
		this.BackColor = Color.Black;
		this.Size = new Size(169, 169);

		topY = leftX = 0;
		// The default selection covers the whole area.
		bottomY = rightX = 0xFFFF;

		scale = 65535.0 / 169.0;
		grip = 4 * scale;

		handle = DragHandle.None;
	}

	protected override void OnSizeChanged(EventArgs e)
	{
		// Setting Width raises OnSizeChanged again with equal sides, and that nested call updates
		// scale, so returning here avoids doing it twice.
		if (this.Width != this.Height)
		{
			this.Width = this.Height;
			return;
		}

		// Example: Height 169 gives scale ≈ 387.8 and grip ≈ 1551 units.
		scale = 65535.0f / this.Height;
		grip = 4 * scale;

		base.OnSizeChanged(e);
	}

	protected override void OnPaint(PaintEventArgs e)
	{
		// The loop body runs at most once and ends in break, so it acts as "if (active)".
		while (active)
		{
			int X = (int)Math.Round(leftX / scale);
			int Y = (int)Math.Round(topY / scale);
			int Width = (int)Math.Round((rightX - leftX)/ scale);
			int Height = (int)Math.Round((bottomY - topY) / scale);
			Rectangle rect = new Rectangle(X, Y, Width, Height);

			// Keeps the right and bottom lines inside the last pixel; at 169 pixels a full box
			// maps to width 169, and this cuts it to 168.
			if (rect.Left + rect.Width > this.Width - 1)
				rect.Width = this.Width - rect.Left - 1;
			if (rect.Top + rect.Height > this.Height - 1)
				rect.Height = this.Height - rect.Top - 1;

			// The edge being dragged is drawn white and the rest red; during a move the whole
			// outline is white.
			if (handle != DragHandle.Move)
			{
				//top
                Pen p = (handle == DragHandle.TopEdge) ? Pens.White : Pens.Red;
				e.Graphics.DrawLine(p, rect.Left, rect.Top, rect.Left + rect.Width, rect.Top);

				//right
				p = (handle == DragHandle.RightEdge) ? Pens.White : Pens.Red;
				e.Graphics.DrawLine(p, rect.Left + rect.Width, rect.Top, rect.Left + rect.Width, rect.Top + rect.Height);

				//bottom
				p = (handle == DragHandle.BottomEdge) ? Pens.White : Pens.Red;
				e.Graphics.DrawLine(p, rect.Left, rect.Bottom, rect.Left + rect.Width, rect.Bottom);

				//left
				p = (handle == DragHandle.LeftEdge) ? Pens.White : Pens.Red;
				e.Graphics.DrawLine(p, rect.Left, rect.Top, rect.Left, rect.Top + rect.Height);
			}
			else
				e.Graphics.DrawRectangle(Pens.White, rect);

			break;
		}

		base.OnPaint(e);
	}

	protected override void OnMouseMove(MouseEventArgs e)
	{
		while (active)
		{
			int x = (int)Math.Round(e.X * scale);
			int y = (int)Math.Round(e.Y * scale);

			// Without a button, only the cursor and dragOffset change; the edges stay as they are.
			if (e.Button == MouseButtons.None)
			{
				if (x > leftX - grip && x < leftX + grip)
				{
					if (y > topY - grip && y < topY + grip)
						Cursor.Current = Cursors.SizeNWSE;
					else if (y > bottomY - grip && y < bottomY + grip)
						Cursor.Current = Cursors.SizeNESW;
					else
						Cursor.Current = Cursors.SizeWE;
				}
				else if (x > rightX - grip && x < rightX + grip)
				{
					if (y > topY - grip && y < topY + grip)
						Cursor.Current = Cursors.SizeNESW;
					else if (y > bottomY - grip && y < bottomY + grip)
						Cursor.Current = Cursors.SizeNWSE;
					else
						Cursor.Current = Cursors.SizeWE;
				}
				else if (y > topY - grip && y < topY + grip && x > leftX + grip && x < rightX - grip)
					Cursor.Current = Cursors.SizeNS;
				else if (y > bottomY - grip && y < bottomY + grip)
					Cursor.Current = Cursors.SizeNS;
				else if (x >= leftX + grip && x <= rightX - grip &&
						 y >= topY + grip && y < bottomY - grip &&
						 x > leftX + grip && x < rightX - grip)
				{
					// A Move drag uses the offset from the last buttonless move inside the
					// interior, which is the pointer position just before the press.
					this.dragOffset = new Point(x - leftX, y - topY);
					Cursor.Current = Cursors.SizeAll;
				}

				break;
			}

			// With handle None nothing moves, but Refresh and Changed below still run.
			switch (handle)
			{
				case DragHandle.TopEdge:
					topY = y;
					// Example: with bottomY 40000 and grip 1551.1, dragging the top past it gives
					// round(38448.9) = 38449.
					if (topY > bottomY - grip)
						topY = (int)Math.Round(bottomY - grip);
					if (topY < 0)
						topY = 0;

					break;

				case DragHandle.BottomEdge:
					bottomY = y;
					if (bottomY > 0xFFFF)
						bottomY = 0xFFFF;
					if (bottomY < topY + grip)
						bottomY = (int)Math.Round(topY + grip);

					break;

				case DragHandle.LeftEdge:
					leftX = x;
					if (leftX < 0)
						leftX = 0;
					if (leftX > rightX - grip)
						leftX = (int)Math.Round(rightX - grip);

					break;

				case DragHandle.RightEdge:
					rightX = x;
					if (rightX > 0xFFFF)
						rightX = 0xFFFF;
					if (rightX < leftX + grip)
						rightX = (int)Math.Round(leftX + grip);

					break;
				case DragHandle.TopLeftCorner:
					topY = y; if (topY > bottomY - grip) topY = (int)Math.Round(bottomY - grip); if (topY < 0) topY = 0;
					leftX = x; if (leftX < 0) leftX = 0; if (leftX > rightX - grip) leftX = (int)Math.Round(rightX - grip);
					break;
				case DragHandle.TopRightCorner:
					topY = y; if (topY > bottomY - grip) topY = (int)Math.Round(bottomY - grip); if (topY < 0) topY = 0;
					rightX = x; if (rightX > 0xFFFF) rightX = 0xFFFF; if (rightX < leftX + grip) rightX = (int)Math.Round(leftX + grip);
					break;
				case DragHandle.BottomLeftCorner:
					bottomY = y; if (bottomY > 0xFFFF) bottomY = 0xFFFF; if (bottomY < topY + grip) bottomY = (int)Math.Round(topY + grip);
					leftX = x; if (leftX < 0) leftX = 0; if (leftX > rightX - grip) leftX = (int)Math.Round(rightX - grip);
					break;
				case DragHandle.BottomRightCorner:
					bottomY = y; if (bottomY > 0xFFFF) bottomY = 0xFFFF; if (bottomY < topY + grip) bottomY = (int)Math.Round(topY + grip);
					rightX = x; if (rightX > 0xFFFF) rightX = 0xFFFF; if (rightX < leftX + grip) rightX = (int)Math.Round(leftX + grip);
					break;
				case DragHandle.Move:
					// height holds the box's vertical extent and width its horizontal one, so the size
					// is kept while moving.
					int height = bottomY - topY;
					int width = rightX - leftX;

					topY = y - dragOffset.Y;
					bottomY = topY + height;
					leftX = x - dragOffset.X;
					rightX = leftX + width;

					if (topY < 0)
					{
						topY = 0;
						bottomY = topY + height;
					}
					if (bottomY > 0xFFFF)
					{
						bottomY = 0xFFFF;
						topY = bottomY - height;
					}
					if (leftX < 0)
					{
						leftX = 0;
						rightX = leftX + width;
					}
					if (rightX > 0xFFFF)
					{
						rightX = 0xFFFF;
						leftX = rightX - width;
					}

					break;
			}

			Refresh();

			if (Changed != null)
				Changed(this, e);

			break;
		}

		base.OnMouseMove(e);
	}

	protected override void OnMouseDown(MouseEventArgs e)
	{
		// Focus is taken before the active check so arrow keys reach OnPreviewKeyDown.
		bool focused = Focus();

		while (active)
		{
			int x = (int)Math.Round(e.X * scale);
			int y = (int)Math.Round(e.Y * scale);

			// Tests run in this order: left column, right column, top row, bottom row, then
			// interior. Corners win over edges. Example: a full box at 169 pixels with a click on
			// pixel (1,1) gives x = y = 388, within grip of 0, so TopLeftCorner.
			if (x > leftX - grip && x < leftX + grip)
			{
				if (y > topY - grip && y < topY + grip)
					handle = DragHandle.TopLeftCorner;
				else if (y > bottomY - grip && y < bottomY + grip)
					handle = DragHandle.BottomLeftCorner;
				else
					handle = DragHandle.LeftEdge;
			}
			else if (x > rightX - grip && x < rightX + grip)
			{
				if (y > topY - grip && y < topY + grip)
					handle = DragHandle.TopRightCorner;
				else if (y > bottomY - grip && y < bottomY + grip)
					handle = DragHandle.BottomRightCorner;
				else
					handle = DragHandle.RightEdge;
			}
			else if (y > topY - grip && y < topY + grip)
				handle = DragHandle.TopEdge;
			else if (y > bottomY - grip && y < bottomY + grip)
				handle = DragHandle.BottomEdge;
			else if (x >= leftX + grip && x <= rightX - grip &&
					 y >= topY + grip && y < bottomY - grip)
				handle = DragHandle.Move;
			else
				handle = DragHandle.None;

			this.Invalidate();
			break;
		}

		base.OnMouseDown(e);
	}

	protected override void OnMouseUp(MouseEventArgs e)
	{
		while (active)
		{
			if (Released != null)
				Released(this, e);

			break;
		}

		base.OnMouseUp(e);
	}

	public void SetView(PointF center, double relativeWidth, double relativeHeight)
	{
		// Sizes are fractions of the full 65535-unit span. The center has its origin mid-area with
		// y pointing up, so x is shifted by 0x8000 and y is flipped around 0x7FFF.
		double width = 65535.0 * relativeWidth;
		double height = 65535.0 * relativeHeight;

		// Example: center (0,0) with 0.5 by 0.5 gives leftX 16384, rightX 49152, bottomY 49151 and
		// topY 16383. These are stored as rounded, with no clamping.
		double x = center.X - (width / 2) + 0x8000;
		double y = 0x7FFF - (double)center.Y + (height / 2);

		this.leftX = (int)Math.Round(x);
		this.rightX = (int)Math.Round(x + width);
		this.bottomY = (int)Math.Round(y);
		this.topY = (int)Math.Round(y - height);

		this.Invalidate();
	}

	public PointF Center
	{
		get
		{
			float x = (float)leftX + ((rightX - leftX) / 2f);
			// The inverse of SetView: for the example edges there, the midpoint 32768 minus 0x8000
			// gives x 0, and 0x7FFF minus the mid-y 32767 gives y 0.
			float y = 0x7FFF - ((float)topY + ((bottomY - topY) / 2f));
			return new PointF(x - 0x8000, y);
		}
	}

	public float RelativeHeight
	{
		// Fraction of the full span, so 1 means the box covers the whole height.
		get { return (bottomY - topY) / 65535.0f; }
	}

	public float RelativeWidth
	{
		get { return (rightX - leftX) / 65535.0f; }
	}

	public bool Active
	{
		get { return this.active; }
		// Invalidate makes the box appear or disappear at once.
		set { this.active = value; this.Invalidate(); }
	}

	protected override void OnPreviewKeyDown(PreviewKeyDownEventArgs e)
	{
		// Stays true only for the four edge handles and Move; None and the corner handles set it
		// false, so no Changed is raised for them.
		bool handled = true;

		while (handled)
		{
			switch (handle)
			{
				case DragHandle.TopEdge:
					switch (e.KeyCode)
					{
						// One logical unit per press, about 1/388 of a pixel at 169 pixels, so
						// fine adjustments are possible.
						case Keys.Up: topY--; if (topY < 0) topY = 0; break;
						case Keys.Down: topY++; if (topY > bottomY - grip) topY = (int)Math.Round(bottomY - grip); break;
					}
					Refresh();
					break;

				case DragHandle.RightEdge:
					switch (e.KeyCode)
					{
						case Keys.Left: rightX--; if (rightX < leftX + grip) rightX = (int)Math.Round(leftX + grip); break;
						case Keys.Right: rightX++; if (rightX > 0xFFFF) rightX = 0xFFFF; break;
					}
					Refresh();
					break;

				case DragHandle.BottomEdge:
					switch (e.KeyCode)
					{
						case Keys.Up: bottomY--; if (bottomY < topY + grip) bottomY = (int)Math.Round(topY + grip); break;
						case Keys.Down: bottomY++; if (bottomY > 0xFFFF) bottomY = 0xFFFF; break;
					}
					Refresh();
					break;

				case DragHandle.LeftEdge:
					switch (e.KeyCode)
					{
						case Keys.Left: leftX--; if (leftX < 0) leftX = 0; break;
						case Keys.Right: leftX++; if (leftX > rightX - grip) leftX = (int)Math.Round(rightX - grip); break;
					}
					Refresh();
					break;

				case DragHandle.Move:
					int w = rightX - leftX;
					int h = bottomY - topY;
					switch (e.KeyCode)
					{
						// Move nudges keep the width or height, so at a border the box stops
						// instead of shrinking.
						case Keys.Left: leftX--; if (leftX < 0) leftX = 0; rightX = leftX + w; break;
						case Keys.Right: rightX++; if (rightX > 0xFFFF) rightX = 0xFFFF; leftX = rightX - w; break;
						case Keys.Up: topY--; if (topY < 0) topY = 0; bottomY = topY + h; break;
						case Keys.Down: bottomY++; if (bottomY > 0xFFFF) bottomY = 0xFFFF; topY = bottomY - h; break;
					}
					// Unlike the edge cases, Move has no Refresh here; the one after the switch
					// repaints it.
					break;

				default: handled = false; break;
			}
			break;
		}

		if (handled)
		{
			// Fires for any key while a handled handle is chosen, including non-arrow keys that
			// changed nothing.
			if (Changed != null)
				Changed(this, e);

			Refresh();
		}

		base.OnPreviewKeyDown(e);
	}
}
