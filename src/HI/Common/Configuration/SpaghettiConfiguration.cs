/*
 * Keeps application settings in XML through XmlSerializer: flags, window placement, recent files,
 * a sound card channel map, and arrays of projector, TTL and DMX device configurations and
 * controllers. Load reads a file into a new SpaghettiConfiguration and records its path, and Save
 * later writes to that path. Instance holds one shared configuration, which must be assigned
 * before it is read. The device configuration classes compare by id and instance name, and Clone
 * gives each copy its own controller. TtlDeviceDefinition describes a bit field with named value
 * assignments and excluded value ranges, and its Clone copies each of those elements.
 */
using System;
using System.IO;
using System.Xml.Serialization;
using System.Drawing;
using System.Windows.Forms;


namespace HI.Common.Configuration
{
    public class SpaghettiConfiguration
    {
        /// <summary>
        /// Backs Instance; it stays null until the setter is called, and reading Instance before
        /// then throws.
        /// </summary>
        static SpaghettiConfiguration instance;

        /// <summary>
        /// Private fields are not written by XmlSerializer, so filePath comes only from Load. On an
        /// instance created with new, it is null, so File.Open in Save throws and nothing is
        /// written.
        /// </summary>
        string filePath;
        bool repeatShows;
        bool screenBlackOut;
        Languages language;
        string videoDisplay;

        FormWindowState windowState;
        Rectangle windowPosition;

        public string ILDAPath;

        /// <summary>
        /// These start as empty arrays rather than null, so loops such as GetProjectorConfig work
        /// on a default instance or when the XML has no matching element.
        /// </summary>
        ProjectorConfiguration[] projectorConfigs = new ProjectorConfiguration[0];
        ProjectorController[] projectorControllers = new ProjectorController[0];
        TtlDeviceConfiguration[] ttlDeviceConfigs = new TtlDeviceConfiguration[0];
        TtlDeviceController[] ttlDeviceControllers = new TtlDeviceController[0];
        DmxDeviceConfiguration[] dmxDeviceConfigs = new DmxDeviceConfiguration[0];
        DmxDeviceController[] dmxDeviceControllers = new DmxDeviceController[0];
        /// <summary>
        /// Public fields are serialized like the properties, so these defaults survive only when
        /// the file omits them.
        /// </summary>
        public bool ShowAudioPanel = true;
        public string[] RecentFiles = new string[0];
        public SoundCardConfig SoundCardConfig = new SoundCardConfig();

        /// <summary>
        /// Properties marked XmlAttribute become attributes on the root element; unmarked public
        /// members become child elements.
        /// </summary>
        [XmlAttribute("videoDisplay")]
        public string VideoDisplay { get { return videoDisplay; } set { videoDisplay = value; } }

        [XmlAttribute("repeatShows")]
        public bool RepeatShows { get { return repeatShows; } set { repeatShows = value; } }

        [XmlAttribute("screenBlackOut")]
        public bool ScreenBlackOut { get { return screenBlackOut; } set { screenBlackOut = value; } }

        [XmlAttribute("language")]
        public Languages Language { get { return language; } set { language = value; } }

        /// <summary>
        /// XmlSerializer needs a public parameterless constructor to build the object it fills.
        /// </summary>
        public SpaghettiConfiguration()
        {
        }

        /// <summary>
        /// Saves the SpaghettiConfiguration class
        /// </summary>
        public void Save()
        {
            try
            {
                // FileMode.Create truncates an existing file, so a failure partway through
                // Serialize can leave a partial file; any exception is swallowed below.
                using (FileStream stream = File.Open(filePath, FileMode.Create, FileAccess.Write, FileShare.None))
                {
                    XmlSerializer serializer = new XmlSerializer(typeof(SpaghettiConfiguration));
                    serializer.Serialize(stream, this);
                }
            }
            catch
            {
                // If this fails, there's really not much that can be done.
            }
        }

        /// <summary>
        /// Loads the SpaghettiConfiguration class
        /// </summary>
        /// <returns>A SpaghettiConfiguration class</returns>
        public static SpaghettiConfiguration Load(string fileName)
        {
            // A default instance is built first so that the catch branch has something to return
            // when the file is missing or unreadable.
            SpaghettiConfiguration configuration = new SpaghettiConfiguration();
            try
            {
                using (FileStream stream = File.OpenRead(fileName))
                {
                    XmlSerializer serializer = new XmlSerializer(typeof(SpaghettiConfiguration));
                    configuration = (SpaghettiConfiguration)serializer.Deserialize(stream);
                    return configuration;
                }
            }
            catch
            {
                return configuration;
            }
            finally
            {
                // Finally runs after the return value is chosen, but the result is a reference, so
                // the path still lands on the returned object. A missing file thus yields defaults
                // whose Save creates that file.
                configuration.filePath = fileName;
            }
        }

        /// <summary>
        /// Returns the instance of SpaghettiConfiguration
        /// </summary>
        public static SpaghettiConfiguration Instance
        {
            get
            {
                // Throws rather than returning a new default, so a missing assignment shows up at
                // first use.
                if (instance == null)
                    throw new Exception("Custom Configuration has not been initialized.");

                return instance;
            }
            set { instance = value; }
        }

        /// <summary>
        /// Linear search that returns the first entry whose Name equals instanceName exactly,
        /// case-sensitive, or null when none matches.
        /// </summary>
        public ProjectorConfiguration GetProjectorConfig(string instanceName)
        {
            for (int i = 0; i < projectorConfigs.Length; i++)
            {
                if (projectorConfigs[i].Name == instanceName)
                    return projectorConfigs[i];
            }

            return null;
        }

        public ProjectorConfiguration[] ProjectorConfigs { get { return projectorConfigs; } set { projectorConfigs = value; } }
        public TtlDeviceConfiguration[] TtlDeviceConfigs { get { return ttlDeviceConfigs; } set { ttlDeviceConfigs = value; } }
        public DmxDeviceConfiguration[] DmxDeviceConfigs { get { return dmxDeviceConfigs; } set { dmxDeviceConfigs = value; } }

        public ProjectorController[] ProjectorControllers { get { return projectorControllers; } set { projectorControllers = value; } }
        public TtlDeviceController[] TtlDeviceControllers { get { return ttlDeviceControllers; } set { ttlDeviceControllers = value; } }
        public DmxDeviceController[] DmxDeviceControllers { get { return dmxDeviceControllers; } set { dmxDeviceControllers = value; } }

        public FormWindowState WindowState { get { return windowState; } set { windowState = value; } }
        public Rectangle WindowPosition { get { return windowPosition; } set { windowPosition = value; } }
    }

    public class TtlDeviceConfiguration : IEquatable<TtlDeviceConfiguration>
    {
        [XmlAttribute("id")]
        public string ID { get { return id; } set { id = value; } }

        [XmlAttribute("instanceName")]
        public string InstanceName { get { return instanceName; } set { instanceName = value; } }

        /// <summary>
        /// Public field, so it is serialized as a child element along with the configuration.
        /// </summary>
        public TtlDeviceController TtlDeviceController;

        public TtlDeviceConfiguration Clone()
        {
            // MemberwiseClone shares the id and instanceName strings, which is harmless since
            // strings are immutable. The controller is then replaced by its own Clone, so the copy
            // does not share it; a null controller stays null.
            TtlDeviceConfiguration o = MemberwiseClone() as TtlDeviceConfiguration;
            if (TtlDeviceController != null)
                o.TtlDeviceController = TtlDeviceController.Clone();
            return o;
        }

        public bool Equals(TtlDeviceConfiguration other)
        {
            if (other == null)
                return false;

            // Only id and instanceName take part; two configurations with different controllers
            // compare equal.
            return (other.id == id && other.instanceName == instanceName);
        }

        string id = string.Empty;
        string instanceName = string.Empty;
    }

    public class DmxDeviceConfiguration : IEquatable<DmxDeviceConfiguration>
    {
        [XmlAttribute("id")]
        public string ID { get { return id; } set { id = value; } }

        [XmlAttribute("instanceName")]
        public string InstanceName { get { return instanceName; } set { instanceName = value; } }

        public DmxDeviceController DmxDeviceController;

        public DmxDeviceConfiguration Clone()
        {
            // Same copying rule as TtlDeviceConfiguration.Clone: the fields are shared, and the
            // controller is cloned when present.
            DmxDeviceConfiguration o = MemberwiseClone() as DmxDeviceConfiguration;
            if (DmxDeviceController != null)
                o.DmxDeviceController = DmxDeviceController.Clone();
            return o;
        }

        public bool Equals(DmxDeviceConfiguration other)
        {
            if (other == null)
                return false;

            return (other.id == id && other.instanceName == instanceName);
        }

        string id = string.Empty;
        string instanceName = string.Empty;
    }

    /// <summary>
    /// Describes a TTL device as BitLength bits, defaulting to 1, with an OffValue defaulting to 0,
    /// named value Assignments and excluded value ranges.
    /// </summary>
    public class TtlDeviceDefinition
    {
        private string name;
        [XmlAttribute("id")]
        public string ID { get { return id; } set { id = value; } } 

        [XmlAttribute("bitLength")]
        public int BitLength { get { return bitLength; } set { bitLength = value; } }
        public Assignment[] Assignments { get { return assignments; } set { assignments = value; } }
        public Exclusion[] Exclusions { get { return exclusions; } set { exclusions = value; } }

        [XmlAttribute("offValue")]
        public uint OffValue { get { return offValue; } set { offValue = value; } }

        [XmlAttribute("name")]
        public string Name { get { return name; } set { name = value; } }

        private uint offValue = 0;
        private int bitLength = 1;
        private Assignment[] assignments = new Assignment[0];
        private Exclusion[] exclusions = new Exclusion[0];
        private string id;

        public TtlDeviceDefinition Clone()
        {
            // The arrays are rebuilt element by element so that edits to the copy's Assignment or
            // Exclusion objects do not reach the original. An array set to null stays null in the
            // copy.
            TtlDeviceDefinition e = MemberwiseClone() as TtlDeviceDefinition;
            if (assignments != null)
            {
                e.assignments = new Assignment[assignments.Length];
                for (int i = 0; i < assignments.Length; i++)
                    e.assignments[i] = assignments[i].Clone();
            }
            if (exclusions != null)
            {
                e.exclusions = new Exclusion[exclusions.Length];
                for (int i = 0; i < exclusions.Length; i++)
                    e.exclusions[i] = exclusions[i].Clone();
            }
            return e;
        }
        public override string ToString()
        {
            // Returns Name as is; it is null until a name is set or loaded.
            return Name;
        }
    }

    public class Assignment
    {
        /// <summary>
        /// The parameterless constructor lets XmlSerializer create instances when reading the
        /// Assignments array.
        /// </summary>
        public Assignment()
        { }

        public Assignment(string name, uint value)
        {
            this.name = name;
            this.value = value;
        }

        private string name;
        private uint value;

        [XmlAttribute("name")]
        public string Name { get { return name; } set { name = value; } }

        [XmlAttribute("value")]
        public uint Value { get { return this.value; } set { this.value = value; } }

        /// <summary>
        /// Only a string and a uint are held, so a memberwise copy is already independent.
        /// </summary>
        public Assignment Clone()
        {
            return MemberwiseClone() as Assignment;
        }
    }

    public class Exclusion
    {
        public Exclusion()
        { }

        /// <summary>
        /// Both bounds are stored as given; nothing checks that startValue is not above endValue.
        /// </summary>
        public Exclusion(uint startValue, uint endValue)
        {
            this.startValue = startValue;
            this.endValue = endValue;
        }

        private uint startValue;
        private uint endValue;

        [XmlAttribute("startValue")]
        public uint StartValue { get { return startValue; } set { startValue = value; } }

        [XmlAttribute("endValue")]
        public uint EndValue { get { return endValue; } set { endValue = value; } }

        public Exclusion Clone()
        {
            return MemberwiseClone() as Exclusion;
        }
    }
    public class TTLEnum
    {
        /// <summary>
        /// XmlAttribute with no name uses the field name, so the attributes come out as name and
        /// value.
        /// </summary>
        [XmlAttribute]
        public string name;

        [XmlAttribute]
        public int value;
    }
    public class SoundCardConfig
    {
        /// <summary>
        /// Short attribute names map to these fields: x to deviceChannel, y to master, and r, g, b
        /// and i to the colour and intensity channels. By default deviceChannel is 0 and the others
        /// are 1 through 5.
        /// </summary>
        [XmlAttribute("x")]
        public int deviceChannel;
        [XmlAttribute("y")]
        public int masterChannel = 1;
        [XmlAttribute("r")]
        public int redChannel = 2;
        [XmlAttribute("g")]
        public int greenChannel = 3;
        [XmlAttribute("b")]
        public int blueChannel = 4;
        [XmlAttribute("i")]
        public int intensityChannel = 5;
        /// <summary>
        /// One attribute applies to all four fields in this declaration, each written under its own
        /// field name and each defaulting to true.
        /// </summary>
        [XmlAttribute]
        public bool
            invertedRed = true,
            invertedGreen = true,
            invertedBlue = true,
            invertedIntensity = true;
        /// <summary>
        /// With no attribute, CardName is written as a child element and is omitted while it is
        /// null.
        /// </summary>
        public string CardName;
    }
}
