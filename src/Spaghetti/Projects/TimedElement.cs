using System;
using System.Drawing;
using System.Threading;
using System.Xml.Serialization;

namespace Spaghetti.Projects
{
    /// <summary>
    /// Something that sits on a layer from StartTime (inclusive) to EndTime (exclusive), in ms.
    /// Each element keeps a marker bitmap for the timeline, drawn on a background thread by
    /// CreateMarkerBitmap; the layer raises ElementRedrawn when a new one is ready. The marker's
    /// text is drawn by DrawMarker on the painting thread, since Mono's text drawing crashes
    /// when several threads draw text at once.
    /// </summary>
    [XmlInclude(typeof(Animation))]
    [XmlInclude(typeof(EffectElement))]
    [XmlInclude(typeof(TtlElement))]
    [XmlInclude(typeof(DmxElement))]
    public abstract class TimedElement
    {
        protected int _startTime;
        protected int _endTime;
        protected int _elementHeight = 33;
        protected Layer _layer;
        protected Bitmap _elementBitmap;
        protected object _bitmapLock = new object();
        // The text DrawMarker writes on the marker; set with the bitmap, none for an Animation.
        private string _markerBitmapText;
        private static readonly Font MarkerFont = SystemFonts.DefaultFont;
        // Set to ask a running draw thread to stop; the draw loop polls it.
        protected ManualResetEvent _drawAbortEvent = new ManualResetEvent(false);
        private Thread _drawThread;
        private readonly object _threadLock = new object();

        [XmlAttribute("startTime")]
        public int StartTime { get { return _startTime; } set { _startTime = value; } }

        [XmlAttribute("endTime")]
        public int EndTime { get { return _endTime; } set { _endTime = value; } }

        [XmlIgnore]
        public int Duration { get { return _endTime - _startTime; } }

        [XmlIgnore]
        public virtual string Name { get { return GetType().Name; } }

        /// <summary>
        /// The layer the element sits on.
        /// </summary>
        [XmlIgnore]
        internal Layer OwnerLayer { get { return _layer; } set { _layer = value; } }

        /// <summary>
        /// Starts drawing the marker bitmap on a background thread. A draw still running is told
        /// to stop and waited for first, so at most one draw runs per element.
        /// </summary>
        public void CreateMarkerBitmap()
        {
            lock (_threadLock)
            {
                if (_drawThread != null && _drawThread.IsAlive)
                {
                    _drawAbortEvent.Set();
                    _drawThread.Join();
                }
                _drawAbortEvent.Reset();
                _drawThread = new Thread(CreateMarkerBitmapThread);
                _drawThread.IsBackground = true;
                _drawThread.Start();
            }
        }

        /// <summary>
        /// Stops a running draw and frees the marker bitmap, for an element leaving its layer for
        /// good.
        /// </summary>
        internal void DisposeMarker()
        {
            lock (_threadLock)
            {
                if (_drawThread != null && _drawThread.IsAlive)
                {
                    _drawAbortEvent.Set();
                    _drawThread.Join();
                }
                _drawThread = null;
            }
            lock (_bitmapLock)
            {
                if (_elementBitmap != null)
                    _elementBitmap.Dispose();
                _elementBitmap = null;
            }
        }

        /// <summary>
        /// Draws the marker bitmap: a block as long as the element at the timeline's zoom, whose
        /// text DrawMarker adds. Runs on the draw thread.
        /// </summary>
        protected virtual void CreateMarkerBitmapThread()
        {
            try
            {
                int imageWidth = Convert.ToInt32(Duration * ShowOptions.PixelsPerMs);
                int imageHeight = Convert.ToInt32(_elementHeight * 0.9);
                using (Bitmap bitmap = new Bitmap(imageWidth, imageHeight))
                {
                    using (Graphics graphics = Graphics.FromImage(bitmap))
                    using (SolidBrush backgroundBrush = new SolidBrush(Color.DarkSlateGray))
                    using (Pen borderPen = new Pen(Color.Goldenrod))
                    {
                        graphics.FillRectangle(backgroundBrush, 0, 0, imageWidth - 1, imageHeight - 1);
                        graphics.DrawRectangle(borderPen, 0, 0, imageWidth - 1, imageHeight - 1);
                    }
                    if (_drawAbortEvent.WaitOne(0, false))
                        return;
                    lock (_bitmapLock)
                    {
                        if (_elementBitmap != null)
                            _elementBitmap.Dispose();
                        _elementBitmap = (Bitmap)bitmap.Clone();
                        _markerBitmapText = MarkerText;
                    }
                    OnElementRedrawn();
                }
            }
            catch
            {
                // A failed draw keeps the previous marker.
            }
        }

        /// <summary>
        /// The text the plain marker shows.
        /// </summary>
        protected virtual string MarkerText { get { return Name; } }

        /// <summary>
        /// Draws the marker bitmap and its text into bounds, under the bitmap lock so a draw
        /// thread cannot swap it meanwhile. Returns false when there is no marker yet.
        /// </summary>
        public bool DrawMarker(Graphics graphics, Rectangle bounds)
        {
            lock (_bitmapLock)
            {
                if (_elementBitmap == null)
                    return false;
                graphics.DrawImage(_elementBitmap, bounds);
                if (_markerBitmapText != null)
                    graphics.DrawString(_markerBitmapText, MarkerFont, Brushes.White, bounds.X + 2, bounds.Y + 2);
                return true;
            }
        }

        /// <summary>
        /// The time at x pixels into the marker bitmap.
        /// </summary>
        protected int GetTimeFromX(int x)
        {
            return _startTime + (int)(x / ShowOptions.PixelsPerMs);
        }

        protected void OnElementRedrawn()
        {
            Layer layer = _layer;
            if (layer != null)
                layer.OnElementRedrawn(this);
        }

        /// <summary>
        /// Called by the layer once the project has been loaded.
        /// </summary>
        public virtual void PostLoadProcess(Layer layer)
        {
            _layer = layer;
            CreateMarkerBitmap();
        }
    }
}
