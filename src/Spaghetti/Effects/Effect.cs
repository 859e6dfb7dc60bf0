using System;
using System.Xml.Serialization;
using Spaghetti.Projects;

namespace Spaghetti.Effects
{
    /// <summary>
    /// Base of the effects an element applies to its frames, in order. Apply may change the
    /// buffer it is given and returns the buffer to hand to the next effect.
    /// </summary>
    [XmlType]
    [XmlInclude(typeof(ColorChange))]
    [XmlInclude(typeof(Draw))]
    [XmlInclude(typeof(Fade))]
    [XmlInclude(typeof(Perspective))]
    [XmlInclude(typeof(Rotate))]
    [XmlInclude(typeof(RotateToAngle))]
    [XmlInclude(typeof(Waves))]
    [XmlInclude(typeof(ScaleTranslate))]
    [XmlInclude(typeof(Strobe))]
    public abstract class Effect
    {
        /// <summary>
        /// The name shown in the effects list.
        /// </summary>
        [XmlIgnore]
        public abstract string Name { get; }

        /// <summary>
        /// The index of the effect's icon in the effects image list.
        /// </summary>
        [XmlIgnore]
        public abstract int ImageIndex { get; }

        /// <summary>
        /// The editor control (an IEffectEditor) that edits this effect.
        /// </summary>
        [XmlIgnore]
        public abstract Type ConfigPanelType { get; }

        /// <summary>
        /// A copy of this effect for the element effectsElement.
        /// </summary>
        public abstract Effect Clone(EffectsElementBase effectsElement);

        /// <summary>
        /// Applies the effect to one frame; frameNumber counts from 0 to totalFrames across the
        /// element, at frameRate frames per second.
        /// </summary>
        public abstract PointColorBuffer Apply(PointColorBuffer inputVectorsAndColors, int totalFrames, int frameNumber, int frameRate);

        /// <summary>
        /// Called once the element owning the effect has been loaded or built.
        /// </summary>
        public virtual void PostLoadProcess(EffectsElementBase effectsElement)
        {
        }

        /// <summary>
        /// Puts the effect's settings back to a plain state.
        /// </summary>
        public virtual void Refactor()
        {
        }

        public override string ToString()
        {
            return this.Name;
        }
    }
}
