/*
 * Supplies device definitions: TTL definitions come from an embedded XML resource into a shared
 * instance built on first access, and DMX definitions are read on demand from deflate-compressed
 * XML files. Reading Instance calls Load, which deserializes the resource and then runs
 * DmxCatalog.Load with true and then with false. GetTtlDefinition searches the loaded array, while
 * GetDmxDefinition looks in two folders and passes the first file found to LoadDmxDefinition.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Reflection;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Serialization;
using HI.Common.Dmx.Library;

namespace HI.Common.Configuration.Devices
{
    public class DeviceDefinitions
    {
        private TtlDeviceDefinition[] ttlDeviceDefinitions;
        private static DeviceDefinitions instance;

        public DeviceDefinitions()
        {
        }

        [XmlIgnore]
        public static DeviceDefinitions Instance
        {
            get
            {
                if (instance == null)
                {
                    // If Load returns null, instance stays null and the next read of Instance runs
                    // Load again.
                    instance = Load();
                }
                return instance;
            }
        }

        public TtlDeviceDefinition[] TtlDeviceDefinitions
        {
            get { return ttlDeviceDefinitions; }
            set { ttlDeviceDefinitions = value; }
        }

        private static DeviceDefinitions Load()
        {
            Assembly assembly = Assembly.GetAssembly(typeof(DeviceDefinitions));
            DeviceDefinitions definitions;
            using (Stream stream = assembly.GetManifestResourceStream(StringTable.Get(2482)))
            {
                XmlSerializer serializer = new XmlSerializer(typeof(DeviceDefinitions));
                // The as cast yields null instead of throwing when the root object is not
                // DeviceDefinitions.
                definitions = serializer.Deserialize(stream) as DeviceDefinitions;
            }
            DmxCatalog.Load(true);
            DmxCatalog.Load(false);
            return definitions;
        }

        public TtlDeviceDefinition GetTtlDefinition(string id)
        {
            // Linear scan with ordinal string equality, so among duplicate IDs the first in the
            // array wins.
            for (int i = 0; i < ttlDeviceDefinitions.Length; i++)
            {
                if (ttlDeviceDefinitions[i].ID == id)
                {
                    return ttlDeviceDefinitions[i];
                }
            }
            return null;
        }

        public DmxDeviceDef GetDmxDefinition(string id)
        {
            // A file under the startup path takes precedence over one with the same id under the
            // data folder.
            string path = Path.Combine(Application.StartupPath, StringTable.Get(27027), StringTable.Get(27031), id + StringTable.Get(26986));
            if (File.Exists(path))
            {
                return LoadDmxDefinition(path);
            }
            path = Path.Combine(AppDataPaths.DataFolder, StringTable.Get(27027), id + StringTable.Get(26986));
            if (File.Exists(path))
            {
                return LoadDmxDefinition(path);
            }
            return null;
        }

        private DmxDeviceDef LoadDmxDefinition(string path)
        {
            DmxDeviceDef definition = null;
            try
            {
                using (FileStream file = File.OpenRead(path))
                {
                    using (DeflateStream deflate = new DeflateStream(file, CompressionMode.Decompress))
                    {
                        XmlReaderSettings settings = new XmlReaderSettings();
                        // DTDs are refused and the null resolver stops any external resource from
                        // being fetched.
                        settings.DtdProcessing = DtdProcessing.Prohibit;
                        settings.XmlResolver = null;
                        using (XmlReader reader = XmlReader.Create(deflate, settings))
                        {
                            XmlSerializer serializer = new XmlSerializer(typeof(DmxDeviceDef));
                            definition = serializer.Deserialize(reader) as DmxDeviceDef;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Any open, decompress or deserialize failure is logged and null is returned, the
                // same result as a missing file.
                Logger.Debug(string.Format(StringTable.Get(2514), path), ex);
            }
            return definition;
        }
    }
}
