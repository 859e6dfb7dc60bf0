/*
 * Edits one Waves effect through nine NumericUpDown boxes set in a four-by-four table, with rows
 * for amplitude, frequency and phase speed and columns for X, Y and Z. Assigning Effect loads the
 * boxes with their ValueChanged handler detached. After that, a change in any one box copies all
 * nine box values into the effect, rebuilds the host element's marker bitmap and calls OnChanged.
 * Host has to be set before the first edit, because that handler calls into the host element.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Spaghetti.Effects;
using Spaghetti.Projects;

/// <summary>
/// Editor panel for a Waves effect: amplitude, frequency and phase speed for each axis, one number
/// box each. Every change writes all nine values into the effect.
/// </summary>
internal class WavesEditorForm : BaseForm, IEffectEditor
{
    private Waves currentEffect;
    private EffectsElementBase parentElement;
    private IContainer components = null;
    private TableLayoutPanel table;
    private NumericUpDown xAmplitude;
    private NumericUpDown yAmplitude;
    private NumericUpDown zAmplitude;
    private NumericUpDown xFrequency;
    private NumericUpDown yFrequency;
    private NumericUpDown zFrequency;
    private NumericUpDown xPhaseSpeed;
    private NumericUpDown yPhaseSpeed;
    private NumericUpDown zPhaseSpeed;

    public WavesEditorForm()
    {
        InitializeComponent();
        // A flat effect lets the handlers run before Effect is assigned.
        currentEffect = new Waves(0, 0, 0, 0, 0, 0, 0, 0, 0);
    }

    [Browsable(false)]
    public EffectsElementHost Host
    {
        set { parentElement = value.Element as EffectsElementBase; }
    }

    [Browsable(false)]
    public Effect Effect
    {
        get { return currentEffect; }
        set
        {
            // A null value leaves the editor as it is.
            if (value == null)
                return;

            currentEffect = value as Waves;

            // Loading the boxes must not write back into the effect or report a change.
            foreach (NumericUpDown box in Boxes)
                box.ValueChanged -= OnValueChanged;

            SetValue(xAmplitude, currentEffect.xAmplitude);
            SetValue(yAmplitude, currentEffect.yAmplitude);
            SetValue(zAmplitude, currentEffect.zAmplitude);
            SetValue(xFrequency, currentEffect.xFrequency);
            SetValue(yFrequency, currentEffect.yFrequency);
            SetValue(zFrequency, currentEffect.zFrequency);
            SetValue(xPhaseSpeed, currentEffect.xPhaseSpeed);
            SetValue(yPhaseSpeed, currentEffect.yPhaseSpeed);
            SetValue(zPhaseSpeed, currentEffect.zPhaseSpeed);

            foreach (NumericUpDown box in Boxes)
                box.ValueChanged += OnValueChanged;
        }
    }

    private NumericUpDown[] Boxes
    {
        get
        {
            // A new array is built on each read. The Effect setter walks it twice, once to detach
            // OnValueChanged and once to reattach it, so it must list every box that CreateBox
            // wired.
            return new NumericUpDown[] { xAmplitude, yAmplitude, zAmplitude, xFrequency, yFrequency, zFrequency,
                xPhaseSpeed, yPhaseSpeed, zPhaseSpeed };
        }
    }

    /// <summary>
    /// A stored value outside the box's range is shown clamped, since Value throws outside it.
    /// </summary>
    private static void SetValue(NumericUpDown box, int value)
    {
        // Minimum and Maximum are decimals, so the int is widened before clamping. A stored
        // xAmplitude of 150 shows as 100, and a zPhaseSpeed of -250 shows as -100. Nothing is
        // written back here, since the handlers are detached while loading.
        box.Value = Math.Max(box.Minimum, Math.Min(box.Maximum, value));
    }

    private void OnValueChanged(object sender, EventArgs e)
    {
        // Every box is copied, not only the sender, so a value that was shown clamped becomes the
        // stored value on the first edit anywhere. With xAmplitude stored as 150, changing
        // yFrequency saves xAmplitude as 100.
        currentEffect.xAmplitude = (int)xAmplitude.Value;
        currentEffect.yAmplitude = (int)yAmplitude.Value;
        currentEffect.zAmplitude = (int)zAmplitude.Value;
        currentEffect.xFrequency = (int)xFrequency.Value;
        currentEffect.yFrequency = (int)yFrequency.Value;
        currentEffect.zFrequency = (int)zFrequency.Value;
        currentEffect.xPhaseSpeed = (int)xPhaseSpeed.Value;
        currentEffect.yPhaseSpeed = (int)yPhaseSpeed.Value;
        currentEffect.zPhaseSpeed = (int)zPhaseSpeed.Value;
        parentElement.CreateMarkerBitmap();
        OnChanged();
    }

    /// <summary>
    /// Assigning Value to itself commits typed text on key release.
    /// </summary>
    private void OnBoxKeyUp(object sender, KeyEventArgs e)
    {
        NumericUpDown box = sender as NumericUpDown;
        if (box != null)
            box.Value = box.Value;
    }

    protected override void Dispose(bool disposing)
    {
        if (disposing && components != null)
            components.Dispose();
        base.Dispose(disposing);
    }

    /// <summary>
    /// An amplitude of 1 moves points by up to 200 units, so 100 spans most of the frame; the
    /// phase speed turns either way.
    /// </summary>
    private NumericUpDown CreateBox(int minimum, int maximum)
    {
        NumericUpDown box = new NumericUpDown();
        box.Minimum = minimum;
        box.Maximum = maximum;
        box.Width = 60;
        box.Anchor = AnchorStyles.Left;
        // The handler is wired here, before any Effect is loaded; the Effect setter later detaches
        // and reattaches this same handler through Boxes.
        box.ValueChanged += OnValueChanged;
        box.KeyUp += OnBoxKeyUp;
        return box;
    }

    private static Label CreateLabel(string text)
    {
        Label label = new Label();
        label.Text = text;
        label.AutoSize = true;
        label.Anchor = AnchorStyles.Left;
        return label;
    }

    /// <summary>
    /// Each control goes into a cell given as column, then row. Row 0 holds the axis headings and
    /// column 0 the quantity names. The box for axis X, Y or Z sits in column 1, 2 or 3, in row 1
    /// for amplitude, row 2 for frequency or row 3 for phase speed.
    /// </summary>
    private void InitializeComponent()
    {
        table = new TableLayoutPanel();
        xAmplitude = CreateBox(0, 100);
        yAmplitude = CreateBox(0, 100);
        zAmplitude = CreateBox(0, 100);
        xFrequency = CreateBox(0, 100);
        yFrequency = CreateBox(0, 100);
        zFrequency = CreateBox(0, 100);
        xPhaseSpeed = CreateBox(-100, 100);
        yPhaseSpeed = CreateBox(-100, 100);
        zPhaseSpeed = CreateBox(-100, 100);
        table.SuspendLayout();
        SuspendLayout();

        table.ColumnCount = 4;
        table.RowCount = 4;
        table.AutoSize = true;
        table.Location = new Point(8, 8);
        table.Name = "table";
        table.Controls.Add(CreateLabel("X"), 1, 0);
        table.Controls.Add(CreateLabel("Y"), 2, 0);
        table.Controls.Add(CreateLabel("Z"), 3, 0);
        table.Controls.Add(CreateLabel("Amplitude"), 0, 1);
        table.Controls.Add(xAmplitude, 1, 1);
        table.Controls.Add(yAmplitude, 2, 1);
        table.Controls.Add(zAmplitude, 3, 1);
        table.Controls.Add(CreateLabel("Frequency"), 0, 2);
        table.Controls.Add(xFrequency, 1, 2);
        table.Controls.Add(yFrequency, 2, 2);
        table.Controls.Add(zFrequency, 3, 2);
        table.Controls.Add(CreateLabel("Phase speed"), 0, 3);
        table.Controls.Add(xPhaseSpeed, 1, 3);
        table.Controls.Add(yPhaseSpeed, 2, 3);
        table.Controls.Add(zPhaseSpeed, 3, 3);

        AutoScaleMode = AutoScaleMode.Font;
        BackColor = Color.AliceBlue;
        Controls.Add(table);
        Name = "WavesEditorForm";
        Size = new Size(426, 137);
        table.ResumeLayout(false);
        table.PerformLayout();
        ResumeLayout(false);
        PerformLayout();
    }
}
