/*
 * Holds one pairing of a show TTL device configuration with a local one. ShowMap.TtlMappings turns
 * its dictionary into arrays of these and back, so XmlSerializer can store the map through the
 * parameterless constructor and public setters.
 */
using System.Xml.Serialization;

using HI.Common.Configuration;

namespace Spaghetti
{
    public class TtlMapping
    {
        private TtlDeviceConfiguration showTtlDeviceConfig;
        private TtlDeviceConfiguration spagTtlDeviceConfig;

        public TtlMapping()
        {}

        public TtlMapping(TtlDeviceConfiguration showConfig, TtlDeviceConfiguration spagConfig)
        {
            showTtlDeviceConfig = showConfig;
            spagTtlDeviceConfig = spagConfig;
        }

        public TtlDeviceConfiguration ShowConfig
        {
            get { return showTtlDeviceConfig; }
            set { showTtlDeviceConfig = value; }
        }

        public TtlDeviceConfiguration SpaghettiConfig
        {
            get { return spagTtlDeviceConfig; }
            set { spagTtlDeviceConfig = value; }
        }
    }
}
