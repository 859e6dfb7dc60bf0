using System.Collections.Generic;
using System.Xml.Serialization;
using Spaghetti.Effects;

namespace Spaghetti.Projects
{
    /// <summary>
    /// An element that renders frames and runs a list of effects over them, in order.
    /// </summary>
    public abstract class EffectsElementBase : TimedElement
    {
        protected int _currentConfigItem;
        protected List<Effect> _effects = new List<Effect>();

        /// <summary>
        /// The effects, in the order they are applied.
        /// </summary>
        [XmlArray("Effects")]
        public Effect[] Effects
        {
            get { return _effects.ToArray(); }
            set { _effects = new List<Effect>(value ?? new Effect[0]); }
        }

        /// <summary>
        /// The row of the effects list last selected for this element.
        /// </summary>
        [XmlIgnore]
        public int CurrentConfigItem
        {
            get { return _currentConfigItem; }
            set { _currentConfigItem = value; }
        }

        /// <summary>
        /// Appends an effect, binds it to this element and redraws the marker.
        /// </summary>
        public void AddEffect(Effect effect)
        {
            _effects.Add(effect);
            effect.PostLoadProcess(this);
            CreateMarkerBitmap();
        }

        /// <summary>
        /// The effect's position in the list, or -1.
        /// </summary>
        public int GetEffectIndex(Effect effect)
        {
            return _effects.IndexOf(effect);
        }

        /// <summary>
        /// Copies of the effects, each bound to newOwner.
        /// </summary>
        protected List<Effect> GetEffectsCopy(EffectsElementBase newOwner)
        {
            List<Effect> copies = new List<Effect>();
            foreach (Effect effect in _effects)
                copies.Add(effect.Clone(newOwner));
            return copies;
        }

        /// <summary>
        /// The frame at time with every effect applied, or null outside the element.
        /// </summary>
        public ColorStrip GetFrame(int time)
        {
            return GetFrame(time, -1);
        }

        /// <summary>
        /// The frame at time with the first maxEffectIndex effects applied: -1 applies all of
        /// them, 0 none.
        /// </summary>
        public abstract ColorStrip GetFrame(int time, int maxEffectIndex);

        public override void PostLoadProcess(Layer layer)
        {
            _layer = layer;
            foreach (Effect effect in _effects)
                effect.PostLoadProcess(this);
            CreateMarkerBitmap();
        }
    }
}
