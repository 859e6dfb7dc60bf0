using System.Collections.Generic;
using System.Xml.Serialization;

namespace HI.Common.Configuration
{
    public class DmxChannelDef
    {
        [XmlAttribute("index")]
        public int Index { get; set; }

        [XmlAttribute("name")]
        public string Name { get; set; }

        public string Description { get; set; }

        /// <summary>
        /// Value ranges of the channel; each range runs from its Start up to one below the next
        /// range's Start.
        /// </summary>
        public List<DmxValueDef> DmxValues { get; set; } = new List<DmxValueDef>();
    }
}
