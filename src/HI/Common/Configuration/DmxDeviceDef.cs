using System.Collections.Generic;
using System.Xml.Serialization;

namespace HI.Common.Configuration
{
    /// <summary>
    /// A DMX fixture definition, stored as deflate-compressed XML in a .dmx file named after its
    /// ID.
    /// </summary>
    public class DmxDeviceDef
    {
        [XmlAttribute("id")]
        public string ID { get; set; }

        [XmlAttribute("name")]
        public string Name { get; set; }

        [XmlAttribute("company")]
        public string Company { get; set; }

        public string Description { get; set; }

        /// <summary>
        /// One entry per DMX channel in channel order; the count is the number of channels the
        /// fixture takes.
        /// </summary>
        public List<DmxChannelDef> Channels { get; set; } = new List<DmxChannelDef>();
    }
}
