using System;
using System.Xml;
using System.Xml.Serialization;
using System.Windows.Forms;
using System.Drawing;
using System.Security.Cryptography;
using System.Management;
using AxWMPLib;

namespace Spaghetti.Projects
{
    /// <summary>
    /// Represents an animation element that can be added to an EffectsLayer.
    /// </summary>
    public class Animation : EffectsElementBase
    {
        private FrameSource _frameSource;

        /// <summary>
        /// Initializes a new instance of the Animation class.
        /// </summary>
        public Animation()
        {
            _currentConfigItem = 0;
            _elementHeight = 33;
        }

        /// <summary>
        /// Initializes a new instance of the Animation class.
        /// </summary>
        public Animation(Animation copy, int startTime, Layer layer)
            : this(startTime, layer)
        {
            _currentConfigItem = 0;
            // The copy keeps the source duration but is moved to the new start time.
            _endTime = Timing.NormalizeTime(_startTime + copy.Duration);
            _frameSource = copy._frameSource.Clone();
            // The marker bitmap is cloned so disposing one element's bitmap leaves the other
            // intact.
            _elementBitmap = (Bitmap)copy._elementBitmap.Clone();
            _effects = copy.GetEffectsCopy(this);
        }

        /// <summary>
        /// Initializes a new instance of the Animation class.
        /// </summary>
        public Animation(int startTime, Layer layer)
            : this()
        {
            _startTime = startTime;
            _layer = layer;
        }

        /// <summary>
        /// The name of this type of effects element.
        /// </summary>
        public override string Name
        {
            get { return "Animation"; }
        }

        /// <summary>
        /// The frame source from which this animation's frames are read from.
        /// </summary>
        [XmlElement()]
        public FrameSource FrameSource
        {
            get { return _frameSource; }
            set { _frameSource = value; }
        }

        /// <summary>
        /// Gets the frame of the animation for a specified time.
        /// </summary>
        public override ColorStrip GetFrame(int time, int maxEffectIndex)
        {
            ColorStrip frame = null;

            // The end is exclusive: a time equal to start plus duration yields null, as does any
            // time outside the element.
            if (time >= _startTime && time < _startTime + Duration)
            {
                int relTime = time - _startTime;
                frame = _frameSource.GetFrame(relTime, Duration);

                // Zero skips all effect processing and returns the raw source frame.
                if (maxEffectIndex != 0)
                {
                    // Add this point, we are actually rendering a frame
                    int tick = (int)Math.Floor((float)relTime / Timing.TimeResolution);
                    // Ticks counts whole time-resolution steps across the element; tick is the
                    // current step, floored so it never runs ahead of relTime.
                    int ticks = (int)Math.Round(Duration / Timing.TimeResolution);

                    Effects.Effect[] effects;
                    
                    // Add this point, set default effects to play
                    if (maxEffectIndex < 0)
                    {
                        effects = _effects.ToArray(); // set all
                    }
                    else
                    {
                        effects = new Spaghetti.Effects.Effect[maxEffectIndex];
                        // Copying more than the list holds throws, so a positive index must not
                        // exceed the effect count.
                        Array.Copy(_effects.ToArray(), effects, maxEffectIndex);
                    }

                    frame = AngleMath.ProcessEffects(frame, effects, ticks, tick, _layer.Project.FrameRate);
                }
            }

            return frame;
        }

        /// <summary>
        /// Draws the base bitmap for this element.
        /// </summary>
        protected override void CreateMarkerBitmapThread()
        {
            try
            {
                // Width scales with duration; Convert.ToInt32 rounds, so a very short element can
                // give zero width and the Bitmap constructor throws into the catch below.
                int imageWidth = Convert.ToInt32(Duration * ShowOptions.PixelsPerMs);
                // Thumbnails are square, sized to 90% of the element height, e.g. 33 * 0.9 rounds
                // to 30 pixels.
                int imageHeight = Convert.ToInt32(_elementHeight * 0.9);
                using (Bitmap bitmap = new Bitmap(imageWidth, imageHeight))
                {
                    using (Pen borderPen = new Pen(Color.Goldenrod))
                    using (SolidBrush backgroundBrush = new SolidBrush(Color.Black))
                    using (Graphics graphics = Graphics.FromImage(bitmap))
                    {
                        // The fill stops one pixel short so the border drawn next sits on the last
                        // row and column.
                        graphics.FillRectangle(backgroundBrush, 0, 0, imageWidth - 1, imageHeight - 1);
                        graphics.DrawRectangle(borderPen, 0, 0, imageWidth - 1, imageHeight - 1);

                        // draw frames
                        for (int x = 0; x <= imageWidth - imageHeight; x += imageHeight)
                        {
                            // Terminate this thread now if requested
                            if (_drawAbortEvent.WaitOne(0, false))
                                return;

                            // Draw frame
                            ColorStrip frame = GetFrame(GetTimeFromX(x));
                            if (frame != null)
                            {
                                using (Bitmap frameBitmap = frame.RenderBitmap(imageHeight))
                                {
                                    graphics.DrawImage(frameBitmap, x, 0);
                                }
                            }
                            graphics.DrawRectangle(borderPen, x, 0, x + imageHeight - 1, imageHeight - 1);
                        }
                    }
                    // The old bitmap is swapped under the lock so readers never see a disposed
                    // image.
                    lock (_bitmapLock)
                    {
                        if (_elementBitmap != null)
                            _elementBitmap.Dispose();
                        // A clone is stored because the drawing bitmap is disposed when the using
                        // block ends.
                        _elementBitmap = (Bitmap)bitmap.Clone();
                    }
                    OnElementRedrawn();
                }
            }
            catch
            {
                // Any drawing failure is swallowed, leaving the previous marker bitmap in place
                // and raising no redraw.
                ;//Yeah. Exceptions can be fun if they pop up in weird places.
            }
        }

        /// <summary>
        /// Performs post-load processing on the elements.
        /// </summary>
        public override void PostLoadProcess(Layer layer)
        {
            // The layer must be set before effects load, since they receive this element and
            // rendering reads _layer.Project.
            _layer = layer;
            _frameSource.PostLoadProcess(layer.Project);

            foreach (Effects.Effect effect in _effects)
                effect.PostLoadProcess(this);

            CreateMarkerBitmap();
        }
    }
}
