/*
 * Abstract base for frame sources. The XmlInclude attributes let the serializer write and read the
 * three listed subclasses through this type, and PostLoadProcess records the owning project after
 * loading.
 */
using System.Xml.Serialization;
using Spaghetti.Effects;

namespace Spaghetti.Projects
{
    [XmlType]
    [XmlInclude(typeof(EquationSource))]
    [XmlInclude(typeof(TextSource))]
    [XmlInclude(typeof(IldaSource))]
    public abstract class FrameSource
    {
        protected Project _project;

        public abstract FrameSource Clone();

        public abstract ColorStrip GetFrame(int animationTime, int duration);

        [XmlIgnore]
        public abstract int TotalFrames { get; }

        [XmlIgnore]
        public abstract int ImageIndex { get; }

        public virtual void PostLoadProcess(Project project)
        {
            _project = project;
        }
    }
}
