/*
 * Implements IEffectEditor with a form that holds one fixed text label and no editing logic;
 * Effect is a plain stored property.
 */
using System.ComponentModel;
using System.Windows.Forms;
using Spaghetti.Effects;

internal class PlaceholderControl : BaseForm, IEffectEditor
{
    private System.ComponentModel.IContainer components;
    private System.Windows.Forms.Label labelTitle;

    public PlaceholderControl()
    {
        InitializeComponent();
    }

    /// <summary>
    /// The setter discards the host, so nothing shown reacts to the bound element.
    /// </summary>
    public EffectsElementHost Host
    {
        set
        {
        }
    }

    public Effect Effect { get; set; }

    protected override void Dispose(bool disposing)
    {
        if (disposing)
        {
            if (components != null)
            {
                components.Dispose();
            }
        }

        base.Dispose(disposing);
    }

    private void InitializeComponent()
    {
        this.labelTitle = new System.Windows.Forms.Label();
        this.SuspendLayout();
        this.labelTitle.AutoSize = true;
        this.labelTitle.Location = new System.Drawing.Point(44, 61);
        this.labelTitle.Name = StringTable.Get(26807);
        this.labelTitle.Size = new System.Drawing.Size(337, 13);
        this.labelTitle.TabIndex = 0;
        this.labelTitle.Text = StringTable.Get(18252);
        this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        this.Controls.Add(this.labelTitle);
        this.Name = StringTable.Get(22713);
        this.Size = new System.Drawing.Size(426, 137);
        this.ResumeLayout(false);
        this.PerformLayout();
    }
}
