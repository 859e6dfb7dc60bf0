/*
 * Holds one pairing of a show DMX device configuration with a local one. ShowMap.DmxMappings turns
 * its dictionary into arrays of these and back, so XmlSerializer can store the map through the
 * parameterless constructor and public setters.
 */
using System.Xml.Serialization;

using HI.Common.Configuration;

namespace Spaghetti
{
    public class DmxMapping
    {
        private DmxDeviceConfiguration showDmxDeviceConfig;
        private DmxDeviceConfiguration spagDmxDeviceConfig;

        public DmxMapping()
        {}

        public DmxMapping(DmxDeviceConfiguration showConfig, DmxDeviceConfiguration spagConfig)
        {
            showDmxDeviceConfig = showConfig;
            spagDmxDeviceConfig = spagConfig;
        }

        public DmxDeviceConfiguration ShowConfig
        {
            get { return showDmxDeviceConfig; }
            set { showDmxDeviceConfig = value; }
        }

        public DmxDeviceConfiguration SpaghettiConfig
        {
            get { return spagDmxDeviceConfig; }
            set { spagDmxDeviceConfig = value; }
        }
    }
}
