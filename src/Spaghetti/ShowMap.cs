/*
 * Keeps, for each show, a translation from the show's projector names and TTL and DMX device
 * configurations to the local ones in SpaghettiConfiguration.Instance, and persists it as XML
 * under AppDataPaths.DataFolder. CheckMappings drives the flow: Load reads the saved map or starts
 * empty, IsComplete fills unmapped entries from free local devices and saves, and only if gaps
 * remain is the mapping editor opened. The lookup methods check each stored target against the
 * current local configuration, so a mapping to a device that has since disappeared counts as
 * missing. The three array properties let XmlSerializer round-trip the private dictionaries.
 */
using System;
using System.IO;
using System.Xml.Serialization;
using System.Windows.Forms;
using System.Collections.Generic;

using HI.Common.Configuration;

namespace Spaghetti
{
    public class ShowMap
    {
        /// <summary>
        /// Show projector name to local projector name; the default string comparer is ordinal and
        /// case-sensitive, so names that differ only in case are separate keys.
        /// </summary>
        private Dictionary<string, string> projtrans = new Dictionary<string, string>();
        /// <summary>
        /// Show TTL configuration to local TTL configuration; reads go through the Equals-based
        /// TryGetValue scan below, not the dictionary's own hash lookup.
        /// </summary>
        private Dictionary<TtlDeviceConfiguration, TtlDeviceConfiguration> ttltrans = new Dictionary<TtlDeviceConfiguration, TtlDeviceConfiguration>();
        private Dictionary<DmxDeviceConfiguration, DmxDeviceConfiguration> dmxtrans = new Dictionary<DmxDeviceConfiguration, DmxDeviceConfiguration>();

        /// <summary>
        /// XmlSerializer needs this parameterless constructor, together with the public read-write
        /// array properties, to rebuild a map in Load.
        /// </summary>
        public ShowMap()
        { }

        /// <summary>
        /// Returns the mapped name only while a local projector of that name still exists; an
        /// unmapped show name, or one mapped to a removed projector, yields null, which IsComplete
        /// treats as needing assignment. A null argument makes Dictionary.TryGetValue throw.
        /// </summary>
        public string GetMappedProjectorName(string showProjectorName)
        {
            string value;
            if (projtrans.TryGetValue(showProjectorName, out value))
            {
                if (SpaghettiConfiguration.Instance.GetProjectorConfig(value) != null)
                {
                    return value;
                }
            }
            return null;
        }

        /// <summary>
        /// Scans every entry and compares with Equals, so the cost is linear in the mapping size;
        /// IsComplete keeps at most one key equal to each show configuration.
        /// </summary>
        private bool TryGetValue(Dictionary<TtlDeviceConfiguration, TtlDeviceConfiguration> dict, TtlDeviceConfiguration key, out TtlDeviceConfiguration value)
        {
            foreach (KeyValuePair<TtlDeviceConfiguration, TtlDeviceConfiguration> kv in dict)
            {
                if (!kv.Key.Equals(key)) continue;
                value = kv.Value;
                return true;
            }

            value = null;
            return false;
        }

        /// <summary>
        /// Same Equals scan as the TTL overload; the first matching entry in enumeration order is
        /// returned.
        /// </summary>
        private bool TryGetValue(Dictionary<DmxDeviceConfiguration, DmxDeviceConfiguration> dict, DmxDeviceConfiguration key, out DmxDeviceConfiguration value)
        {
            foreach (KeyValuePair<DmxDeviceConfiguration, DmxDeviceConfiguration> kv in dict)
            {
                if (!kv.Key.Equals(key)) continue;
                value = kv.Value;
                return true;
            }

            value = null;
            return false;
        }

        /// <summary>
        /// Works in two steps: it finds the stored target by Equals, then returns the element of
        /// the current TtlDeviceConfigs equal to it, so the caller gets the current configuration's
        /// object. The result is null if the show configuration is unmapped or if no current device
        /// equals the target.
        /// </summary>
        public TtlDeviceConfiguration GetTtlMapping(TtlDeviceConfiguration showTtlDeviceConfig)
        {
            TtlDeviceConfiguration value;
            if (!TryGetValue(ttltrans, showTtlDeviceConfig, out value))
            {
                return null;
            }

            TtlDeviceConfiguration[] configs = SpaghettiConfiguration.Instance.TtlDeviceConfigs;
            for (int i = 0; i < configs.Length; i++)
            {
                TtlDeviceConfiguration config = configs[i];
                // Matching by Equals rather than by reference lets a target read back from XML,
                // which is a separate object, resolve to the current configuration's device.
                if (config.Equals(value))
                {
                    return config;
                }
            }
            return null;
        }

        /// <summary>
        /// Same two-step lookup as GetTtlMapping, run against DmxDeviceConfigs.
        /// </summary>
        public DmxDeviceConfiguration GetDmxMapping(DmxDeviceConfiguration showDmxDeviceConfig)
        {
            DmxDeviceConfiguration value;
            if (!TryGetValue(dmxtrans, showDmxDeviceConfig, out value))
            {
                return null;
            }

            DmxDeviceConfiguration[] configs = SpaghettiConfiguration.Instance.DmxDeviceConfigs;
            for (int i = 0; i < configs.Length; i++)
            {
                DmxDeviceConfiguration config = configs[i];
                if (config.Equals(value))
                {
                    return config;
                }
            }
            return null;
        }

        /// <summary>
        /// The getter builds a new array on each call, so editing that array does not change the
        /// map. The setter discards the old dictionary, so an assignment replaces every projector
        /// mapping. A null array throws, and a repeated or null ShowName makes Dictionary.Add
        /// throw.
        /// </summary>
        public ProjectorMapping[] ProjectorMappings
        {
            get
            {
                List<ProjectorMapping> list = new List<ProjectorMapping>();
                foreach (KeyValuePair<string, string> pair in projtrans)
                {
                    list.Add(new ProjectorMapping(pair.Key, pair.Value));
                }
                return list.ToArray();
            }

            set
            {
                projtrans = new Dictionary<string, string>();
                for (int i = 0; i < value.Length; i++)
                {
                    projtrans.Add(value[i].ShowName, value[i].SpaghettiName);
                }
            }
        }

        /// <summary>
        /// Same snapshot-and-replace behaviour for TTL pairs; in the setter, keys that the
        /// dictionary's comparer judges equal make Add throw.
        /// </summary>
        public TtlMapping[] TtlMappings
        {
            get
            {
                List<TtlMapping> list = new List<TtlMapping>();
                foreach (KeyValuePair<TtlDeviceConfiguration, TtlDeviceConfiguration> pair in ttltrans)
                {
                    list.Add(new TtlMapping(pair.Key, pair.Value));
                }
                return list.ToArray();
            }

            set
            {
                ttltrans = new Dictionary<TtlDeviceConfiguration, TtlDeviceConfiguration>();
                for (int i = 0; i < value.Length; i++)
                {
                    ttltrans.Add(value[i].ShowConfig, value[i].SpaghettiConfig);
                }
            }
        }

        /// <summary>
        /// Same snapshot-and-replace behaviour for DMX pairs.
        /// </summary>
        public DmxMapping[] DmxMappings
        {
            get
            {
                List<DmxMapping> list = new List<DmxMapping>();
                foreach (KeyValuePair<DmxDeviceConfiguration, DmxDeviceConfiguration> pair in dmxtrans)
                {
                    list.Add(new DmxMapping(pair.Key, pair.Value));
                }
                return list.ToArray();
            }

            set
            {
                dmxtrans = new Dictionary<DmxDeviceConfiguration, DmxDeviceConfiguration>();
                for (int i = 0; i < value.Length; i++)
                {
                    dmxtrans.Add(value[i].ShowConfig, value[i].SpaghettiConfig);
                }
            }
        }

        /// <summary>
        /// If the map is already complete, this returns at once, and IsComplete has already saved
        /// any automatic assignments. Otherwise the editor opens modally on the same map object and
        /// is disposed when it closes.
        /// </summary>
        public static void CheckMappings(string showID, string[] showProjectorNames, TtlDeviceConfiguration[] showTtlConfigs, DmxDeviceConfiguration[] showDmxConfigs)
        {
            ShowMap map = ShowMap.Load(showID, showProjectorNames, showTtlConfigs, showDmxConfigs);
            if (map.IsComplete(showID, showProjectorNames, showTtlConfigs, showDmxConfigs))
            {
                return;
            }

            using (MappingEditorForm mapForm = new MappingEditorForm(map, showID, showProjectorNames, showTtlConfigs, showDmxConfigs))
            {
                mapForm.ShowDialog();
            }
        }

        /// <summary>
        /// Any exception while opening or deserializing yields an empty map instead of a failure.
        /// That covers a missing file, malformed XML, and duplicate keys rejected by a property
        /// setter.
        /// </summary>
        public static ShowMap Load(string showID, string[] showProjectorNames, TtlDeviceConfiguration[] showTtlConfigs, DmxDeviceConfiguration[] showDmxConfigs)
        {
            ShowMap result;
            try
            {
                // The same file name as Save writes.
                string sPath = Path.Combine(AppDataPaths.DataFolder, StringTable.dlf(30169), showID + StringTable.dlf(30148));
                using (FileStream mfstream = File.OpenRead(sPath))
                {
                    XmlSerializer serializer = new XmlSerializer(typeof(ShowMap));
                    result = serializer.Deserialize(mfstream) as ShowMap;
                }
            }
            catch
            {
                result = new ShowMap();
            }
            return result;
        }

        /// <summary>
        /// Creates the string-table-named subfolder when it is absent; FileMode.Create overwrites
        /// an existing file. IO and serialization exceptions are not caught, so they reach the
        /// caller, including IsComplete.
        /// </summary>
        public void Save(string showID)
        {
            string directoryName = Path.Combine(AppDataPaths.DataFolder, StringTable.dlf(30169));
            if (!Directory.Exists(directoryName))
            {
                Directory.CreateDirectory(directoryName);
            }

            string mapPath = Path.Combine(directoryName, showID + StringTable.dlf(30148));
            using (FileStream fileStream = File.Open(mapPath, FileMode.Create, FileAccess.Write))
            {
                XmlSerializer xmlSerializer = new XmlSerializer(typeof(ShowMap));
                xmlSerializer.Serialize(fileStream, this);
            }
        }

        /// <summary>
        /// Runs three passes of the same shape, for projectors, TTL and DMX. Each pass collects the
        /// local targets that still resolve, then gives each unresolved show entry the first
        /// untaken local entry in configuration order, then compares the taken count with the show
        /// count. The map is changed even when the result is false.
        /// </summary>
        public bool IsComplete(string showID, string[] showProjectorNames, TtlDeviceConfiguration[] showTtlConfigs, DmxDeviceConfiguration[] showDmxConfigs)
        {
            bool result = true;
            SpaghettiConfiguration instance = SpaghettiConfiguration.Instance;

            List<string> takenProjectorNames = new List<string>();
            // Seeding the list with existing targets first stops the assignment loop below from
            // reusing a local projector that another show projector is already mapped to.
            for (int i = 0; i < showProjectorNames.Length; i++)
            {
                string taken = GetMappedProjectorName(showProjectorNames[i]);
                if (taken != null)
                {
                    takenProjectorNames.Add(taken);
                }
            }
            for (int i = 0; i < showProjectorNames.Length; i++)
            {
                // takenProjectorNames holds the local projector names already taken, so two show
                // projectors never receive the same auto-assigned local projector.
                string mapped = GetMappedProjectorName(showProjectorNames[i]);
                if (mapped != null)
                {
                    continue;
                }

                // Example: show projectors A, B, C, local P1, P2, and A already mapped to P2. The
                // list starts as [P2], B gets P1, and C finds nothing free, so the count is 2
                // against 3 and the result is false.
                for (int j = 0; j < instance.ProjectorConfigs.Length; j++)
                {
                    if (!takenProjectorNames.Contains(instance.ProjectorConfigs[j].Name))
                    {
                        takenProjectorNames.Add(instance.ProjectorConfigs[j].Name);
                        projtrans[showProjectorNames[i]] = instance.ProjectorConfigs[j].Name;
                        break;
                    }
                }
            }
            // Each index of showProjectorNames adds at most one name, so a show projector left
            // without a target keeps the count below the show count.
            if (takenProjectorNames.Count != showProjectorNames.Length)
            {
                result = false;
            }

            List<TtlDeviceConfiguration> takenTtlConfigs = new List<TtlDeviceConfiguration>();
            for (int i = 0; i < showTtlConfigs.Length; i++)
            {
                TtlDeviceConfiguration taken = GetTtlMapping(showTtlConfigs[i]);
                if (taken != null)
                {
                    takenTtlConfigs.Add(taken);
                }
            }
            for (int i = 0; i < showTtlConfigs.Length; i++)
            {
                TtlDeviceConfiguration ttlDeviceConfiguration = GetTtlMapping(showTtlConfigs[i]);
                if (ttlDeviceConfiguration == null)
                {
                    for (int j = 0; j < instance.TtlDeviceConfigs.Length; j++)
                    {
                        // Unlike projectors, a TTL device is auto-assigned only to a free local
                        // device with the same ID. Example: show IDs 1 and 2 against local IDs 1
                        // and 3 gives 1 a mapping, leaves 2 unmapped, and makes the result false.
                        if (!takenTtlConfigs.Contains(instance.TtlDeviceConfigs[j]) && showTtlConfigs[i].ID == instance.TtlDeviceConfigs[j].ID)
                        {
                            takenTtlConfigs.Add(instance.TtlDeviceConfigs[j]);
                            // An equal key whose device is gone would still be found first, so it
                            // is dropped before the new pair is stored.
                            foreach (TtlDeviceConfiguration stale in new List<TtlDeviceConfiguration>(ttltrans.Keys))
                                if (stale.Equals(showTtlConfigs[i])) ttltrans.Remove(stale);
                            ttltrans[showTtlConfigs[i]] = instance.TtlDeviceConfigs[j];
                            break;
                        }
                    }
                }
            }
            if (takenTtlConfigs.Count != showTtlConfigs.Length)
            {
                result = false;
            }

            List<DmxDeviceConfiguration> takenDmxConfigs = new List<DmxDeviceConfiguration>();
            for (int i = 0; i < showDmxConfigs.Length; i++)
            {
                DmxDeviceConfiguration taken = GetDmxMapping(showDmxConfigs[i]);
                if (taken != null)
                {
                    takenDmxConfigs.Add(taken);
                }
            }
            for (int i = 0; i < showDmxConfigs.Length; i++)
            {
                DmxDeviceConfiguration dmxDeviceConfiguration = GetDmxMapping(showDmxConfigs[i]);
                if (dmxDeviceConfiguration == null)
                {
                    for (int j = 0; j < instance.DmxDeviceConfigs.Length; j++)
                    {
                        // Same free-and-same-ID rule as the TTL pass.
                        if (!takenDmxConfigs.Contains(instance.DmxDeviceConfigs[j]) && showDmxConfigs[i].ID == instance.DmxDeviceConfigs[j].ID)
                        {
                            takenDmxConfigs.Add(instance.DmxDeviceConfigs[j]);
                            // Drops any stored key equal to this show configuration, as the TTL
                            // pass does, before the new pair is stored.
                            foreach (DmxDeviceConfiguration stale in new List<DmxDeviceConfiguration>(dmxtrans.Keys))
                                if (stale.Equals(showDmxConfigs[i])) dmxtrans.Remove(stale);
                            dmxtrans[showDmxConfigs[i]] = instance.DmxDeviceConfigs[j];
                            break;
                        }
                    }
                }
            }
            if (takenDmxConfigs.Count != showDmxConfigs.Length)
            {
                result = false;
            }

            // Saving before returning is what keeps the automatic assignments, even partial ones,
            // when CheckMappings returns without opening the editor.
            this.Save(showID);
            return result;
        }
    }
}
