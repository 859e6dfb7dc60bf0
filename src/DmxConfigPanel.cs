using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using HI.Common.Configuration;
using Spaghetti.Projects;

/// <summary>
/// Editor of a DMX element: one row per channel of the device definition, with the channel's name,
/// its named value ranges and the value itself (0 to 255). Choosing a range puts the value at the
/// range's start; changing the value selects the range it falls in. Every change is written into
/// the element at once, as TtlValueSelector does for TTL elements.
/// </summary>
internal class DmxConfigPanel : UserControl
{
    private DmxElement element;
    private List<ComboBox> rangeBoxes = new List<ComboBox>();
    private List<NumericUpDown> valueBoxes = new List<NumericUpDown>();
    private List<DmxValueDef[]> ranges = new List<DmxValueDef[]>();
    private bool binding;

    public DmxConfigPanel()
    {
        AutoScroll = true;
    }

    public void Bind(DmxElement element, DmxDeviceDef definition)
    {
        this.element = element;
        binding = true;
        SuspendLayout();
        Controls.Clear();
        rangeBoxes.Clear();
        valueBoxes.Clear();
        ranges.Clear();

        int channelCount = definition == null ? 0 : definition.Channels.Count;
        byte[] values = element.GetDmxValues(channelCount);
        for (int channel = 0; channel < channelCount; channel++)
        {
            DmxChannelDef channelDef = definition.Channels[channel];
            int top = 8 + channel * 28;

            Label nameLabel = new Label();
            nameLabel.AutoEllipsis = true;
            nameLabel.Location = new Point(8, top + 3);
            nameLabel.Size = new Size(140, 18);
            nameLabel.Text = (channel + 1) + ". " + channelDef.Name;

            // The ranges are listed in start order; each one ends one below the next start and
            // the last at 255, as in the device builder.
            List<DmxValueDef> sorted = new List<DmxValueDef>(channelDef.DmxValues);
            sorted.Sort((first, second) => first.Start.CompareTo(second.Start));
            ComboBox rangeBox = new ComboBox();
            rangeBox.DropDownStyle = ComboBoxStyle.DropDownList;
            rangeBox.Location = new Point(152, top);
            rangeBox.Size = new Size(200, 21);
            for (int i = 0; i < sorted.Count; i++)
            {
                int end = i < sorted.Count - 1 ? sorted[i + 1].Start - 1 : 255;
                rangeBox.Items.Add(string.Format("{0}-{1} {2}", sorted[i].Start, end, sorted[i].Name));
            }
            rangeBox.Tag = channel;
            rangeBox.SelectedIndexChanged += new EventHandler(OnRangeSelected);

            NumericUpDown valueBox = new NumericUpDown();
            valueBox.Location = new Point(360, top);
            valueBox.Maximum = 255;
            valueBox.Size = new Size(56, 20);
            valueBox.Tag = channel;
            valueBox.Value = values[channel];
            valueBox.ValueChanged += new EventHandler(OnValueChanged);

            Controls.Add(nameLabel);
            Controls.Add(rangeBox);
            Controls.Add(valueBox);
            rangeBoxes.Add(rangeBox);
            valueBoxes.Add(valueBox);
            ranges.Add(sorted.ToArray());
            rangeBox.SelectedIndex = RangeOf(channel, values[channel]);
        }

        ResumeLayout();
        binding = false;
    }

    /// <summary>
    /// The index of the last range starting at or below value; -1 when the channel has no range
    /// there.
    /// </summary>
    private int RangeOf(int channel, int value)
    {
        DmxValueDef[] channelRanges = ranges[channel];
        int index = -1;
        for (int i = 0; i < channelRanges.Length; i++)
        {
            if (channelRanges[i].Start <= value)
                index = i;
        }
        return index;
    }

    private void OnRangeSelected(object sender, EventArgs e)
    {
        if (binding)
            return;

        ComboBox rangeBox = (ComboBox)sender;
        int channel = (int)rangeBox.Tag;
        if (rangeBox.SelectedIndex < 0)
            return;

        // A value already inside the chosen range is kept.
        int value = (int)valueBoxes[channel].Value;
        if (RangeOf(channel, value) != rangeBox.SelectedIndex)
            valueBoxes[channel].Value = ranges[channel][rangeBox.SelectedIndex].Start;
    }

    private void OnValueChanged(object sender, EventArgs e)
    {
        if (binding)
            return;

        NumericUpDown valueBox = (NumericUpDown)sender;
        int channel = (int)valueBox.Tag;
        int value = (int)valueBox.Value;

        binding = true;
        rangeBoxes[channel].SelectedIndex = RangeOf(channel, value);
        binding = false;

        element.SetChannelValue(channel, (byte)value);
        element.CreateMarkerBitmap();
    }
}
