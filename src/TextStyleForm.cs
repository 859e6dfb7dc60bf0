using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Spaghetti.Projects;

/// <summary>
/// Edits the TextSource of an Animation element. Every edit writes to the source, redraws the
/// element's marker and calls OnChanged, in that order.
/// </summary>
internal class TextStyleForm : BaseForm
{
    private Spaghetti.Projects.Animation _animation;
    private Spaghetti.Projects.TextSource _textSource;

    private IContainer components = null;
    private TextBox m_textTextBox;
    private Label m_textLabel;
    private Button m_fontButton;
    private SelectionBox m_transformPictureBox;
    private ToolStrip m_alignToolStrip;
    private ToolStripButton m_leftButton;
    private ToolStripButton m_centerButton;
    private ToolStripButton m_rightButton;
    private ToolStripSeparator toolStripSeparator5;
    private ToolStripButton m_topButton;
    private ToolStripButton m_middleButton;
    private ToolStripButton m_bottomButton;
    private ToolStripSeparator toolStripSeparator6;
    private ToolStripButton m_bestFitButton;
    private ToolStripButton m_fitWidthButton;
    private ToolStripButton m_fitHeightButton;
    private ToolStripButton m_scrollButton;
    private Label m_fontLabel;
    private Label m_fontNameLabel;
    private ToolStripLabel m_alignLabel;
    private Label m_colorLabel;
    private Label m_colorPreviewLabel;
    private Button m_colorButton;
    private ToolStripButton m_scrollRightButton;

    public TextStyleForm()
    {
        InitializeComponent();

        // The shared click handlers cast Tag back to StringAlignment or FitType, so a button wired
        // to one of them needs a Tag of that type. Near is both left and top, and Far is both
        // right and bottom.
        m_leftButton.Tag = StringAlignment.Near;
        m_centerButton.Tag = StringAlignment.Center;
        m_rightButton.Tag = StringAlignment.Far;

        m_topButton.Tag = StringAlignment.Near;
        m_middleButton.Tag = StringAlignment.Center;
        m_bottomButton.Tag = StringAlignment.Far;

        m_bestFitButton.Tag = FitType.BestFit;
        m_fitHeightButton.Tag = FitType.FitHeight;
        m_fitWidthButton.Tag = FitType.FitWidth;
        m_scrollButton.Tag = FitType.Scroll;
        m_scrollRightButton.Tag = FitType.ScrollRight;
    }

    [Browsable(false)]
    public EffectsElementHost Document
    {
        set
        {
            // Precondition: the element is an Animation whose FrameSource is a TextSource.
            // Otherwise `as` yields null and a NullReferenceException follows.
            _animation = value.Element as Spaghetti.Projects.Animation;
            _textSource = _animation.FrameSource as Spaghetti.Projects.TextSource;

            m_transformPictureBox.SetView( _textSource.Center, _textSource.XScale, _textSource.YScale );

            // The handler is detached while the box is filled, so loading the text does not write
            // it back, redraw the marker or report a change.
            m_textTextBox.TextChanged -= SetTextCallback;
            m_textTextBox.Text = _textSource.Text;
            m_textTextBox.TextChanged += SetTextCallback;

            // false updates only the button states. Loading a document must not count as an edit.
            SetFitType( _textSource.FitType, false );
            SetHorizAlignment( _textSource.HorizAlignment, false );
            SetVertAlignment( _textSource.VertAlignment, false );

            m_colorPreviewLabel.BackColor = _textSource.Color;

            TypeConverter fontConverter = TypeDescriptor.GetConverter( typeof( Font ) );
            // This font is only needed to read its name, so it is disposed right away.
            Font font = (Font)fontConverter.ConvertFromString( _textSource.FontDescriptor );

            try
            {
                m_fontNameLabel.Text = font.Name;
            }
            finally
            {
                if( font != null )
                {
                    font.Dispose();
                }
            }
        }
    }
    
    /// <summary>
    /// The button matching value is checked and the others unchecked. An unknown value unchecks all
    /// five. updateTextSource is true only for user clicks.
    /// </summary>
    private void SetFitType( FitType value, bool updateTextSource )
    {
        m_scrollButton.Checked = value == FitType.Scroll;
        m_scrollRightButton.Checked = value == FitType.ScrollRight;
        m_bestFitButton.Checked = value == FitType.BestFit;
        m_fitWidthButton.Checked = value == FitType.FitWidth;
        m_fitHeightButton.Checked = value == FitType.FitHeight;

        if( updateTextSource )
        {
            _textSource.FitType = value;
            _animation.CreateMarkerBitmap();
            OnChanged();
        }
    }
    
    private void SetHorizAlignment( StringAlignment value, bool updateTextSource )
    {
        m_leftButton.Checked = value == StringAlignment.Near;
        m_centerButton.Checked = value == StringAlignment.Center;
        m_rightButton.Checked = value == StringAlignment.Far;

        if( updateTextSource )
        {
            _textSource.HorizAlignment = value;
            _animation.CreateMarkerBitmap();
            OnChanged();
        }
    }
    
    private void SetVertAlignment( StringAlignment value, bool updateTextSource )
    {
        m_topButton.Checked = value == StringAlignment.Near;
        m_middleButton.Checked = value == StringAlignment.Center;
        m_bottomButton.Checked = value == StringAlignment.Far;

        if( updateTextSource )
        {
            _textSource.VertAlignment = value;
            _animation.CreateMarkerBitmap();
            OnChanged();
        }
    }

    private void SetTextCallback( object sender, EventArgs e )
    {
        _textSource.Text = m_textTextBox.Text;
        _animation.CreateMarkerBitmap();
        OnChanged();
    }

    /// <summary>
    /// Wired to Released, so scale and centre are stored once when a drag ends, not on every move.
    /// </summary>
    private void PictureChangedCallback( object sender, EventArgs e )
    {
        _textSource.XScale = m_transformPictureBox.RelativeWidth;
        _textSource.YScale = m_transformPictureBox.RelativeHeight;
        _textSource.Center = m_transformPictureBox.Center;
        _animation.CreateMarkerBitmap();
        OnChanged();
    }

    private void SetFontCallback( object sender, EventArgs e )
    {
        TypeConverter fontConverter = TypeDescriptor.GetConverter( typeof( Font ) );
        FontDialog fontDialog = new FontDialog();
        fontDialog.ShowEffects = false;
        fontDialog.FontMustExist = true;
        // Equal minimum and maximum leave 14 as the only size offered.
        fontDialog.MinSize = 14;
        fontDialog.MaxSize = 14;

        // The current font preselects the dialog and is disposed whatever the dialog returns.
        Font font = (Font)fontConverter.ConvertFromString( _textSource.FontDescriptor );

        try
        {
            fontDialog.Font = font;

            if( fontDialog.ShowDialog() == DialogResult.OK )
            {
                // The source stores the font as the converter's string, the same form the Document
                // setter reads back.
                string fontDescriptor = (string)fontConverter.ConvertToString( fontDialog.Font );
                _textSource.FontDescriptor = fontDescriptor;
                m_fontNameLabel.Text = fontDialog.Font.Name;
                _animation.CreateMarkerBitmap();
                OnChanged();
            }
        }
        finally
        {
            if( font != null )
            {
                font.Dispose();
            }
        }
    }

    private void HorizAlignButtonCallback( object sender, EventArgs e )
    {
        ToolStripButton button = (ToolStripButton)sender;
        SetHorizAlignment( (StringAlignment)button.Tag, true );
    }

    private void VertAlignButtonCallback( object sender, EventArgs e )
    {
        ToolStripButton button = (ToolStripButton)sender;
        SetVertAlignment( (StringAlignment)button.Tag, true );
    }

    private void FitTypeButtonCallback( object sender, EventArgs e )
    {
        ToolStripButton button = (ToolStripButton)sender;
        SetFitType( (FitType)button.Tag, true );
    }

    private void SetColorCallback( object sender, EventArgs e )
    {
        ColorDialog colorDialog = new ColorDialog();

        // On Cancel, the source, the preview and the marker stay as they were.
        if( colorDialog.ShowDialog() == DialogResult.OK )
        {
            _textSource.Color = colorDialog.Color;
            m_colorPreviewLabel.BackColor = colorDialog.Color;
            _animation.CreateMarkerBitmap();
            OnChanged();
        }
    }

    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
    /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
    protected override void Dispose( bool disposing )
    {
        if( disposing )
        {
            if( components != null )
            {
                components.Dispose();
            }
        }

        base.Dispose( disposing );
    }

    #region Component Designer generated code

    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
        System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager( typeof( TextStyleForm ) );
        this.m_textTextBox = new System.Windows.Forms.TextBox();
        this.m_textLabel = new System.Windows.Forms.Label();
        this.m_fontButton = new System.Windows.Forms.Button();
        this.m_transformPictureBox = new SelectionBox();
        this.m_alignToolStrip = new System.Windows.Forms.ToolStrip();
        this.m_alignLabel = new System.Windows.Forms.ToolStripLabel();
        this.m_leftButton = new System.Windows.Forms.ToolStripButton();
        this.m_centerButton = new System.Windows.Forms.ToolStripButton();
        this.m_rightButton = new System.Windows.Forms.ToolStripButton();
        this.toolStripSeparator5 = new System.Windows.Forms.ToolStripSeparator();
        this.m_topButton = new System.Windows.Forms.ToolStripButton();
        this.m_middleButton = new System.Windows.Forms.ToolStripButton();
        this.m_bottomButton = new System.Windows.Forms.ToolStripButton();
        this.toolStripSeparator6 = new System.Windows.Forms.ToolStripSeparator();
        this.m_bestFitButton = new System.Windows.Forms.ToolStripButton();
        this.m_fitWidthButton = new System.Windows.Forms.ToolStripButton();
        this.m_fitHeightButton = new System.Windows.Forms.ToolStripButton();
        this.m_scrollButton = new System.Windows.Forms.ToolStripButton();
        this.m_scrollRightButton = new System.Windows.Forms.ToolStripButton();
        this.m_fontLabel = new System.Windows.Forms.Label();
        this.m_fontNameLabel = new System.Windows.Forms.Label();
        this.m_colorLabel = new System.Windows.Forms.Label();
        this.m_colorPreviewLabel = new System.Windows.Forms.Label();
        this.m_colorButton = new System.Windows.Forms.Button();
        this.m_alignToolStrip.SuspendLayout();
        this.SuspendLayout();
        resources.ApplyResources( this.m_textTextBox, "m_textTextBox" );
        this.m_textTextBox.Name = "m_textTextBox";
        this.m_textTextBox.TextChanged += new System.EventHandler( this.SetTextCallback );
        resources.ApplyResources( this.m_textLabel, "m_textLabel" );
        this.m_textLabel.Name = "m_textLabel";
        resources.ApplyResources( this.m_fontButton, "m_fontButton" );
        this.m_fontButton.Name = "m_fontButton";
        this.m_fontButton.UseVisualStyleBackColor = true;
        this.m_fontButton.Click += new System.EventHandler( this.SetFontCallback );
        this.m_transformPictureBox.BackColor = System.Drawing.Color.Black;
        resources.ApplyResources( this.m_transformPictureBox, "m_transformPictureBox" );
        this.m_transformPictureBox.Name = "m_transformPictureBox";
        this.m_transformPictureBox.Active = true;
        this.m_transformPictureBox.Released += new System.EventHandler( this.PictureChangedCallback );
        this.m_alignToolStrip.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
        this.m_alignToolStrip.Items.AddRange( new System.Windows.Forms.ToolStripItem[] {
            this.m_alignLabel,
            this.m_leftButton,
            this.m_centerButton,
            this.m_rightButton,
            this.toolStripSeparator5,
            this.m_topButton,
            this.m_middleButton,
            this.m_bottomButton,
            this.toolStripSeparator6,
            this.m_bestFitButton,
            this.m_fitWidthButton,
            this.m_fitHeightButton,
            this.m_scrollButton,
            this.m_scrollRightButton} );
        resources.ApplyResources( this.m_alignToolStrip, "m_alignToolStrip" );
        this.m_alignToolStrip.Name = "m_alignToolStrip";
        this.m_alignToolStrip.Stretch = true;
        this.m_alignLabel.Name = "m_alignLabel";
        resources.ApplyResources( this.m_alignLabel, "m_alignLabel" );
        this.m_leftButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
        resources.ApplyResources( this.m_leftButton, "m_leftButton" );
        this.m_leftButton.Name = "m_leftButton";
        this.m_leftButton.Click += new System.EventHandler( this.HorizAlignButtonCallback );
        this.m_centerButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
        resources.ApplyResources( this.m_centerButton, "m_centerButton" );
        this.m_centerButton.Name = "m_centerButton";
        this.m_centerButton.Click += new System.EventHandler( this.HorizAlignButtonCallback );
        this.m_rightButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
        resources.ApplyResources( this.m_rightButton, "m_rightButton" );
        this.m_rightButton.Name = "m_rightButton";
        this.m_rightButton.Click += new System.EventHandler( this.HorizAlignButtonCallback );
        this.toolStripSeparator5.Name = "toolStripSeparator5";
        resources.ApplyResources( this.toolStripSeparator5, "toolStripSeparator5" );
        this.m_topButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
        resources.ApplyResources( this.m_topButton, "m_topButton" );
        this.m_topButton.Name = "m_topButton";
        this.m_topButton.Click += new System.EventHandler( this.VertAlignButtonCallback );
        this.m_middleButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
        resources.ApplyResources( this.m_middleButton, "m_middleButton" );
        this.m_middleButton.Name = "m_middleButton";
        this.m_middleButton.Click += new System.EventHandler( this.VertAlignButtonCallback );
        this.m_bottomButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
        resources.ApplyResources( this.m_bottomButton, "m_bottomButton" );
        this.m_bottomButton.Name = "m_bottomButton";
        this.m_bottomButton.Click += new System.EventHandler( this.VertAlignButtonCallback );
        this.toolStripSeparator6.Name = "toolStripSeparator6";
        resources.ApplyResources( this.toolStripSeparator6, "toolStripSeparator6" );
        this.m_bestFitButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
        resources.ApplyResources( this.m_bestFitButton, "m_bestFitButton" );
        this.m_bestFitButton.Name = "m_bestFitButton";
        this.m_bestFitButton.Click += new System.EventHandler( this.FitTypeButtonCallback );
        this.m_fitWidthButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
        resources.ApplyResources( this.m_fitWidthButton, "m_fitWidthButton" );
        this.m_fitWidthButton.Name = "m_fitWidthButton";
        this.m_fitWidthButton.Click += new System.EventHandler( this.FitTypeButtonCallback );
        this.m_fitHeightButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
        resources.ApplyResources( this.m_fitHeightButton, "m_fitHeightButton" );
        this.m_fitHeightButton.Name = "m_fitHeightButton";
        this.m_fitHeightButton.Click += new System.EventHandler( this.FitTypeButtonCallback );
        this.m_scrollButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
        this.m_scrollButton.Image = global::Spaghetti.Properties.Resources.Bitmap30;
        resources.ApplyResources( this.m_scrollButton, "m_scrollButton" );
        this.m_scrollButton.Name = "m_scrollButton";
        this.m_scrollButton.Click += new System.EventHandler( this.FitTypeButtonCallback );
        this.m_scrollRightButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
        this.m_scrollRightButton.Image = global::Spaghetti.Properties.Resources.Bitmap31;
        resources.ApplyResources( this.m_scrollRightButton, "m_scrollRightButton" );
        this.m_scrollRightButton.Name = "m_scrollRightButton";
        this.m_scrollRightButton.Click += new System.EventHandler( this.FitTypeButtonCallback );
        resources.ApplyResources( this.m_fontLabel, "m_fontLabel" );
        this.m_fontLabel.Name = "m_fontLabel";
        this.m_fontNameLabel.AutoEllipsis = true;
        this.m_fontNameLabel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
        resources.ApplyResources( this.m_fontNameLabel, "m_fontNameLabel" );
        this.m_fontNameLabel.Name = "m_fontNameLabel";
        resources.ApplyResources( this.m_colorLabel, "m_colorLabel" );
        this.m_colorLabel.Name = "m_colorLabel";
        this.m_colorPreviewLabel.BackColor = System.Drawing.Color.White;
        this.m_colorPreviewLabel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
        resources.ApplyResources( this.m_colorPreviewLabel, "m_colorPreviewLabel" );
        this.m_colorPreviewLabel.Name = "m_colorPreviewLabel";
        resources.ApplyResources( this.m_colorButton, "m_colorButton" );
        this.m_colorButton.Name = "m_colorButton";
        this.m_colorButton.UseVisualStyleBackColor = true;
        this.m_colorButton.Click += new System.EventHandler( this.SetColorCallback );
        resources.ApplyResources( this, "$this" );
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        this.Controls.Add( this.m_colorButton );
        this.Controls.Add( this.m_colorLabel );
        this.Controls.Add( this.m_colorPreviewLabel );
        this.Controls.Add( this.m_fontNameLabel );
        this.Controls.Add( this.m_fontLabel );
        this.Controls.Add( this.m_alignToolStrip );
        this.Controls.Add( this.m_transformPictureBox );
        this.Controls.Add( this.m_fontButton );
        this.Controls.Add( this.m_textLabel );
        this.Controls.Add( this.m_textTextBox );
        this.Name = "TextPropertyForm";
        this.m_alignToolStrip.ResumeLayout( false );
        this.m_alignToolStrip.PerformLayout();
        this.ResumeLayout( false );
        this.PerformLayout();

    }

    #endregion
}
