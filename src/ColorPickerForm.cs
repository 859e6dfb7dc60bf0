/*
 * Declares the picker form's state and controls, which the click handlers in the designer half
 * read and change.
 */
using System.Windows.Forms;
using HI.Common.Configuration;
using Spaghetti.Projects;
using System.ComponentModel;
using System.Drawing;

internal partial class ColorPickerForm : BaseForm {
    /// <summary>
    /// Flipped at the end of each start/stop click; true means started.
    /// </summary>
    private bool running;
    /// <summary>
    /// Starts red and is replaced by the Tag of whichever color swatch is clicked.
    /// </summary>
    private Color selectedColor;
    private IContainer components;
    private Button startStopButton;
    private SelectableLabel colorLabel;
    private TableLayoutPanel colorTable;
    private Label headerLabel;
    private Label cyanLabel;
    private Label fuchsiaLabel;
    private Label yellowLabel;
    private Label blueLabel;
    private Label limeLabel;
    private Label redLabel;
}
