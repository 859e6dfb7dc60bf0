/*
 * Holds a show project: an ordered list of layers mirrored into per-type lists, plus cue markers,
 * an audio file name and a cache of loaded frame files with reference counts, and turns all of it
 * into output. Each layer keeps two positions, Index in the master list and TypeIndex in its
 * type's list, and every add, insert, remove or XML load renumbers both so they match list
 * positions. XML writes the frame files as "name:count" strings, and after loading LoadIldaFiles
 * must run to reload those files from Directory and let each layer finish loading. Compile and
 * ExportToIlda step through time in frame steps from the shared Timing settings, which the
 * constructor and FrameRate overwrite, and ask each layer for its frame, TTL or DMX output.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Xml;
using System.Xml.Serialization;
using System.IO;

using Spaghetti.Extensions;

using HI.Common.Configuration;
using HI.Common.Configuration.Devices;

namespace Spaghetti.Projects
{
    public class Project : SpaghettiFile
    {
        /// <summary>
        /// Cue marker at a time in ms with a color; the XML form keeps the time and the color as
        /// attributes.
        /// </summary>
        public struct Cue {
            private int _time;
            private Color _color;

            public Cue(int time, Color color)
            {
                this._time = time;
                this._color = color;
            }

            [XmlAttribute("time")]
            public int Time { get { return this._time; } set { this._time = value; } }
            /// <summary>
            /// The color is stored as its ARGB integer, e.g. opaque red becomes -65536, and Color
            /// itself is ignored by XML so it is not written twice.
            /// </summary>
            [XmlAttribute("color")]
            public int XmlColor { get { return this._color.ToArgb(); } set { this._color = Color.FromArgb(value); } }
            [XmlIgnore]
            public Color Color { get { return this._color; } set { this._color = value; } }
        }

        #region Private Fields
        /// <summary>
        /// Cached frame file plus a count of references handed out. The count starts at zero and
        /// changes only through AddReference and ReleaseReference; reaching zero does not remove
        /// the entry, only RemoveIldaFile does.
        /// </summary>
        private class IldaFileEntry
        {
            private StripSet ildaFile;
            private int refCount;

            public IldaFileEntry(StripSet ildaFile)
            {
                this.ildaFile = ildaFile;
                this.refCount = 0;
            }

            public void AddReference()
            {
                this.refCount++;
            }

            public void ReleaseReference()
            {
                this.refCount--;
            }

            public StripSet IldaFile { get { return this.ildaFile; } }
            public int RefCount { get { return this.refCount; } }
        }
        /// <summary>
        /// Frame file cache keyed by bare file name with no directory, so two files of the same
        /// name from different folders cannot both be cached.
        /// </summary>
        private Dictionary<string, IldaFileEntry> ildaFileReferences = new Dictionary<string, IldaFileEntry>();

        /// <summary>
        /// Frames per second; also copied into the shared Timing.frameRate whenever it is set.
        /// </summary>
        private int projectorFramesPerSecond;
        /// <summary>
        /// Length used by RealDuration only when an audio file is set; it changes only through
        /// Duration.
        /// </summary>
        private int duration;
        /// <summary>
        /// Every layer in display order; a layer's Index is its position here.
        /// </summary>
        private List<Layer> layers = new List<Layer>();
        /// <summary>
        /// These four lists split the layers by type, each in master-list order, with TypeIndex as
        /// the position in its list; any type without its own list goes to ttlLayers.
        /// </summary>
        private List<Layer> animationLayers = new List<Layer>();
        private List<Layer> effectLayers = new List<Layer>();
        private List<Layer> dmxLayers = new List<Layer>();
        private List<Layer> ttlLayers = new List<Layer>();
        /// <summary>
        /// Cue colors keyed by time in ms, kept sorted by key.
        /// </summary>
        private SortedListEx<int, Color> cueTimes = new SortedListEx<int, Color>();
        /// <summary>
        /// Raw "name:count" strings from the XML cache, held until LoadIldaFiles turns them into
        /// ildaFileReferences.
        /// </summary>
        private string[] sourceIldaFiles;
        private string audioFile;
        private Stack<HistoryState> UndoStack = new Stack<HistoryState>();
        private ProjectFileBrowser registry;
        private bool isDirty = false;
        private string id;
        #endregion

        #region Constructor and Destructor
        /// <summary>
        /// Used by XML deserialization; the frame rate and id then come from the frameRate and id
        /// attributes.
        /// </summary>
        public Project() { }
        /// <summary>
        /// Sets the shared Timing frame rate as well as this project's, so frame times computed
        /// anywhere follow the newest project, and gives the project a fresh GUID as its id.
        /// </summary>
        public Project(int frameRate)
        {
            this.projectorFramesPerSecond = frameRate;
            Timing.frameRate = frameRate;
            this.id = Guid.NewGuid().ToString();
        }

        #endregion

        #region Xml Serialization
        [XmlIgnore]
        internal ProjectFileBrowser FileWriter
        {
            // Setting the browser also points it at the project directory, where LoadIldaFiles
            // reads the frame files, and pushes every cached frame file into it. AddIldaFile later relies on this being set
            // first.
            set
            {
                this.registry = value;

                List<StripSet> valuesToWrite = new List<StripSet>();
                foreach (IldaFileEntry fileEntry in ildaFileReferences.Values)
                    valuesToWrite.Add(fileEntry.IldaFile);

                this.registry.RootPath = this.Directory;
                this.registry.AddFiles(valuesToWrite.ToArray());
            }
        }






        /// <summary>
        /// Loads the file and caches it under its bare file name with a reference count of zero,
        /// then hands it to the browser. Dictionary.Add throws on a name already cached, and the
        /// browser must already have been set through FileWriter.
        /// </summary>
        public void AddIldaFile(string fileName)
        {
            StripSet newIldaFile = StripSet.LoadFile(fileName);
            ildaFileReferences.Add(Path.GetFileName(newIldaFile.SourcePath), new IldaFileEntry(newIldaFile));

            this.registry.AddFiles(new StripSet[] { newIldaFile });
        }


        // Removes a reference to an IldaFile, and also removes it from
        // the list of ildaFiles
        public void RemoveIldaFile(string fileName)
        {
            // Drops the entry whatever its reference count is; an unknown name is ignored.
            ildaFileReferences.Remove(fileName);
        }

        /// <summary>
        /// Unlike GetIldaFile, this strips any directory from the name before the lookup, and
        /// throws KeyNotFoundException if the file is not cached.
        /// </summary>
        public void AddIldaFileRef(string fileName)
        {
            ildaFileReferences[Path.GetFileName(fileName)].AddReference();
        }

        /// <summary>
        /// Returns null for an unknown name; otherwise counts the caller as a new reference, so
        /// each successful call raises GetRefCount by one until RemoveIldaFileRef lowers it. The
        /// name must already be bare, since no directory is stripped here.
        /// </summary>
        public StripSet GetIldaFile(string fileName)
        {
            IldaFileEntry ildaRef;
            if (!ildaFileReferences.TryGetValue(fileName, out ildaRef))
                return null;

            StripSet file = ildaRef.IldaFile;

            ildaRef.AddReference();

            return file;
        }

        /// <summary>
        /// Unknown names are ignored, and the entry stays cached even when its count drops to zero.
        /// </summary>
        public void RemoveIldaFileRef(string fileName)
        {
            IldaFileEntry ildaRef;
            if (ildaFileReferences.TryGetValue(fileName, out ildaRef))
            {
                ildaRef.ReleaseReference();
            }
        }


        /// <summary>
        /// On save each cached file becomes "name:stripCount", e.g. a 120-strip file show.ild is
        /// written as "show.ild:120". On load the setter only stores the strings; LoadIldaFiles
        /// reloads the files and checks the counts.
        /// </summary>
        [XmlArray("IldaFileCache")]
        public string[] IldaFileCache
        {
            get
            {
                List<string> ildaFileCache = new List<string>();
                foreach (KeyValuePair<string, IldaFileEntry> lib in ildaFileReferences)
                    ildaFileCache.Add(lib.Key + ":" + lib.Value.IldaFile.StripCount);

                return ildaFileCache.ToArray();
            }
            set
            {
                this.sourceIldaFiles = value;
            }
        }
        [XmlAttribute("id")]
        public string ID { get { return this.id; } set { this.id = value; } }


        #endregion

        #region Project Properties
        // Will convert a frame number to a time in ms for this project
        private int toFrameTime(int frame)
        {
            // Math.Round uses banker's rounding, so a product exactly halfway between integers
            // goes to the even one; with a frame step of 33.3 ms, frame 3 gives 99.9 and rounds to
            // 100.
            return Convert.ToInt32(Math.Round(frame * Timing.frameStep));
        }

        [XmlAttribute("audioFile")]
        public string AudioFile { get { return this.audioFile; } set { this.audioFile = value; } }

        /// <summary>
        /// Only read by RealDuration when AudioFile is set; nothing in this class computes it.
        /// </summary>
        [XmlIgnore]
        public int Duration { get { return duration; } set { this.duration = value; } }

        // Queries and returns how long this project actually is
        [XmlIgnore]
        public int RealDuration
        {
            get
            {
                // If we have an audio file then the it's duration will determine what we use
                if (this.audioFile != null)
                    return this.duration;

                // Without audio, the length is the latest end time among each layer's last
                // element, the same scan as GetEndTime. Empty layers are skipped, a project with
                // no elements gives 0, and only each layer's last element is checked, so the
                // result relies on it ending latest.
                int maxTime = 0;

                foreach (Layer layer in this.layers)
                {
                    if (layer.Elements.Length == 0)
                        continue;

                    TimedElement lastElem = layer.Elements[layer.Elements.Length - 1];
                    maxTime = Math.Max(maxTime, lastElem.EndTime);
                }

                return maxTime;
            }
        }
        #endregion

        #region Editing Project Layers
        #region Add
        // Adds a new layer to this project
        public Layer AddLayer(LayerTypes layerType, string id, string instanceName)
        {
            Layer newLayer = new Layer(this, layerType, id, instanceName);
            // Add it to the project layer list, set the layer index
            newLayer.Index = this.layers.Count;
            this.layers.Add(newLayer);

            // Animation, Dmx and Effect have their own lists; every other layer type falls to the
            // TTL list.
            List<Layer> appropriateList;
            switch (layerType)
            {
                case LayerTypes.Animation:
                    appropriateList = this.animationLayers;
                    break;
                case LayerTypes.Dmx:
                    appropriateList = this.dmxLayers;
                    break;
                case LayerTypes.Effect:
                    appropriateList = this.effectLayers;
                    break;
                default:
                    appropriateList = this.ttlLayers;
                    break;
            }

            // Appending keeps TypeIndex equal to the list position without any renumbering.
            newLayer.TypeIndex = appropriateList.Count;
            appropriateList.Add(newLayer);

            return newLayer;
        }

        /// <summary>
        /// Inserts a new layer at master position index, which must be 0 to the layer count or
        /// List.Insert throws, and renumbers every Index. In its type list it goes before the first
        /// layer whose renumbered Index is past index, e.g. with Animation A at 0, Dmx B at 1 and
        /// Animation C at 2, inserting an Animation layer at 1 moves C to 3, so the new layer lands
        /// between A and C; TypeIndex is then renumbered.
        /// </summary>
        public Layer InsertLayer(int index, LayerTypes layerType, string id, string instanceName)
        {
            Layer newLayer = new Layer(this, layerType, id, instanceName);
            this.layers.Insert(index, newLayer);

            // The new layer gets its Index from this loop, not from the constructor.
            for (int i = 0; i < this.layers.Count; i++)
                this.layers[i].Index = i;

            List<Layer> appropriateList;
            switch (layerType)
            {
                case LayerTypes.Animation:
                    appropriateList = this.animationLayers;
                    break;
                case LayerTypes.Dmx:
                    appropriateList = this.dmxLayers;
                    break;
                case LayerTypes.Effect:
                    appropriateList = this.effectLayers;
                    break;
                default:
                    appropriateList = this.ttlLayers;
                    break;
            }

            bool insert = false;
            for (int i = 0; i < appropriateList.Count; i++)
            {
                if (appropriateList[i].Index > index)
                {
                    appropriateList.Insert(i, newLayer);
                    insert = true;
                    break;
                }
            }

            // No later layer of this type exists, so the new one goes at the end of its type list.
            if (!insert)
                appropriateList.Add(newLayer);

            for (int i = 0; i < appropriateList.Count; i++)
                appropriateList[i].TypeIndex = i;

            return newLayer;
        }

        /// <summary>
        /// Puts an existing layer back at the position its own Index holds, keeping its other
        /// state, and repairs Index and TypeIndex the same way as the other overload. It does not
        /// recompute source flags or source lists.
        /// </summary>
        public void InsertLayer(Layer layer)
        {
            this.layers.Insert(layer.Index, layer);

            for (int i = 0; i < this.layers.Count; i++)
                this.layers[i].Index = i;

            List<Layer> appropriateList;
            switch (layer.LayerType)
            {
                case LayerTypes.Animation:
                    appropriateList = this.animationLayers;
                    break;
                case LayerTypes.Dmx:
                    appropriateList = this.dmxLayers;
                    break;
                case LayerTypes.Effect:
                    appropriateList = this.effectLayers;
                    break;
                default:
                    appropriateList = this.ttlLayers;
                    break;
            }

            bool insert = false;
            for (int i = 0; i < appropriateList.Count; i++)
            {
                if (appropriateList[i].Index > layer.Index)
                {
                    appropriateList.Insert(i, layer);
                    insert = true;
                    break;
                }
            }

            if (insert == false)
                appropriateList.Add(layer);

            for (int i = 0; i < appropriateList.Count; i++)
                appropriateList[i].TypeIndex = i;
        }
        #endregion

        #region Remove
        /// <summary>
        /// Takes the layer out of both lists and renumbers them, then recomputes IsSource over the
        /// remaining layers before stripping the layer from their source lists. Because the removed
        /// layer is no longer scanned, layers that only it used lose IsSource; its own SourceLayers
        /// are left as they are.
        /// </summary>
        public void RemoveLayer(Layer layer)
        {
            this.layers.Remove(layer);

            for (int i = 0; i < this.layers.Count; i++)
                this.layers[i].Index = i;

            List<Layer> appropriateList;
            switch (layer.LayerType)
            {
                case LayerTypes.Animation:
                    appropriateList = this.animationLayers;
                    break;
                case LayerTypes.Dmx:
                    appropriateList = this.dmxLayers;
                    break;
                case LayerTypes.Effect:
                    appropriateList = this.effectLayers;
                    break;
                default:
                    appropriateList = this.ttlLayers;
                    break;
            }


            appropriateList.Remove(layer);
            for (int i = 0; i < appropriateList.Count; i++)
                appropriateList[i].TypeIndex = i;
            UpdateSourceFlags();

            // Remove the layer from the source lists of other layers
            RemoveLayerSourceRefs(layer);
        }
        #endregion

        #region Serialization
        /// <summary>
        /// XML form of the layers. The setter clears all five lists and rebuilds them in array
        /// order, assigning Index and TypeIndex as AddLayer does, so the saved order becomes the
        /// display order.
        /// </summary>
        [XmlArray("Layers")]
        public Layer[] Layers
        {
            get
            {
                return this.layers.ToArray();
            }
            set
            {
                this.layers.Clear();
                this.animationLayers.Clear();
                this.dmxLayers.Clear();
                this.effectLayers.Clear();
                this.ttlLayers.Clear();


                foreach (Layer newLayer in value)
                {
                    newLayer.Index = this.layers.Count;
                    this.layers.Add(newLayer);

                    List<Layer> appropriateList;
                    switch (newLayer.LayerType)
                    {
                        case LayerTypes.Animation:
                            appropriateList = this.animationLayers;
                            break;
                        case LayerTypes.Dmx:
                            appropriateList = this.dmxLayers;
                            break;
                        case LayerTypes.Effect:
                            appropriateList = this.effectLayers;
                            break;
                        default:
                            appropriateList = this.ttlLayers;
                            break;
                    }

                    newLayer.TypeIndex = appropriateList.Count;
                    appropriateList.Add(newLayer);
                }
            }
        }
        #endregion
        #endregion

        #region Device Info

        // Returns how many devices this project needs to render on to
        [XmlIgnore]
        public TtlDeviceConfiguration[] TtlDeviceConfigurations
        {
            // One configuration per TTL layer in type order; two layers with the same instance
            // name give two entries.
            get
            {
                List<TtlDeviceConfiguration> instances = new List<TtlDeviceConfiguration>();
                for (int i = 0; i < this.ttlLayers.Count; i++)
                {
                    TtlDeviceConfiguration newInstanceDef = new TtlDeviceConfiguration();
                    newInstanceDef.ID = this.ttlLayers[i].DeviceID;
                    newInstanceDef.InstanceName = this.ttlLayers[i].InstanceName;

                    instances.Add(newInstanceDef);
                }

                return instances.ToArray();
            }
        }

        // Returns how many devices this project needs to render on to
        [XmlIgnore]
        public DmxDeviceConfiguration[] DmxDeviceConfigurations
        {
            // Built fresh on each read, one entry per DMX layer with duplicates kept; Compile
            // reads it several times for every device.
            get
            {
                List<DmxDeviceConfiguration> instances = new List<DmxDeviceConfiguration>();
                for (int i = 0; i < this.dmxLayers.Count; i++)
                {
                    DmxDeviceConfiguration newInstanceDef = new DmxDeviceConfiguration();
                    newInstanceDef.ID = this.dmxLayers[i].DeviceID;
                    newInstanceDef.InstanceName = this.dmxLayers[i].InstanceName;

                    instances.Add(newInstanceDef);
                }

                return instances.ToArray();
            }
        }

        [XmlIgnore]
        public int AnimationLayerCount { get { return this.animationLayers.Count; } }

        /// <summary>
        /// Converts the sorted cue list to Cue structs and back, so cues are written in time order;
        /// the setter clears the existing cues before adding the loaded ones.
        /// </summary>
        [XmlArray("CueTimes")]
        public Cue[] XmlCueTimes
        {
            get 
            {
                List<Cue> cues = new List<Cue>();
                foreach (KeyValuePair<int, Color> kvp in this.cueTimes)
                {
                    cues.Add(new Cue(kvp.Key, kvp.Value));
                }
                return cues.ToArray();
            }
            set
            {
                this.cueTimes.Clear();
                foreach (Cue cue in value)
                {
                    this.cueTimes.Add(cue.Time, cue.Color);
                }
            }
        }

        /// <summary>
        /// The setter replaces the list object, so anything still holding the old list stops seeing
        /// changes.
        /// </summary>
        [XmlIgnore]
        public SortedListEx<int, Color> CueTimes { get { return this.cueTimes; } set { this.cueTimes = value; } }

        [XmlAttribute("frameRate")]
        public int FrameRate 
        {
            get 
            {
                return projectorFramesPerSecond; 
            }
            set 
            {
                // Also updates the shared Timing.frameRate, so loading a project resets the frame
                // rate that every other user of Timing sees.
                projectorFramesPerSecond = value;
                Timing.frameRate = projectorFramesPerSecond; 
            } 
        }

        #endregion

        // Retrieves the frame at the given time from projectorName
        public ColorStrip GetFrame(string projectorName, int time)
        {
            List<ColorStrip> frames = new List<ColorStrip>();
            foreach (Layer layer in this.layers)
            {
                // Layers marked as a source by UpdateSourceFlags are skipped, so only non-source
                // layers of this projector add to the frame.
                if (layer.IsSource)
                    continue;
                if (layer.InstanceName != projectorName)
                    continue;

                ColorStrip frame = layer.GetFrame(time);
                if(frame != null)
                    frames.Add(frame);
            }

            // Frames are joined in master-list order; a layer that returns null adds nothing.
            return ColorStrip.Concatenate(frames.ToArray());
        }

        /// <summary>
        /// Returns the value of the last TTL layer with this instance name, later layers overriding
        /// earlier ones, or 0 if none matches.
        /// </summary>
        public uint GetTtlValue(string instanceName, int time)
        {
            uint ttlValue = 0;
            for (int layer = 0; layer < this.ttlLayers.Count; layer++)
            {
                if (this.ttlLayers[layer].InstanceName != instanceName)
                    continue;

                ttlValue = this.ttlLayers[layer].GetTtlValue(time);
            }

            return ttlValue;
        }

        /// <summary>
        /// Unlike GetTtlValue, the first matching DMX layer wins and the rest are ignored; with no
        /// match the result is channelCount zero bytes.
        /// </summary>
        public byte[] GetDmxValues(string instanceName, int time, int channelCount)
        {
            byte[] dmxValues = new byte[channelCount];

            for (int layer = 0; layer < this.dmxLayers.Count; layer++)
            {
                if (this.dmxLayers[layer].InstanceName != instanceName)
                    continue;

                dmxValues = this.dmxLayers[layer].GetDmxValues(time, channelCount);
                break;
            }

            return dmxValues;
        }

        /// <summary>
        /// Latest end time over each layer's last element, or 0 when no layer has elements; Compile
        /// uses it as the last time to sample.
        /// </summary>
        public int GetEndTime()
        {
            int endTime = 0;

            foreach (Layer layer in this.layers)
            {
                if (layer.Elements.Length == 0)
                    continue;

                TimedElement lastElem = layer.Elements[layer.Elements.Length - 1];

                endTime = Math.Max(endTime, lastElem.EndTime);
            }

            return endTime;
        }

        /// <summary>
        /// Writes a compiled show: first one change list of TTL values per TTL layer, then one of
        /// DMX values per DMX layer, then for each projector a table of frame times and byte
        /// offsets, then the frame bytes those offsets point into. Every section samples at
        /// toFrameTime(0), toFrameTime(1) and so on, up to the first time at or past GetEndTime, so
        /// frame 0 is always sampled.
        /// </summary>
        public void Compile(string fileName)
        {
            // Find the end time for this project. This will be used for how many frame computations
            // we need to run
            int endTime = GetEndTime();

            StripFileWriter frameFile = new StripFileWriter(fileName);

            #region Flatten the Ttl Timeline

            HeaderEntry timeLine;
            uint lastTimeLineTtlValue;
            int lastTimeLineFrameTime;
            int i;
            string sTtlInstance;
            List<HeaderEntry> ttlTimeline = new List<HeaderEntry>();
            // Each TTL layer's instance is sampled and only changes are kept, plus an entry at
            // time 0. E.g. values 0, 0, 5, 5, 0 at times 0, 33, 67, 100, 133 give entries (0, 0),
            // (67, 5) and (133, 0).
            foreach (TtlDeviceConfiguration TtlInstanceDef in TtlDeviceConfigurations)
            {
                i = 0;
                // Reset for each instance so every timeline is compared against 0 from its start.
                lastTimeLineTtlValue = 0;

                ttlTimeline.Clear();

                do
                {
                    lastTimeLineFrameTime = toFrameTime(i);
                    sTtlInstance = TtlInstanceDef.InstanceName;

                    uint ttlValue = GetTtlValue(sTtlInstance, lastTimeLineFrameTime);
                    if (ttlValue != lastTimeLineTtlValue || lastTimeLineFrameTime == 0)
                    {
                        timeLine = new HeaderEntry();
                        timeLine.Value = ttlValue;
                        timeLine.Key = lastTimeLineFrameTime;

                        ttlTimeline.Add(timeLine);
                    }
                    lastTimeLineTtlValue = ttlValue;
                    i++;
                } while (lastTimeLineFrameTime < endTime);
                frameFile.WriteDataBlocks(ttlTimeline);
            }


            #endregion
            #region Flatten DMX Timeline
            DataBlock dmxTimeline;
            List<DataBlock> dmxTimelines = new List<DataBlock>();
            byte[] dmxValues;
            byte[] lastDmxValue = null;
            int lastDmxTimeLineFrameTime;
            int dmxChannelCount;
            DmxDeviceDef dmxDeviceDef;
            string sDmxInstance;
            // The channel count of each DMX layer comes from its device definition, looked up by
            // the layer's device ID.
            for (int j = 0; j < this.DmxDeviceConfigurations.Length; j++)
            {
                i = 0;
                dmxTimelines.Clear();

                dmxDeviceDef = DeviceDefinitions.Instance.GetDmxDefinition(this.DmxDeviceConfigurations[j].ID);
                dmxChannelCount = dmxDeviceDef.Channels.Count;
                // Starts as all zeros, but the time-0 test still forces a first entry.
                lastDmxValue = new byte[dmxChannelCount];
                do
                {
                    lastDmxTimeLineFrameTime = toFrameTime(i);
                    sDmxInstance = this.DmxDeviceConfigurations[j].InstanceName;
                    dmxValues = GetDmxValues(sDmxInstance, lastDmxTimeLineFrameTime, dmxChannelCount);

                    // Records a block at time 0 and whenever any channel differs from the last
                    // recorded values, the same change-only scheme as the TTL section.
                    if (compareDmxValues(dmxValues, lastDmxValue) == false
                        || lastDmxTimeLineFrameTime == 0)
                    {
                        dmxTimeline = new DataBlock();
                        // The payload and the last-values buffer both get copies, so a later
                        // GetDmxValues result cannot alter what was already recorded.
                        dmxTimeline.Payload = new byte[dmxValues.Length];
                        dmxValues.CopyTo(dmxTimeline.Payload, 0);
                        dmxTimeline.Id = lastDmxTimeLineFrameTime;

                        dmxTimelines.Add(dmxTimeline);

                        dmxValues.CopyTo(lastDmxValue, 0);
                    }

                    i++;
                } while (lastDmxTimeLineFrameTime < endTime);

                frameFile.WriteDataBlocks(dmxTimelines);
            }


            #endregion
            #region Render Frames

            i = 0;
            // Frame bodies go to a temporary file next to the output first, because the offset
            // tables are written before them and are only complete once every frame is rendered.
            FileStream FrameDataStream = new FileStream(fileName + ".temp", FileMode.Create, FileAccess.Write);
            BinaryWriter FrameDataWriter = new BinaryWriter(FrameDataStream);
            ColorStrip frame;

            // One map per projector from frame time to that frame's byte offset; offsets count
            // from the start of the frame data, not from the start of the output file.
            Dictionary<int, int>[] frameList = new Dictionary<int, int>[this.ProjectorNames.Length];
            for (int j = 0; j < frameList.Length; j++)
                frameList[j] = new Dictionary<int, int>();

            int offset = 0;

            do
            {
                lastTimeLineFrameTime = toFrameTime(i);

                for (int projector = 0; projector < this.ProjectorNames.Length; projector++)
                {
                    frame = this.GetFrame(this.ProjectorNames[projector], lastTimeLineFrameTime);
                    
                    // Frames are interleaved by time: at each time every projector's frame is
                    // written in ProjectorNames order, and the offset advances by the returned
                    // size. E.g. with two projectors whose frames take 40 bytes each, time 0 maps
                    // to offsets 0 and 40, and the next time to 80 and 120.
                    frameList[projector].Add(lastTimeLineFrameTime, offset);
                    offset += StripFileWriter.WriteStripBody(FrameDataWriter, frame);
                }

                i++;
            } while (lastTimeLineFrameTime < endTime);
            FrameDataWriter.Close();


            for (int j = 0; j < frameList.Length; j++)
            {
                // Each table is its entry count followed by time and offset pairs.
                frameFile.WriteInt(frameList[j].Count);
                foreach (KeyValuePair<int, int> kvFrame in frameList[j])
                {
                    frameFile.WriteInt(kvFrame.Key);
                    frameFile.WriteInt(kvFrame.Value);
                }
            }

            // The temporary file is read back whole and deleted, and its bytes are then appended
            // after the tables.
            byte[] frameData = File.ReadAllBytes(fileName + ".temp");
            File.Delete(fileName + ".temp");

            #endregion

            frameFile.WriteBytes(frameData);

            frameFile.Save();
        }
    
        /// <summary>
        /// Equal only when both arrays are non-null, the same length and match byte for byte; a
        /// null on either side counts as a change.
        /// </summary>
        private bool compareDmxValues(byte[] a, byte[] b)
        {
            if (a == null) return false;
            if (b == null) return false;
            if (a.Length != b.Length) return false;
            for (int i = 0; i < a.Length; i++)
            {
                if (a[i] != b[i])
                    return false;
            }

            return true;
        }

        /// <summary>
        /// Renders one projector's combined frames from startTime into a frame file. The start is
        /// snapped with Timing.BinarySearch, and each step adds one frame step, truncates to int
        /// and snaps again; the loop stops once the position reaches the raw endTime, after writing
        /// at least one frame.
        /// </summary>
        public void ExportToIlda(string projectorName, string fileName, int startTime, int endTime, IldaFormat ildaFormat)
        {
            int frameStart = Timing.BinarySearch(startTime);

            // Derived from the snapped span: 2000 ms at 30 frames per second gives 2000 * 30 /
            // 1000 = 60, with integer division dropping any remainder.
            int fps = (Timing.BinarySearch(endTime) - Timing.BinarySearch(startTime)) * this.projectorFramesPerSecond / 1000;

            StripWriter writer = new StripWriter(fileName, ildaFormat, fps, false);
            do
            {
                ColorStrip newFrame = this.GetFrame(projectorName, frameStart);
                writer.WriteStripData(newFrame);
                frameStart = Timing.BinarySearch((int)(frameStart + Timing.frameStep));
            } while (frameStart < endTime);
            writer.WriteFile();
        }

        /// <summary>
        /// Same stepping as the projector overload, but takes frames straight from one layer, so a
        /// source layer can be exported and nothing is combined with other layers.
        /// </summary>
        public void ExportToIlda(Layer layer, string fileName, int startTime, int endTime, IldaFormat ildaFormat)
        {
            int frameStart = Timing.BinarySearch(startTime);

            int fps = (Timing.BinarySearch(endTime) - Timing.BinarySearch(startTime)) * this.projectorFramesPerSecond / 1000;

            StripWriter writer = new StripWriter(fileName, ildaFormat, fps, false);
            do
            {
                ColorStrip newFrame = layer.GetFrame(frameStart);
                writer.WriteStripData(newFrame);
                frameStart = Timing.BinarySearch((int)(frameStart + Timing.frameStep));
            } while (frameStart < endTime);
            writer.WriteFile();
        }

        /// <summary>
        /// A layer is marked as a source when any other layer lists it in SourceLayers; a layer
        /// listing itself does not count. Every layer is compared with every other, so the cost
        /// grows with the square of the layer count.
        /// </summary>
        internal void UpdateSourceFlags()
        {
            foreach (Layer layer in this.layers)
            {
                bool isSource = false;

                // Check to see if layer is a source
                foreach (Layer compLayer in this.layers)
                {
                    if (layer == compLayer)
                        continue;
                    foreach (Layer sourceLayer in compLayer.SourceLayers)
                    {
                        if (sourceLayer == layer)
                            isSource = true;
                    }
                }
                layer.IsSource = isSource;
            }
        }

        /// <summary>
        /// Gives every layer in the project a new SourceLayers array without the given layer, even
        /// when there was nothing to remove.
        /// </summary>
        internal void RemoveLayerSourceRefs(Layer layer)
        {
            List<Layer> newLayerList;
            foreach (Layer compLayer in this.layers)
            {
                newLayerList = new List<Layer>();
                foreach (Layer sourceLayer in compLayer.SourceLayers)
                {
                    if (sourceLayer == layer)
                        continue;
                    newLayerList.Add(sourceLayer);
                }
                compLayer.SourceLayers = newLayerList.ToArray();
            }
        }

        /// <summary>
        /// Distinct non-null instance names of the animation layers in order of first appearance;
        /// Compile renders one frame stream per name.
        /// </summary>
        [XmlIgnore]
        public string[] ProjectorNames
        {
            get
            {
                List<string> names = new List<string>();

                foreach (Layer layer in this.animationLayers)
                {
                    if (layer.InstanceName == null || names.Contains(layer.InstanceName))
                        continue;

                    names.Add(layer.InstanceName);
                }

                return names.ToArray();
            }
        }

        /// <summary>
        /// One name per TTL layer, nulls and duplicates included, unlike ProjectorNames.
        /// </summary>
        [XmlIgnore]
        public string[] TtlDeviceNames
        {
            get
            {
                List<string> names = new List<string>();

                foreach (Layer layer in this.ttlLayers)
                {
                    names.Add(layer.InstanceName);
                }

                return names.ToArray();
            }
        }

        /// <summary>
        /// One name per DMX layer, nulls and duplicates included, in type order.
        /// </summary>
        [XmlIgnore]
        public string[] DmxDeviceNames
        {
            get
            {
                List<string> names = new List<string>();

                foreach (Layer layer in this.dmxLayers)
                {
                    names.Add(layer.InstanceName);
                }

                return names.ToArray();
            }
        }

        /// <summary>
        /// Run after XML loading: reloads each cached frame file from the project Directory and
        /// rejects it if its strip count differs from the saved one. A failed load, a count
        /// mismatch or a duplicate name only records the name; after all entries one exception
        /// lists every failed name, and in that case no layer gets PostLoadProcess. Files that did
        /// load stay cached with zero references.
        /// </summary>
        internal void LoadIldaFiles()
        {
            string exMessage = string.Empty;

            // Load up the source ildaFiles

            foreach(string lib in this.sourceIldaFiles)
            {
                string[] strings = lib.Split(':');
                string libName = strings[0];
                string libFileName = Path.Combine(this.Directory, libName);
                try
                {
                    StripSet libFile = StripSet.LoadFile(libFileName);

                    // Only entries of exactly two parts with a numeric count are checked; others
                    // load without the check.
                    if (strings.Length == 2)
                    {
                        int frameCount;
                        if( int.TryParse(strings[1], out frameCount))
                        {
                            if(frameCount != libFile.StripCount)
                                throw new Exception("IldaFile has been modified");
                        }
                    }

                    this.ildaFileReferences.Add(libName, new IldaFileEntry(libFile));
                }
                catch
                {
                    exMessage += strings[0] + "\n";
                }
            }

            if (exMessage != string.Empty)
                throw new Exception(Spaghetti.Properties.Resources.Text104 + "\n" + exMessage);

            foreach (Layer layer in this.layers)
            {
                layer.PostLoadProcess(this);
            }
        }

        #region Undo

        [XmlIgnore]
        internal bool IsDirty { get { return isDirty; } set { isDirty = value; } }

        /// <summary>
        /// Returns 0 for a name that is not cached.
        /// </summary>
        internal int GetRefCount(string lib)
        {
            int count = 0;
            IldaFileEntry ildaRef;
            if (this.ildaFileReferences.TryGetValue(lib, out ildaRef))
                count = ildaRef.RefCount;

            return count;
        }

        #endregion

        public override void Save(string fileName)
        {
        }

        /// <summary>
        /// The setter swaps in another stack object as a whole.
        /// </summary>
        [XmlIgnore]
        internal Stack<HistoryState> UndoHistory { get { return this.UndoStack; } set { this.UndoStack = value; } }
    }
}
