using System.Xml.Serialization;

namespace Spaghetti.Projects
{
    /// <summary>
    /// An element of a TTL layer: holds one output value (a bit per TTL line) over its span.
    /// </summary>
    public class TtlElement : TimedElement
    {
        private uint _ttlValue;

        public TtlElement()
        {
        }

        public TtlElement(int startTime, int endTime, Layer layer, uint ttlValue)
        {
            _startTime = startTime;
            _endTime = endTime;
            _layer = layer;
            _ttlValue = ttlValue;
        }

        public TtlElement(TtlElement copy, int startTime, Layer layer)
            : this(startTime, Timing.NormalizeTime(startTime + copy.Duration), layer, copy._ttlValue)
        {
        }

        public override string Name
        {
            get { return "TTL"; }
        }

        /// <summary>
        /// The output bits. Setting it redraws the marker, which shows the value.
        /// </summary>
        [XmlAttribute("value")]
        public uint TtlValue
        {
            get { return _ttlValue; }
            set
            {
                _ttlValue = value;
                if (_layer != null)
                    CreateMarkerBitmap();
            }
        }

        /// <summary>
        /// The value at time into the element; it is the same all through the element.
        /// </summary>
        public uint GetTtlValue(int time)
        {
            return _ttlValue;
        }

        protected override string MarkerText
        {
            get { return "0x" + _ttlValue.ToString("X"); }
        }
    }
}
