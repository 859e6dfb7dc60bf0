using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Spaghetti.Projects
{
    /// <summary>
    /// One track of a project: its elements in time order, never overlapping. An animation layer
    /// draws its elements' frames, an effect layer draws its source layers' frames through its
    /// elements' effects, and TTL and DMX layers give the values of their device at a time.
    /// </summary>
    public class Layer
    {
        private Project project;
        private LayerTypes layerType;
        private string deviceID;
        private string instanceName;
        private List<TimedElement> elements = new List<TimedElement>();
        private Layer[] sourceLayers = new Layer[0];
        private int[] sourceIndices;
        private int index;
        private int typeIndex;
        private bool isSource;
        private bool postLoaded;

        public event EventHandler ElementRedrawn;

        public Layer()
        {
        }

        public Layer(Project project, LayerTypes layerType, string id, string instanceName)
        {
            this.project = project;
            this.layerType = layerType;
            this.deviceID = id;
            this.instanceName = instanceName;
            this.postLoaded = true;
        }

        #region Properties
        [XmlAttribute("type")]
        public LayerTypes LayerType { get { return layerType; } set { layerType = value; } }

        /// <summary>
        /// The TTL or DMX device definition the layer drives.
        /// </summary>
        [XmlAttribute("deviceID")]
        public string DeviceID { get { return deviceID; } set { deviceID = value; } }

        /// <summary>
        /// The projector or device instance the layer's output goes to.
        /// </summary>
        [XmlAttribute("instanceName")]
        public string InstanceName { get { return instanceName; } set { instanceName = value; } }

        [XmlIgnore]
        public Project Project { get { return project; } }

        [XmlIgnore]
        public int Index { get { return index; } set { index = value; } }

        [XmlIgnore]
        public int TypeIndex { get { return typeIndex; } set { typeIndex = value; } }

        /// <summary>
        /// True when another layer draws this one, so the project does not draw it itself.
        /// </summary>
        [XmlIgnore]
        public bool IsSource { get { return isSource; } set { isSource = value; } }

        /// <summary>
        /// The layers an effect layer draws, in order.
        /// </summary>
        [XmlIgnore]
        public Layer[] SourceLayers
        {
            get { return sourceLayers; }
            set { sourceLayers = value ?? new Layer[0]; }
        }

        /// <summary>
        /// The sources as project layer indices, the form they are stored in.
        /// </summary>
        [XmlArray("Sources")]
        [XmlArrayItem("Source")]
        public int[] SourceIndices
        {
            get
            {
                if (sourceIndices != null && !postLoaded)
                    return sourceIndices;
                int[] indices = new int[sourceLayers.Length];
                for (int i = 0; i < sourceLayers.Length; i++)
                    indices[i] = sourceLayers[i].Index;
                return indices;
            }
            set { sourceIndices = value; }
        }

        /// <summary>
        /// The elements in time order.
        /// </summary>
        [XmlArray("Elements")]
        public TimedElement[] Elements
        {
            get { return elements.ToArray(); }
            set
            {
                elements = new List<TimedElement>(value ?? new TimedElement[0]);
                elements.Sort(delegate(TimedElement a, TimedElement b) { return a.StartTime.CompareTo(b.StartTime); });
                foreach (TimedElement element in elements)
                    element.OwnerLayer = this;
            }
        }
        #endregion

        #region Elements
        /// <summary>
        /// The element playing at time (start inclusive, end exclusive), or null.
        /// </summary>
        public TimedElement GetElement(int time)
        {
            int i = FindIndex(time);
            if (i < 0)
                return null;
            TimedElement element = elements[i];
            return time < element.EndTime ? element : null;
        }

        /// <summary>
        /// The first element starting after time, or null.
        /// </summary>
        public TimedElement GetElementAfter(int time)
        {
            int i = FindIndex(time) + 1;
            return i < elements.Count ? elements[i] : null;
        }

        /// <summary>
        /// The element just before element on this layer, or null.
        /// </summary>
        public TimedElement GetElementBefore(TimedElement element)
        {
            int i = elements.IndexOf(element);
            if (i < 0)
                i = FindIndex(element.StartTime - 1) + 1;
            return i > 0 ? elements[i - 1] : null;
        }

        /// <summary>
        /// The index of the last element starting at or before time, or -1.
        /// </summary>
        private int FindIndex(int time)
        {
            int low = 0;
            int high = elements.Count - 1;
            int found = -1;
            while (low <= high)
            {
                int mid = (low + high) / 2;
                if (elements[mid].StartTime <= time)
                {
                    found = mid;
                    low = mid + 1;
                }
                else
                {
                    high = mid - 1;
                }
            }
            return found;
        }

        /// <summary>
        /// Puts element on this layer in time order. An element that would overlap another, or
        /// that has no length, is not added and false is returned.
        /// </summary>
        public bool AddElement(TimedElement element)
        {
            if (element.EndTime <= element.StartTime || element.StartTime < 0)
                return false;
            int i = FindIndex(element.StartTime);
            if (i >= 0 && elements[i].EndTime > element.StartTime)
                return false;
            if (i + 1 < elements.Count && elements[i + 1].StartTime < element.EndTime)
                return false;

            elements.Insert(i + 1, element);
            element.OwnerLayer = this;
            MoveElementEdit.lastAdded = element;
            MoveElementEdit.lastAddedLayer = this;
            return true;
        }

        /// <summary>
        /// Adds a copy of element (from this or another layer) starting at startTime. Returns the
        /// copy, or null when it does not fit there.
        /// </summary>
        public TimedElement AddCopy(TimedElement element, int startTime)
        {
            TimedElement copy;
            if (element is Animation)
                copy = new Animation((Animation)element, startTime, this);
            else if (element is EffectElement)
                copy = new EffectElement((EffectElement)element, startTime, this);
            else if (element is TtlElement)
                copy = new TtlElement((TtlElement)element, startTime, this);
            else if (element is DmxElement)
                copy = new DmxElement((DmxElement)element, startTime, this);
            else
                return null;

            if (!AddElement(copy))
                return null;
            copy.CreateMarkerBitmap();
            return copy;
        }

        /// <summary>
        /// Removes the element playing at time (elements are removed by their start time). With
        /// dispose set, its marker drawing is stopped and its bitmap freed; a removal that may be
        /// undone keeps the element intact.
        /// </summary>
        public void RemoveElement(int time, bool dispose)
        {
            TimedElement element = GetElement(time);
            if (element == null)
                return;
            elements.Remove(element);
            MoveElementEdit.lastRemoved = element;
            MoveElementEdit.lastRemovedLayer = this;
            if (dispose)
                element.DisposeMarker();
        }
        #endregion

        #region Output
        /// <summary>
        /// The frame this layer draws at time, or null. TTL and DMX layers draw nothing. An effect
        /// layer with no element at time shows its sources unchanged.
        /// </summary>
        public ColorStrip GetFrame(int time)
        {
            switch (layerType)
            {
                case LayerTypes.Animation:
                    {
                        EffectsElementBase element = GetElement(time) as EffectsElementBase;
                        return element == null ? null : element.GetFrame(time);
                    }
                case LayerTypes.Effect:
                    {
                        EffectsElementBase element = GetElement(time) as EffectsElementBase;
                        return element == null ? GetSourceFrame(time) : element.GetFrame(time);
                    }
                default:
                    return null;
            }
        }

        /// <summary>
        /// The source layers' frames at time joined in order, or null when none draws.
        /// </summary>
        internal ColorStrip GetSourceFrame(int time)
        {
            List<ColorStrip> frames = new List<ColorStrip>();
            foreach (Layer source in sourceLayers)
            {
                ColorStrip frame = source.GetFrame(time);
                if (frame != null)
                    frames.Add(frame);
            }
            return frames.Count == 0 ? null : ColorStrip.Concatenate(frames.ToArray());
        }

        /// <summary>
        /// The TTL value at time, 0 where no element plays.
        /// </summary>
        public uint GetTtlValue(int time)
        {
            TtlElement element = GetElement(time) as TtlElement;
            return element == null ? 0 : element.GetTtlValue(time - element.StartTime);
        }

        /// <summary>
        /// A new array of channelCount DMX values at time, all 0 where no element plays.
        /// </summary>
        public byte[] GetDmxValues(int time, int channelCount)
        {
            DmxElement element = GetElement(time) as DmxElement;
            return element == null ? new byte[channelCount] : element.GetDmxValues(channelCount);
        }

        internal void OnElementRedrawn(TimedElement element)
        {
            EventHandler handler = ElementRedrawn;
            if (handler != null)
                handler(element, EventArgs.Empty);
        }
        #endregion

        /// <summary>
        /// After a load: binds the layer to its project, turns the stored source indices into
        /// layers (which become sources) and readies the elements. Source layers are readied
        /// first, since effect elements draw them while loading.
        /// </summary>
        public void PostLoadProcess(Project project)
        {
            if (postLoaded && this.project == project)
                return;
            this.project = project;
            postLoaded = true;

            Layer[] layers = project.Layers;
            List<Layer> sources = new List<Layer>();
            if (sourceIndices != null)
            {
                foreach (int i in sourceIndices)
                {
                    if (i < 0 || i >= layers.Length || layers[i] == this)
                        continue;
                    sources.Add(layers[i]);
                    layers[i].IsSource = true;
                }
            }
            sourceLayers = sources.ToArray();
            sourceIndices = null;

            foreach (Layer source in sourceLayers)
                source.PostLoadProcess(project);

            foreach (TimedElement element in elements)
                element.PostLoadProcess(this);
        }
    }
}
