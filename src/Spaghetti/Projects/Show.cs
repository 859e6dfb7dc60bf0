using System.Xml.Serialization;
using System.Windows.Forms;

namespace Spaghetti.Projects
{
    /// <summary>
    /// A Spaghetti show combines an audio file with an SVG that specifies the
    /// location that image data should appear in the show.  The SVG is a 
    /// vector image format that is based on the XML specification.
    /// </summary>
    public class Show : SpaghettiFile
    {
        /// <summary>
        /// XML-serialised show record; the scalar values are stored as attributes.
        /// </summary>
        private string frameFile;
        private string audioFile;
        private int frameRate;
        private int duration;
        private string[] projectorNames;
        private HI.Common.Configuration.TtlDeviceConfiguration[] ttlDeviceConfigurations;
        private HI.Common.Configuration.DmxDeviceConfiguration[] dmxDeviceConfigurations;


        private string id;
        private int offset;

        /// <summary>
        /// ID is used to store ID used for referencing show
        /// </summary>
        [XmlAttribute("id")]
        public string ID
        {
            get { return id; }
            set { id = value; }
        }


        /// <summary>
        /// An audio file containing the show's audio track
        /// </summary>
        [XmlAttribute("audioFile")]
        public string AudioFile
        {
            get { return audioFile; }
            set { audioFile = value; }
        }

        /// <summary>
        /// An SVG frame file containing the show's DMX channel and ports configurations
        /// </summary>
        [XmlAttribute("frameFile")]
        public string FrameFile
        {
            get { return frameFile; }
            set { frameFile = value; }
        }


        /// <summary>
        /// The frame rate that the SVG frame file is defined at.
        /// </summary>
        [XmlAttribute("frameRate")]
        public int FrameRate
        {
            get { return frameRate; }
            set 
            { 
                // Setting the rate also updates the shared Timing.timelineFrameRate, so
                // deserialising a show changes global timeline timing.
                frameRate = value;
                Timing.timelineFrameRate = frameRate;
            }
        }

        /// <summary>
        /// The duration of the show in milliseconds.
        /// </summary>
        [XmlAttribute("duration")]
        public int Duration
        {
            get { return duration; }
            set { duration = value; }
        }

        /// <summary>
        /// The amount of the time that the show will be offset by.
        /// </summary>
        [XmlAttribute("offset")]
        public int Offset
        {
            // Uses the same time unit as Duration, which is documented as milliseconds.
            get { return offset; }
            set { offset = value; }
        }

        /// <summary>
        /// These arrays are stored as given, with no copy, and may be null when absent from the
        /// XML.
        /// </summary>
        public string[] ProjectorNames
        {
            get { return projectorNames; }
            set { projectorNames = value; }
        }


        public HI.Common.Configuration.TtlDeviceConfiguration[] TtlDeviceConfigurations
        {
            get { return ttlDeviceConfigurations; }
            set { ttlDeviceConfigurations = value; }
        }

        public HI.Common.Configuration.DmxDeviceConfiguration[] DmxDeviceConfigurations
        {
            get { return dmxDeviceConfigurations; }
            set { dmxDeviceConfigurations = value; }
        }
    }
}
