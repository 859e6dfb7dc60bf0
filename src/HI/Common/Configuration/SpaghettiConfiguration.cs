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
        /// Backing store for Instance; stays null until a loaded configuration is assigned.
        /// </summary>
        static SpaghettiConfiguration dfp;

        /// <summary>
        /// File path set by Load; it has no public accessor, so it is not written into the XML.
        /// </summary>
        string dfw;
        bool dfx;
        bool dfy;
        Languages dfz;
        string dga;

        FormWindowState dgb;
        Rectangle dgc;

        public string ILDAPath;

        /// <summary>
        /// Arrays start empty rather than null so loops over them work on a fresh instance; the XML
        /// may still set them to null if an element is present but empty.
        /// </summary>
        ProjectorConfiguration[] dfq = new ProjectorConfiguration[0];
        ProjectorController[] dfr = new ProjectorController[0];
        TtlDeviceConfiguration[] dfs = new TtlDeviceConfiguration[0];
        TtlDeviceController[] dft = new TtlDeviceController[0];
        DmxDeviceConfiguration[] dfu = new DmxDeviceConfiguration[0];
        DmxDeviceController[] dfv = new DmxDeviceController[0];
        public bool ShowAudioPanel = true;
        public string[] RecentFiles = new string[0];
        public SoundCardConfig SoundCardConfig = new SoundCardConfig();

        [XmlAttribute("videoDisplay")]
        public string VideoDisplay { get { return dga; } set { dga = value; } }

        [XmlAttribute("repeatShows")]
        public bool RepeatShows { get { return dfx; } set { dfx = value; } }

        [XmlAttribute("screenBlackOut")]
        public bool ScreenBlackOut { get { return dfy; } set { dfy = value; } }

        [XmlAttribute("language")]
        public Languages Language { get { return dfz; } set { dfz = value; } }

        public SpaghettiConfiguration()
        {
        }

        /// <summary>
        /// Saves the SpaghettiConfiguration class
        /// </summary>
        public void Save()
        {
            // Errors are swallowed so closing the application never fails on a settings write; the
            // file path comes only from Load, and Save on an instance made with the constructor
            // will fail silently.
            try
            {
                // FileMode.Create truncates an existing file, so a serialization error partway
                // through can leave a partial file that the next Load will treat as unreadable.
                using (FileStream stream = File.Open(dfw, FileMode.Create, FileAccess.Write, FileShare.None))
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
            SpaghettiConfiguration configuration = new SpaghettiConfiguration();
            try
            {
                using (FileStream stream = File.OpenRead(fileName))
                {
                    XmlSerializer serializer = new XmlSerializer(typeof(SpaghettiConfiguration));
                    // Deserialization replaces the default instance, so the finally block must run
                    // after this assignment to stamp the path onto the loaded object.
                    configuration = (SpaghettiConfiguration)serializer.Deserialize(stream);
                    return configuration;
                }
            }
            catch
            {
                // Any failure (missing file, malformed XML) yields a fresh default instance rather
                // than an exception; callers cannot tell a default from a loaded file.
                return configuration;
            }
            finally
            {
                // The path is assigned on every exit, including after a failed read, so a later
                // Save writes back to the same file even when defaults were returned.
                configuration.dfw = fileName;
            }
        }

        /// <summary>
        /// Returns the instance of SpaghettiConfiguration
        /// </summary>
        public static SpaghettiConfiguration Instance
        {
            get
            {
                // Reading before assignment is treated as a startup ordering error, not as a
                // reason to create defaults.
                if (dfp == null)
                    throw new Exception("Custom Configuration has not been initialized.");

                return dfp;
            }
            set { dfp = value; }
        }

        /// <summary>
        /// Returns the first projector whose Name matches exactly (case-sensitive); null when none
        /// matches or the array is empty.
        /// </summary>
        public ProjectorConfiguration GetProjectorConfig(string instanceName)
        {
            for (int i = 0; i < dfq.Length; i++)
            {
                if (dfq[i].Name == instanceName)
                    return dfq[i];
            }

            return null;
        }

        public ProjectorConfiguration[] ProjectorConfigs { get { return dfq; } set { dfq = value; } }
        public TtlDeviceConfiguration[] TtlDeviceConfigs { get { return dfs; } set { dfs = value; } }
        public DmxDeviceConfiguration[] DmxDeviceConfigs { get { return dfu; } set { dfu = value; } }

        public ProjectorController[] ProjectorControllers { get { return dfr; } set { dfr = value; } }
        public TtlDeviceController[] TtlDeviceControllers { get { return dft; } set { dft = value; } }
        public DmxDeviceController[] DmxDeviceControllers { get { return dfv; } set { dfv = value; } }

        public FormWindowState WindowState { get { return dgb; } set { dgb = value; } }
        public Rectangle WindowPosition { get { return dgc; } set { dgc = value; } }
    }

    public class TtlDeviceConfiguration : IEquatable<TtlDeviceConfiguration>
    {
        [XmlAttribute("id")]
        public string ID { get { return dgd; } set { dgd = value; } }

        [XmlAttribute("instanceName")]
        public string InstanceName { get { return dge; } set { dge = value; } }

        public TtlDeviceController TtlDeviceController;

        public TtlDeviceConfiguration Clone()
        {
            // MemberwiseClone shares the controller reference, so it is replaced by its own clone
            // to keep edits to the copy from reaching the original.
            TtlDeviceConfiguration o = MemberwiseClone() as TtlDeviceConfiguration;
            if (TtlDeviceController != null)
                o.TtlDeviceController = TtlDeviceController.Clone();
            return o;
        }

        /// <summary>
        /// Equality compares only ID and instance name; the controller is ignored. GetHashCode is
        /// not overridden, so these objects should not be used as hash keys by value.
        /// </summary>
        public bool Equals(TtlDeviceConfiguration other)
        {
            if (other == null)
                return false;

            return (other.dgd == dgd && other.dge == dge);
        }

        string dgd = string.Empty;
        string dge = string.Empty;
    }

    public class DmxDeviceConfiguration : IEquatable<DmxDeviceConfiguration>
    {
        [XmlAttribute("id")]
        public string ID { get { return dgf; } set { dgf = value; } }

        [XmlAttribute("instanceName")]
        public string InstanceName { get { return dgg; } set { dgg = value; } }

        public DmxDeviceController DmxDeviceController;

        public DmxDeviceConfiguration Clone()
        {
            // Same deep-copy rule as the TTL configuration: the controller must not be shared
            // between copies.
            DmxDeviceConfiguration o = MemberwiseClone() as DmxDeviceConfiguration;
            if (DmxDeviceController != null)
                o.DmxDeviceController = DmxDeviceController.Clone();
            return o;
        }

        public bool Equals(DmxDeviceConfiguration other)
        {
            if (other == null)
                return false;

            return (other.dgf == dgf && other.dgg == dgg);
        }

        string dgf = string.Empty;
        string dgg = string.Empty;
    }

    public class TtlDeviceDefinition
    {
        private string dgh;
        [XmlAttribute("id")]
        public string ID { get { return dgm; } set { dgm = value; } } 

        [XmlAttribute("bitLength")]
        public int BitLength { get { return dgi; } set { dgi = value; } }
        public Assignment[] Assignments { get { return dgj; } set { dgj = value; } }
        public Exclusion[] Exclusions { get { return dgk; } set { dgk = value; } }

        [XmlAttribute("offValue")]
        public uint OffValue { get { return dgl; } set { dgl = value; } }

        [XmlAttribute("name")]
        public string Name { get { return dgh; } set { dgh = value; } }

        private uint dgl = 0;
        /// <summary>
        /// A new definition defaults to a one-bit width with an off value of zero.
        /// </summary>
        private int dgi = 1;
        private Assignment[] dgj = new Assignment[0];
        private Exclusion[] dgk = new Exclusion[0];
        private string dgm;

        public TtlDeviceDefinition Clone()
        {
            // Assignments and exclusions are cloned element by element so the copy owns its own
            // arrays; a null element in either array would throw here.
            TtlDeviceDefinition e = MemberwiseClone() as TtlDeviceDefinition;
            if (dgj != null)
            {
                e.dgj = new Assignment[dgj.Length];
                for (int i = 0; i < dgj.Length; i++)
                    e.dgj[i] = dgj[i].Clone();
            }
            if (dgk != null)
            {
                e.dgk = new Exclusion[dgk.Length];
                for (int i = 0; i < dgk.Length; i++)
                    e.dgk[i] = dgk[i].Clone();
            }
            return e;
        }
        /// <summary>
        /// Shown text in lists is the name, which may be null when the XML has no name attribute.
        /// </summary>
        public override string ToString()
        {
            return Name;
        }
    }

    public class Assignment
    {
        public Assignment()
        { }

        public Assignment(string name, uint value)
        {
            this.dgn = name;
            this.dgo = value;
        }

        private string dgn;
        private uint dgo;

        [XmlAttribute("name")]
        public string Name { get { return dgn; } set { dgn = value; } }

        [XmlAttribute("value")]
        public uint Value { get { return dgo; } set { dgo = value; } }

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
        /// No ordering between start and end is enforced; whatever values are given are stored as
        /// they are.
        /// </summary>
        public Exclusion(uint startValue, uint endValue)
        {
            this.dgp = startValue;
            this.dgq = endValue;
        }

        private uint dgp;
        private uint dgq;

        [XmlAttribute("startValue")]
        public uint StartValue { get { return dgp; } set { dgp = value; } }

        [XmlAttribute("endValue")]
        public uint EndValue { get { return dgq; } set { dgq = value; } }

        public Exclusion Clone()
        {
            return MemberwiseClone() as Exclusion;
        }
    }
    public class TTLEnum
    {
        [XmlAttribute]
        public string name;

        [XmlAttribute]
        public int value;
    }
    /// <summary>
    /// The XML attributes use short names (x, y, r, g, b, i), so renaming a field does not change
    /// the file format, but changing an attribute name breaks reading existing files.
    /// </summary>
    public class SoundCardConfig
    {
        [XmlAttribute("x")]
        public int deviceChannel;
        /// <summary>
        /// Defaults map master, red, green, blue and intensity to consecutive channels 1 to 5, with
        /// device channel left at 0.
        /// </summary>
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
        /// All four colour and intensity signals default to inverted.
        /// </summary>
        [XmlAttribute]
        public bool
            invertedRed = true,
            invertedGreen = true,
            invertedBlue = true,
            invertedIntensity = true;
        public string CardName;
    }
}
