/*
 * XML-serialized catalog device with name and id attributes; ToString returns the name for display
 * in list controls.
 */
using System.Xml.Serialization;

namespace HI.Common.Dmx.Library
{
    public class Device
    {
        [XmlAttribute("name")]
        public string Name;

        [XmlAttribute("id")]
        public string ID;

        public override string ToString()
        {
            return Name;
        }
    }
}
