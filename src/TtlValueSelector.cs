using System.Windows.Forms;
using Spaghetti.Projects;
using HI.Common.Configuration;
using System.Collections.Generic;
using System;
using System.ComponentModel;

internal partial class TtlValueSelector : System.Windows.Forms.UserControl {
    private TtlElement element;
    private Dictionary<string, uint> valueMap;
    private IContainer components;
    private Label valueLabel;
    private ComboBox valueComboBox;
    public TtlValueSelector() {
        InitializeComponent();
    }
    /// <summary>
    /// Initializes this control
    /// </summary>
    /// <param name="element">TTL element</param>
    /// <param name="definition">Device definition</param>
    /// <param name="currentValue">Current value</param>
    [Browsable(false)]
    public void Bind(TtlElement element, TtlDeviceDefinition definition, uint currentValue) {
        this.element = element;
        // Detached while the list is rebuilt, so clearing and preselecting do not write back into
        // the element or rebuild its marker.
        valueComboBox.SelectedIndexChanged -= new System.EventHandler(OnValueSelected);
        // Clear any previous data
        valueComboBox.Items.Clear();
        // Initialize
        valueMap = new Dictionary<string, uint>();
        int count = 0, selectedIndex = 0;
        // Add assignments
        for (int m = 0; m < definition.Assignments.Length; m++) {
            // The device's off value is never offered, so a marker cannot be set to send it.
            if (definition.Assignments[m].Value != definition.OffValue) {
                valueComboBox.Items.Add(definition.Assignments[m].Name);
                // Names are map keys; two assignments sharing a name make Add throw.
                valueMap.Add(definition.Assignments[m].Name, definition.Assignments[m].Value);
                // If no assignment matches the current value, the first listed item is selected.
                if (definition.Assignments[m].Value == currentValue) selectedIndex = count;
                count++;
            }
        }
        // And set our active item
        if (count > 0)
            valueComboBox.SelectedIndex = selectedIndex;
        valueComboBox.SelectedIndexChanged += new System.EventHandler(OnValueSelected);
    }
    #region Overrides

    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
    /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
    protected override void Dispose(bool disposing) {
        if (disposing && (components != null))
            components.Dispose();
        base.Dispose(disposing);
    }
    #endregion
}
