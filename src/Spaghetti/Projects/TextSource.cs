using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using Vector3 = SharpDX.Vector3;
using System.Drawing;
using System.ComponentModel;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;

namespace Spaghetti.Projects
{
    /// <summary>
    /// TextSource takes a Windows-generated line of text in a given font and
    /// creates drawing points describing it as easy-to-render ILDA frames.
    /// </summary>
    public class TextSource : FrameSource
    {
        /// <summary>
        /// Create a text source with default font and positionings.
        /// </summary>
        public TextSource()
        {
            // The default font is built once only to get its converter string. The Font itself is
            // disposed here; only the string is kept, because that is the form the "font"
            // attribute stores.
            using (Font defaultFont = new Font(FontFamily.GenericSansSerif, 100))
            {
                // Set default font as Generic Sans Serif 100pt.
                TypeConverter convfont = TypeDescriptor.GetConverter(typeof(Font));
                mFont = convfont.ConvertToString(defaultFont);
            }

            // These fields are assigned directly rather than through the properties, so no point
            // rebuild runs while the object is half set up.
            mText = String.Empty;
            mCenterPoint = PointF.Empty;
            // Scales are fractions of the 65535-unit display span. The defaults give a field 0.8 ×
            // 65535 ≈ 52428 wide and 0.3 × 65535 ≈ 19660 high.
            mXScale = 0.8f;
            mYScale = 0.3f;

            // Start with an empty point array so the fitted modes have something to return before
            // the first rebuild.
            mPoints = new ColoredPoint[0];
            
            mHorizAlignment = StringAlignment.Near;
            mVertAlignment = StringAlignment.Near;
            mFitType = FitType.Scroll;
            mColor = System.Drawing.Color.White;
            
        }

        /// <summary>
        /// A standard TypeConverter string-formatted definition of a System.Drawing.Font.
        /// "medium 100pt Helvetica" or something like that.
        /// </summary>
        [XmlAttribute("font")]
        public string FontDescriptor
        {
            get
            {
                return mFont;
            }
            set
            {
                // Every setter below rebuilds the cached points at once. Each property assignment,
                // including each one done by deserialization, costs a full text layout.
                mFont = value;
                UpdatePoints();
            }
        }

        /// <summary>
        /// The program thumbnail image for this source.
        /// </summary>
        [XmlIgnore]
        public override int ImageIndex
        {
            get
            {
                return 9;
            }
        }

        /// <summary>
        /// The text to scroll.
        /// </summary>
        public string Text
        {
            get
            {
                return mText;
            }

            set
            {
                mText = value;
                UpdatePoints();
            }
        }

        [XmlAttribute("xScale")]
        public float XScale
        {
            get
            {
                return mXScale;
            }

            set
            {
                mXScale = value;
                UpdatePoints();
            }
        }

        [XmlAttribute("yScale")]
        public float YScale
        {
            get
            {
                return mYScale;
            }

            set
            {
                mYScale = value;
                UpdatePoints();
            }
        }

        /// <summary>
        /// The center point of the text field.
        /// </summary>
        public PointF Center
        {
            get
            {
                return mCenterPoint;
            }
            set
            {
                mCenterPoint = value;
                UpdatePoints();
            }
        }

        /// <summary>
        /// How the text is aligned horizontally within the bounds.
        /// </summary>
        [XmlAttribute("horizAlignment")]
        public StringAlignment HorizAlignment
        {
            get
            {
                return mHorizAlignment;
            }
            set
            {
                mHorizAlignment = value;
                UpdatePoints();
            }
        }

        /// <summary>
        /// How the text is aligned vertically within the bounds.
        /// </summary>
        [XmlAttribute("vertAlignment")]
        public StringAlignment VertAlignment
        {
            get
            {
                return mVertAlignment;
            }
            set
            {
                mVertAlignment = value;
                UpdatePoints();
            }
        }

        /// <summary>
        /// How the text fits within the bounds.
        /// </summary>
        [XmlAttribute("fitType")]
        public FitType FitType
        {
            get
            {
                return mFitType;
            }
            set
            {
                mFitType = value;
                UpdatePoints();
            }
        }

        [XmlIgnore]
        public System.Drawing.Color Color
        {
            get { return mColor; }
            set { mColor = value; UpdatePoints(); }
        }

        /// <summary>
        /// The color of the vector in ARGB format.
        /// </summary>
        [XmlAttribute("color")]
        public int StartColorXML
        {
            get { return mColor.ToArgb(); }
            // This setter only stores the color and does not rebuild the points. Already cached
            // points keep their old color until another setter or a scroll frame rebuilds them.
            set { mColor = System.Drawing.Color.FromArgb(value); }
        }

        /// <summary>
        /// Update the internally cached vertex list
        /// </summary>
        private void UpdatePoints()
        {
            // Both scroll directions share one layout; the direction is only applied per frame in
            // GetFrame.
            switch (mFitType)
            {
                case FitType.BestFit:
                    UpdateBestFitPoints();
                    break;
                case FitType.FitHeight:
                    UpdateFitHeightPoints();
                    break;
                case FitType.FitWidth:
                    UpdateFitWidthPoints();
                    break;
                case FitType.Scroll:
                case FitType.ScrollRight:
                    UpdateTextPointsTexture();
                    break;
            }
        }

        /// <summary>
        /// Calculate the stationary points for a text file to
        /// fit as well as possible in the given area.
        /// </summary>
        private void UpdateBestFitPoints()
        {
            // With a zero scale or blank text, nothing is laid out and the previous cached points
            // stay as they were.
            if (mXScale == 0f || mYScale == 0f || mText.Trim() == String.Empty)
                return;

            // The calculated size.
            float width = 65535f * XScale;
            float height = 65535f * YScale;

            // The location, respecting center Y mirroring.
            float xLoc = Center.X - width / 2;
            // Y is negated because SizeVector flips every point's Y. Laying the text out in GDI's
            // downward Y space and flipping it lands it around Center. With Center.Y 0 and height
            // 19660, yLoc is 9830 and rect spans Y −9830..9830.
            float yLoc = (-Center.Y) + (height / 2);

            RectangleF rect = new RectangleF(xLoc, yLoc - height, width, height);

            // The trial layout box starts 1000 wide and keeps the field's aspect ratio. With the
            // defaults above, its height is 19660 × 1000 / 52428 ≈ 375.
            RectangleF workingRect = new RectangleF(0, 0, 1000, height * 1000 / width);

            // Create a StringFormat with the desired Near/Center/Far alignment.
            StringFormat format = new StringFormat();

            // Set the horizontal alignment of the causing formatting object.
            format.Alignment = mHorizAlignment;

            // Set the vertical alignment of the causing formatting object.
            format.LineAlignment = mVertAlignment;
            // FitBlackBox lets glyph overhangs count in the measurement, so the search fits the
            // whole glyph ink.
            format.FormatFlags = StringFormatFlags.FitBlackBox;

            // A 1×1 bitmap exists only to supply a Graphics object for MeasureString; nothing is
            // drawn on it.
            using (Bitmap b = new Bitmap(1, 1))
            {
                using (Graphics g = Graphics.FromImage(b))
                {
                    g.PageUnit = GraphicsUnit.Pixel;

                    // Create the font out of our font descriptor.
                    TypeConverter convfont = TypeDescriptor.GetConverter(typeof(Font));
                    using (Font convertedFont = (Font)convfont.ConvertFromString(mFont))
                    {
                        bool foundTooBig = false;

                        // The box width moves in steps of 10 and its height is recomputed to keep
                        // the aspect ratio. The loop stops at the first width whose wrapped text
                        // is no taller than the box, after having been too tall at least once. If
                        // it was never too tall, the box keeps shrinking until it is.
                        while (true)
                        {
                            // Resize this rectangle to try to fit it.
                            SizeF szTest = g.MeasureString(mText, convertedFont, (int)workingRect.Width, format);
                            // Wrapped text taller than the box means the box is too narrow, so
                            // widen it. This sets foundTooBig, so the loop ends as soon as the
                            // text fits.
                            if (szTest.Height > workingRect.Height)
                            {
                                // Too big, make bigger
                                foundTooBig = true;
                                workingRect.Width += 10;
                                workingRect.Height = height * workingRect.Width / width;
                            }
                            else if (szTest.Height < workingRect.Height)
                            {
                                // Text that was never too tall keeps shrinking the box. This way
                                // the result is the narrowest step that still holds the text.
                                if (!foundTooBig)
                                {
                                    // Too small, make smaller.
                                    workingRect.Width -= 10;
                                    workingRect.Height = height * workingRect.Width / width;
                                }
                                else
                                {
                                    break;
                                }
                            }
                            else
                            {
                                break;
                            }
                        }

                        // The outline is added at em size 100 in the same box that was measured,
                        // so the wrapping matches the search.
                        using (GraphicsPath pathAligned = new GraphicsPath())
                        {
                            pathAligned.AddString(
                                mText,          // text to draw
                                convertedFont.FontFamily,  // or any other font family
                                (int)convertedFont.Style,  // font style (bold, italic, etc.)
                                100,            // em size
                                workingRect,    // location where to draw text
                                format);        // set options here (e.g. center alignment)
                            // Flatten turns the curves into line segments. After this, SizeVector
                            // mostly sees Start and Line points.
                            pathAligned.Flatten();

                            RectangleF pathAlignedBounds = pathAligned.GetBounds();

                            // The smaller ratio keeps the aspect ratio and guarantees both
                            // dimensions fit in rect.
                            float scale = Math.Min(rect.Height / pathAlignedBounds.Height, rect.Width / pathAlignedBounds.Width);

                            Matrix m = new Matrix();
                            m.Translate(-pathAlignedBounds.X, -pathAlignedBounds.Y);
                            m.Scale(scale, scale);
                            pathAligned.Transform(m);

                            // The bounds are measured again after scaling, because the centering
                            // step below needs the actual transformed extent.
                            pathAlignedBounds = pathAligned.GetBounds();

                            m.Reset();
                            // This moves the path's bounding-box center onto rect's center. The
                            // final position therefore depends only on rect, not on the earlier
                            // offset.
                            m.Translate(rect.Left + rect.Width / 2 - (pathAlignedBounds.Left + pathAlignedBounds.Width / 2),
                                rect.Top + rect.Height / 2 - (pathAlignedBounds.Top + pathAlignedBounds.Height / 2));

                            pathAligned.Transform(m);

                            // 200 is the subdivision count handed to SubdivideSegment for each
                            // straight segment.
                            PointColorBuffer unclipped = SizeVector(pathAligned.PathData, 200);

                            ViewportClipper space = new ViewportClipper();
                            // Only X is clipped, to the field's width. Y is left open over the
                            // whole short range. The float-to-short casts assume the field lies
                            // inside −32768..32767.
                            space.SetBounds((short)xLoc, (short)(xLoc + width), short.MinValue, short.MaxValue);

                            mPoints = space.ClipPoints(unclipped);
                        }
                    }

                    
                }
            }

        }

        /// <summary>
        /// Calculate the stationary points for a text file to
        /// fit as well as possible in the given area.
        /// </summary>
        private void UpdateFitHeightPoints()
        {
            // Same guard as best fit: invalid input leaves the previous points untouched.
            if (mXScale == 0f || mYScale == 0f || mText.Trim() == String.Empty)
                return;

            // The calculated size.
            float width = 65535f * XScale;
            float height = 65535f * YScale;

            // The location, respecting center Y mirroring.
            float xLoc = Center.X - width / 2;
            float yLoc = (-Center.Y) + (height / 2);

            RectangleF rect = new RectangleF(xLoc, yLoc - height, width, height);

            // Create a StringFormat with the desired Near/Center/Far alignment.
            StringFormat format = new StringFormat();

            // Set the horizontal alignment of the causing formatting object.
            format.Alignment = mHorizAlignment;

            // Set the vertical alignment of the causing formatting object.
            format.LineAlignment = mVertAlignment;
            // NoWrap keeps the text on one line, so the scale below is set by the line height
            // alone. Text wider than the field runs past it and is cut by the clipper.
            format.FormatFlags = StringFormatFlags.NoWrap;

            using (GraphicsPath pathAligned = new GraphicsPath())
            {
                // Create the font out of our font descriptor.
                TypeConverter convfont = TypeDescriptor.GetConverter(typeof(Font));
                using (Font convertedFont = (Font)convfont.ConvertFromString(mFont))
                {
                    pathAligned.AddString(
                        mText,          // text to draw
                        convertedFont.FontFamily,  // or any other font family
                        (int)convertedFont.Style,  // font style (bold, italic, etc.)
                        100,            // em size
                        new PointF(0f, 0f),    // location where to draw text
                        format);        // set options here (e.g. center alignment)
                    pathAligned.Flatten();

                    RectangleF pathAlignedBounds = pathAligned.GetBounds();

                    // Only the height decides the scale. A long string can end up far wider than
                    // rect, and the X clip then trims it.
                    float scale = rect.Height / pathAlignedBounds.Height;

                    Matrix m = new Matrix();
                    m.Translate(-pathAlignedBounds.X, -pathAlignedBounds.Y);
                    m.Scale(scale, scale);
                    pathAligned.Transform(m);

                    pathAlignedBounds = pathAligned.GetBounds();

                    m.Reset();
                    m.Translate(rect.Left + rect.Width / 2 - (pathAlignedBounds.Left + pathAlignedBounds.Width / 2),
                        rect.Top + rect.Height / 2 - (pathAlignedBounds.Top + pathAlignedBounds.Height / 2));

                    pathAligned.Transform(m);
                    pathAlignedBounds = pathAligned.GetBounds();

                    PointColorBuffer ret = SizeVector(pathAligned.PathData, 200);

                    ViewportClipper space = new ViewportClipper();
                    space.SetBounds((short)xLoc, (short)(xLoc + width), short.MinValue, short.MaxValue);

                    mPoints = space.ClipPoints(ret); 

                }
            }
            
        }

        /// <summary>
        /// Calculate the stationary points for a text file to
        /// fit as well as possible in the given area.
        /// </summary>
        private void UpdateFitWidthPoints()
        {
            // Same guard as the other modes.
            if (mXScale == 0f || mYScale == 0f || mText.Trim() == String.Empty)
                return;

            // The calculated size.
            float width = 65535f * XScale;
            float height = 65535f * YScale;

            // The location, respecting center Y mirroring.
            float xLoc = Center.X - width / 2;
            float yLoc = (-Center.Y) + (height / 2);

            RectangleF rect = new RectangleF(xLoc, yLoc - height, width, height);

            // Create a StringFormat with the desired Near/Center/Far alignment.
            StringFormat format = new StringFormat();

            // Set the horizontal alignment of the causing formatting object.
            format.Alignment = mHorizAlignment;

            // Set the vertical alignment of the causing formatting object.
            format.LineAlignment = mVertAlignment;
            // One line only. LineLimit keeps a partly visible line from being laid out.
            format.FormatFlags = StringFormatFlags.NoWrap | StringFormatFlags.LineLimit;

            using (GraphicsPath pathAligned = new GraphicsPath())
            {
                // Create the font out of our font descriptor.
                TypeConverter convfont = TypeDescriptor.GetConverter(typeof(Font));
                using (Font convertedFont = (Font)convfont.ConvertFromString(mFont))
                {
                    pathAligned.AddString(
                        mText,          // text to draw
                        convertedFont.FontFamily,  // or any other font family
                        (int)convertedFont.Style,  // font style (bold, italic, etc.)
                        100,            // em size
                        new PointF(0f, 0f),    // location where to draw text
                        format);        // set options here (e.g. center alignment)
                    pathAligned.Flatten();

                    RectangleF pathAlignedBounds = pathAligned.GetBounds();

                    // Only the width decides the scale. Text can therefore be taller than rect; Y
                    // is not clipped, so it extends above and below.
                    float scale = rect.Width / pathAlignedBounds.Width;

                    Matrix m = new Matrix();
                    m.Translate(-pathAlignedBounds.X, -pathAlignedBounds.Y);
                    m.Scale(scale, scale);
                    pathAligned.Transform(m);

                    pathAlignedBounds = pathAligned.GetBounds();

                    m.Reset();
                    m.Translate(rect.Left + rect.Width / 2 - (pathAlignedBounds.Left + pathAlignedBounds.Width / 2),
                        rect.Top + rect.Height / 2 - (pathAlignedBounds.Top + pathAlignedBounds.Height / 2));

                    pathAligned.Transform(m);

                    pathAlignedBounds = pathAligned.GetBounds();

                    PointColorBuffer ret = SizeVector(pathAligned.PathData, 200);
                    ViewportClipper space = new ViewportClipper();
                    space.SetBounds((short)xLoc, (short)(xLoc + width), short.MinValue, short.MaxValue);

                    mPoints = space.ClipPoints(ret); 
                }
            }

            
        }

        /// <summary>
        /// Calculate the points of the whole text line, scaled to the
        /// height of the given area, for scrolling.
        /// </summary>
        private void UpdateTextPointsTexture()
        {
            // Same guard. Without it, mProgramPoints would keep its last value or stay null.
            if (mXScale == 0f || mYScale == 0f || mText.Trim() == String.Empty)
                return;

            // The calculated size.
            float width = 65535f * XScale;
            float height = 65535f * YScale;

            // The location, respecting center Y mirroring.
            float xLoc = Center.X - width / 2;
            float yLoc = (-Center.Y) + (height / 2);

            RectangleF rect = new RectangleF(xLoc, yLoc - height, width, height);

            StringFormat format = new StringFormat();
            // The scroll text is never wrapped, so the whole string forms one long strip.
            format.FormatFlags = StringFormatFlags.NoWrap;

            using (GraphicsPath pathAligned = new GraphicsPath())
            {
                // Create the font out of our font descriptor.
                TypeConverter convfont = TypeDescriptor.GetConverter(typeof(Font));
                using (Font convertedFont = (Font)convfont.ConvertFromString(mFont))
                {
                    pathAligned.AddString(
                        mText,          // text to draw
                        convertedFont.FontFamily,  // or any other font family
                        (int)convertedFont.Style,  // font style (bold, italic, etc.)
                        100,            // em size
                        new PointF(0f, 0f),    // location where to draw text
                        format);        // set options here (e.g. center alignment)
                    pathAligned.Flatten();

                    RectangleF pathAlignedBounds = pathAligned.GetBounds();

                    // The height alone sets the scale, so the strip's length grows with the text.
                    float scale = rect.Height / pathAlignedBounds.Height;

                    Matrix m = new Matrix();
                    // The path is first moved to the origin, then scaled as a separate transform.
                    // After this, the strip's left edge sits at 0.
                    m.Translate(-pathAlignedBounds.X, -pathAlignedBounds.Y);
                    pathAligned.Transform(m);

                    pathAlignedBounds = pathAligned.GetBounds();

                    m.Reset();
                    m.Scale(scale, scale);
                    pathAligned.Transform(m);

                    pathAlignedBounds = pathAligned.GetBounds();

                    // The scaled strip length is saved; Scroll uses it to compute how far the text
                    // travels.
                    mProgramWidth = pathAlignedBounds.Width;

                    m.Reset();
                    // The strip starts at the field's left edge, at the
                    // field's top. Scroll then moves it by a per-frame X offset.
                    m.Translate(xLoc, rect.Top);
                    pathAligned.Transform(m);


                    PathData pathData = pathAligned.PathData;
                    // These are the unclipped strip points. Clipping happens per frame after the
                    // scroll offset is applied.
                    mProgramPoints = SizeVector(pathData, 200);
                }
            }
            
        }

        /// <summary>
        /// Create a clone of this object and all its properties.
        /// </summary>
        /// <returns>A deep clone.</returns>
        public override FrameSource Clone()
        {
            // The copy is built through the property setters, so each assignment rebuilds points.
            // The clone ends up with its own freshly computed buffers.
            TextSource cloned = new TextSource();
            cloned.XScale = this.XScale;
            cloned.YScale = this.YScale;
            cloned.Text = this.Text;
            cloned.Center = this.Center;
            // Color is copied through Color rather than StartColorXML, so this assignment also
            // triggers a rebuild.
            cloned.Color = this.Color;
            cloned.FitType = this.FitType;
            cloned.FontDescriptor = this.FontDescriptor;
            cloned.HorizAlignment = this.HorizAlignment;
            cloned.VertAlignment = this.VertAlignment;
            return cloned;
        }

        /// <summary>
        /// Return this frame's vertices.
        /// </summary>
        public override ColorStrip GetFrame(int animationTime, int duration)
        {
            // Blank text yields no frame in every mode.
            if (mText.Trim() == String.Empty)
                return null;

            switch (mFitType)
            {
                case FitType.BestFit:
                case FitType.FitHeight:
                case FitType.FitWidth:
                    // The fitted modes return the cached points unchanged; they do not depend on
                    // time.
                    return new ColorStrip(mPoints);
                case FitType.Scroll:
                case FitType.ScrollRight:
                    // The calculated size.
                    float width = 65535f * XScale;
                    float height = 65535f * YScale;

                    // The location, respecting center Y mirroring.
                    float xLoc = Center.X - width / 2;
                    float yLoc = (-Center.Y) + (height / 2);

                    // Elapsed time is turned into a whole redraw-step index, and the duration into
                    // the total number of steps. Scroll spreads the full travel over those steps.
                    int animationTimes = (int)Math.Floor((float)animationTime / Timing.REDRAW_INTERVAL);
                    int total = (int)Math.Round(duration / Timing.REDRAW_INTERVAL);

                    PointColorBuffer unclipped = Scroll(mProgramPoints, total, animationTimes, mFitType == FitType.Scroll);

                    ViewportClipper space = new ViewportClipper();
                    space.SetBounds((short)xLoc, (short)(xLoc + width), short.MinValue, short.MaxValue);

                    // mPoints is overwritten on each scroll frame, so it always holds the last
                    // frame produced.
                    mPoints = space.ClipPoints(unclipped);
                    return new ColorStrip(mPoints);
            }

            return null;
        }

        public PointColorBuffer Scroll(PointColorBuffer inputVectorAndColors, int totalFrames, int frameNumber, bool rightToLeft)
        {
            // The calculated size.
            float width = 65535f * XScale;

            var xLoc = Center.X;

            // The whole travel is the field width plus the strip length. With width 52428, strip
            // 100000 and 300 frames, each frame moves about 508 units.
            float travel = width / 2;
            travel = (width + mProgramWidth) / totalFrames;

            // Right-to-left starts at +width and moves by a negative step each frame. The other
            // direction starts at −mProgramWidth and moves forward.
            if (rightToLeft)
            {
                travel *= -1;
                xLoc = width + travel * frameNumber;
            }
            else
            {
                xLoc = (travel * frameNumber) - mProgramWidth;
            }

            SharpDX.Matrix t = SharpDX.Matrix.Translation(xLoc, 0, 0);
            PointColorBuffer ret = new PointColorBuffer();
            ret.Vertices = new Vector3[inputVectorAndColors.Vertices.Length];
            // The color array is shared with the input, not copied. Only the vertices get new
            // storage.
            ret.Colors = inputVectorAndColors.Colors;
            // A pure X translation; Y and Z of every vertex stay as they are.
            Vector3.TransformCoordinate(inputVectorAndColors.Vertices, ref t, ret.Vertices);

            return ret;


        }

        /// <summary>
        /// 0: Doesn't change over time
        /// </summary>
        public override int TotalFrames
        {
            // Zero tells the caller this source has no fixed frame count of its own.
            get { return 0; }
        }

        /// <summary>
        /// Return a string describing this source.
        /// </summary>
        public override string ToString()
        {
            return Spaghetti.Properties.Resources.Text101;
        }

        /// <summary>
        /// This evaluates a cubic Bezier from p0..p3 at parameter amount, using its polynomial
        /// coefficients. At 0.5 it gives the curve's midpoint.
        /// </summary>
        private PointF Mid(float amount, PointF p0, PointF p1, PointF p2, PointF p3)
        {
            float x = (3 * (p1.X - p0.X));
            float ax = (3 * (p2.X - p1.X)) - x;
            float bx = (p3.X - p0.X) - x - ax;

            float y = (3 * (p1.Y - p0.Y));
            float ay = (3 * (p2.Y - p1.Y)) - y;
            float by = (p3.Y - p0.Y) - y - ay;

            return new PointF((bx * (amount * amount * amount)) + (ax * (amount * amount)) + (x * (amount)) + p0.X,
                (by * (amount * amount * amount)) + (ay * (amount * amount)) + (y * (amount)) + p0.Y);
        }

        /// <summary>
        /// This turns GDI path data into display vertices with Y negated and a color per vertex.
        /// Each subpath starts with a black point so the move to it is blanked. Lines are
        /// subdivided into TotalSegments pieces, and each curve becomes a midpoint plus its end
        /// point.
        /// </summary>
        private PointColorBuffer SizeVector(PathData pathData, int TotalSegments)
        {
            // Create a list of points.
            List<Vector3> points = new List<Vector3>();
            List<Color> cols = new List<Color>();
            int pstate = 0;

            // We use a sliding window of 4 points to process bezier splines.
            PointF[] apoints = new PointF[4];
            {
                PointF previousPoint = PointF.Empty;
                float xmin = float.MaxValue, xmax = float.MinValue;
                Vector3 lineEnd;
                Vector3 v;
                v = default(Vector3);
                Color segmentColor = Color.Black;
                // xmin and xmax are collected but not used to build the result.
                for (int i = 0; i < pathData.Points.Length; i++)
                {
                    xmin = Math.Min(pathData.Points[i].X, xmin);
                    xmax = Math.Max(pathData.Points[i].X, xmax);

                    switch (pathData.Types[i] & (byte)PathPointType.PathTypeMask)
                    {
                        // MoveTo
                        case (byte)PathPointType.Start:
                            // Hold onto this point in case we need to return to it later.
                            pstate = 0;
                            previousPoint = pathData.Points[i];


                            apoints[0] = pathData.Points[i];
                            v = new Vector3(apoints[0].X, -apoints[0].Y, 0);
                            points.Add(v);
                            cols.Add(Color.Black);

                            // Segments from now on are lit in the source color.
                            segmentColor = this.Color;
                            pstate++;


                            break;
                        // If it's a straight line
                        case (byte)PathPointType.Line:
                            // pstate is 1 after a Start, so each line point joins the current
                            // vertex v. The end point then becomes the new v.
                            apoints[pstate] = pathData.Points[i];
                            if (pstate == 1)
                            {
                                lineEnd = new Vector3(apoints[1].X, -apoints[1].Y, 0);
                                Color lineEndColor = this.Color;
                                Vector3[] segmentPoints;
                                Color[] segmentColors;

                                PointColorBuffer.SubdivideSegment(v, segmentColor, lineEnd, lineEndColor, TotalSegments, out segmentPoints, out segmentColors);
                                points.AddRange(segmentPoints);
                                cols.AddRange(segmentColors);
                                points.Add(lineEnd);
                                cols.Add(lineEndColor);

                                apoints[0] = pathData.Points[i];
                                v = lineEnd;
                                segmentColor = lineEndColor;
                            }
                            break;
                        // If it's a curve.
                        case (byte)PathPointType.Bezier:
                            // Curve points gather in apoints[1..3] behind apoints[0]. When the
                            // third one arrives, the curve is emitted and apoints[3] becomes the
                            // new start.
                            apoints[pstate] = pathData.Points[i];
                            if (pstate == 3)
                            {
                                // A curve is drawn as only two vertices, its midpoint and its end,
                                // with no further subdivision.
                                PointF curvePoint = Mid(0.5f, apoints[0], apoints[1], apoints[2], apoints[3]);
                                points.Add(new Vector3(curvePoint.X, -curvePoint.Y, 0));
                                cols.Add(this.Color);
                                v = new Vector3(apoints[3].X, -apoints[3].Y, 0);
                                segmentColor = this.Color;
                                points.Add(v);
                                cols.Add(this.Color);
                                apoints[0] = apoints[3];

                                pstate = 1;
                            }
                            else
                            {
                                pstate++;
                            }
                            break;
                    }

                    // If a path is closed then we need to walk back and finish it off.
                    if ((pathData.Types[i] & (byte)PathPointType.CloseSubpath) == (byte)PathPointType.CloseSubpath)
                    {

                        Vector3 back = new Vector3(previousPoint.X, -previousPoint.Y, 0);
                        Color backc = Color;

                        Vector3[] segmentPoints;
                        Color[] segmentColors;

                        PointColorBuffer.SubdivideSegment(v, segmentColor, back, backc, TotalSegments, out segmentPoints, out segmentColors);
                        points.AddRange(segmentPoints);
                        cols.AddRange(segmentColors);
                        points.Add(back);
                        cols.Add(backc);

                    }
                }

            }

            PointColorBuffer ret = new PointColorBuffer();
            // The colors and vertices were added in pairs, so the two arrays always have the same
            // length.
            ret.Colors = cols.ToArray();
            ret.Vertices = points.ToArray();
            return ret;
        }


        /// <summary>
        /// The plaintext of the text to scroll.
        /// </summary>
        private string mText;

        /// <summary>
        /// The width of the text field to display.
        /// </summary>
        private float mXScale;

        /// <summary>
        /// The height of the text field to display.
        /// </summary>
        private float mYScale;

        /// <summary>
        /// The center point of the text field.
        /// </summary>
        private PointF mCenterPoint;

        /// <summary>
        /// The points textified as ColoredPoint objects.
        /// </summary>
        private ColoredPoint[] mPoints;

        /// <summary>
        /// The string descriptor of the font.
        /// </summary>
        private string mFont;

        /// <summary>
        /// The horizontal alignment of the text.
        /// </summary>
        private StringAlignment mHorizAlignment;

        /// <summary>
        /// The vertical alignment of the text.
        /// </summary>
        private StringAlignment mVertAlignment;

        /// <summary>
        /// How the text fits.
        /// </summary>
        private FitType mFitType;

        /// <summary>
        /// The beginning of the text program.
        /// </summary>
        private PointColorBuffer mProgramPoints;

        /// <summary>
        /// Global width in ILDA of the text program.
        /// </summary>
        private float mProgramWidth;

        private System.Drawing.Color mColor;
    }
}
