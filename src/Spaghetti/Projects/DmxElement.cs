using System;
using System.Xml.Serialization;

namespace Spaghetti.Projects
{
    /// <summary>
    /// An element of a DMX layer: holds one value per channel (channel 1 at index 0) over its
    /// span. DmxConfigPanel writes the values.
    /// </summary>
    public class DmxElement : TimedElement
    {
        private byte[] _channelValues = new byte[0];

        public DmxElement()
        {
        }

        public DmxElement(int startTime, int endTime, Layer layer)
        {
            _startTime = startTime;
            _endTime = endTime;
            _layer = layer;
        }

        public DmxElement(DmxElement copy, int startTime, Layer layer)
            : this(startTime, Timing.NormalizeTime(startTime + copy.Duration), layer)
        {
            _channelValues = (byte[])copy._channelValues.Clone();
        }

        public override string Name
        {
            get { return "DMX"; }
        }

        /// <summary>
        /// The channel values, channel 1 first. Channels past the end of the array are 0.
        /// </summary>
        [XmlElement("ChannelValues")]
        public byte[] ChannelValues
        {
            get { return _channelValues; }
            set { _channelValues = value ?? new byte[0]; }
        }

        /// <summary>
        /// Sets one channel (0-based index), growing the array as needed.
        /// </summary>
        public void SetChannelValue(int channel, byte value)
        {
            if (channel >= _channelValues.Length)
                Array.Resize(ref _channelValues, channel + 1);
            _channelValues[channel] = value;
        }

        /// <summary>
        /// A new array of channelCount values: the held ones, cut or padded with 0.
        /// </summary>
        public byte[] GetDmxValues(int channelCount)
        {
            byte[] values = new byte[channelCount];
            Array.Copy(_channelValues, values, Math.Min(channelCount, _channelValues.Length));
            return values;
        }
    }
}
