using System;
using System.Collections.Generic;
using System.Drawing;

namespace Spaghetti.Projects
{
    /// <summary>
    /// An element of an effect layer: over its span it takes the frames of the layer's source
    /// layers and runs its effects over them.
    /// </summary>
    public class EffectElement : EffectsElementBase
    {
        public EffectElement()
        {
            _currentConfigItem = 0;
        }

        public EffectElement(int startTime, int endTime, Layer layer)
            : this()
        {
            _startTime = startTime;
            _endTime = endTime;
            _layer = layer;
        }

        /// <summary>
        /// A copy of copy moved to startTime, with the same duration and copies of its effects.
        /// </summary>
        public EffectElement(EffectElement copy, int startTime, Layer layer)
            : this(startTime, Timing.NormalizeTime(startTime + copy.Duration), layer)
        {
            _effects = copy.GetEffectsCopy(this);
        }

        public override string Name
        {
            get { return "Effect"; }
        }

        /// <summary>
        /// The source layers' frames at time, joined in source order, with the effects applied.
        /// Null outside the element or when no source draws anything.
        /// </summary>
        public override ColorStrip GetFrame(int time, int maxEffectIndex)
        {
            if (time < _startTime || time >= _endTime || _layer == null)
                return null;

            ColorStrip frame = _layer.GetSourceFrame(time);
            if (frame == null || maxEffectIndex == 0)
                return frame;

            int relTime = time - _startTime;
            int tick = (int)Math.Floor((float)relTime / Timing.TimeResolution);
            int ticks = (int)Math.Round(Duration / Timing.TimeResolution);

            Effects.Effect[] effects = _effects.ToArray();
            if (maxEffectIndex > 0 && maxEffectIndex < effects.Length)
                Array.Resize(ref effects, maxEffectIndex);

            return AngleMath.ProcessEffects(frame, effects, ticks, tick, _layer.Project.FrameRate);
        }
    }
}
