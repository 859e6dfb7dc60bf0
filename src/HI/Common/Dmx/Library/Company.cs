/*
 * XML-serialized catalog manufacturer with a name attribute and a list of devices; ToString
 * returns the name for display in list controls.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace HI.Common.Dmx.Library
{
    public class Company
    {
        [XmlAttribute("name")]
        public string Name;

        public override string ToString()
        {
            return Name;
        }

        public List<Device> Devices = new List<Device>();
    }
}
