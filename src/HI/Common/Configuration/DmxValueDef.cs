using System.Xml.Serialization;

namespace HI.Common.Configuration
{
    /// <summary>
    /// A named range of a DMX channel's values, for example "Strobe" from 64. StartTitle and
    /// EndTitle label the two ends of the range (such as "slow" and "fast").
    /// </summary>
    public class DmxValueDef
    {
        [XmlAttribute("start")]
        public int Start { get; set; }

        [XmlAttribute("name")]
        public string Name { get; set; }

        public string Description { get; set; }

        [XmlAttribute("startTitle")]
        public string StartTitle { get; set; }

        [XmlAttribute("endTitle")]
        public string EndTitle { get; set; }
    }
}
