/*
 * Provides a modal editor for the projector configurations held by
 * SpaghettiConfiguration.Instance, changing the live objects in place so each edit takes effect at
 * once. Every control handler writes one setting into _selectedProjector and then calls
 * UpdateController, which sends the current test pattern through the projector's device driver,
 * adjusted by that configuration. The constructor keeps clones of every configuration so Cancel
 * can put them back, while Apply saves the already-edited objects. A device handle is created for
 * each projector the user selects and released on reselection or close. The pattern combo box
 * decides whether output is active, and a timer resends frames to drivers that do not keep a
 * frame.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using HI.Common.Configuration;
using HI.Common.Properties;

/// <summary>
/// Most change handlers are hooked in code, not in InitializeComponent: checkboxes, combo boxes and
/// numeric boxes are hooked in PopulateControls and the pattern list in InitializePatterns, while
/// sliders use Scroll, which fires only on user moves, so setting their values in code never writes
/// back.
/// </summary>
class ProjectorSettingsForm : Form
{
    /// <summary>
    /// _cfgs is the live array from the shared configuration and edits go into its elements.
    /// _originalSettings holds clones taken at construction, one per element in the same order, for
    /// Cancel.
    /// </summary>
    ProjectorConfiguration[] _cfgs, _originalSettings;
    /// <summary>
    /// The configuration every handler writes to. It always matches the item selected in
    /// _projectorList once ProjectorSelected has run.
    /// </summary>
    ProjectorConfiguration _selectedProjector;
    /// <summary>
    /// Device opened for the selected projector's controller. It is null when that projector has no
    /// controller or DeviceFactory.Create returned null, and every use checks for that.
    /// </summary>
    DeviceHandle _selectedProjectorController;
    /// <summary>
    /// First strip of the chosen pattern file. It is null while the "Null" entry is selected, and
    /// UpdateController then clears the output.
    /// </summary>
    ColorStrip _selectedPattern;
    private System.ComponentModel.IContainer components;
    private SelectionBox _VectorTarget;
    private CheckBox _invertXCheckBox;
    private CheckBox _invertYCheckBox;
    private TrackBar _redMinimum;
    private TrackBar _greenMinimum;
    private GroupBox _filterGroupBox;
    private Label label3;
    private ComboBox _redMap;
    private Label label4;
    private Label label7;
    private Label label8;
    private ComboBox _blueMap;
    private ComboBox _greenMap;
    private Button cancelButton;
    private Button applyButton;
    private TrackBar _blueMinimum;
    private TrackBar _blueMaximum;
    private TrackBar _greenMaximum;
    private TrackBar _redMaximum;
    private Label label6;
    private Label label9;
    private ComboBox _patternComboBox;
    private GroupBox _tuningGroupBox;
    private Label label2;
    private Label label1;
    private Label _labelLightBeforeBlank;
    private NumericUpDown _blankAfterBlankNumericUpDown;
    private NumericUpDown _blankedPointSpacingNumericUpDown;
    private NumericUpDown _lightBeforeBlankNumericUpDown;
    private CheckBox _blankingOptimizationEnabledCheckbox;
    private GroupBox _projectorSettingsGroupBox;
    private Label label11;
    private NumericUpDown _minPPSNumericUpDown;
    private ComboBox _projectorList;
    private StatusStrip _statusStrip;
    private ToolStripStatusLabel _projectorStatusBarLabel;
    private ToolStripStatusLabel _projectorControllerStatusBarLabel;
    private TrackBar _pitchSlider;
    private TrackBar _yawSlider;
    private Label _yawLabel;
    private Label _pitchLabel;
    private Label label5;
    private Label label10;
    private TrackBar _vSkewSlider;
    private TrackBar _hSkewSlider;
    private GroupBox _perspectiveGroupBox;
    private ComboBox _redModulationComboBox;
    private ComboBox _greenModulationComboBox;
    private ComboBox _blueModulationComboBox;
    private Label _modulationSettingsLabel;
    private GroupBox _filtersGroupBox;
    private ToolTip _toolTip;
    private CheckBox _swapXYCheckBox;
    private Button _resetPitchYawButton;
    private System.Windows.Forms.Timer _vectorRefreshTimer;
    private TabControl _tabControl;
    private TabPage _geometryTabPage;
    private TabPage _colorTabPage;
    private GroupBox _clipPlaneGroupBox;
    private TabPage _tabPage1;
    private ListBox _blindSpotListBox;
    private SelectionBox _blindSpotVectorControl;
    private Button _addBlindSpotButton;
    private Button _removeBlindSpotButton;
    private GroupBox _BlindSpotGroupBox;
    private CheckBox _blindSpotsEnabledCheckbox;
    private GroupBox _rotationGroupBox;
    private TrackBar _rotationTrackBar;
    private Label _rotationAngleLabel;
    private NumericUpDown _maxPPSNumericUpDown;
    private CheckBox _invertBlankingBlueCheckBox;
    private CheckBox _invertBlankingGreenCheckBox;
    private CheckBox _invertBlankingRedCheckBox;

    public ProjectorSettingsForm()
        : this(null)
    {
    }

    /// <summary>
    /// A null projector, or one whose Name matches no configuration, starts the form on the first
    /// configuration.
    /// </summary>
    public ProjectorSettingsForm(ProjectorConfiguration projector)
    {
        InitializeComponent();

        _selectedProjector = projector;
        _cfgs = SpaghettiConfiguration.Instance.ProjectorConfigs;
        
        int numOfProjectors = _cfgs.Length;

        // Clones are taken before ShowBlindSpotBorders is forced on, so the saved copies keep
        // their earlier border setting.
        _originalSettings = new ProjectorConfiguration[numOfProjectors];
        for (int i = 0; i < numOfProjectors; ++i)
        {
            _originalSettings[i] = _cfgs[i].Clone();

            // Enable blind spot visibility until we exit spaghetti
            _cfgs[i].ShowBlindSpotBorders = true;
        }

        // Matching is by Name, so the last configuration with that name wins if names repeat, and
        // the index stays 0 if none match.
        int projectorIndex = 0;
        for (int i = 0; i < numOfProjectors; i++)
        {
            _projectorList.Items.Add(_cfgs[i]);
            if (projector != null && projector.Name == _cfgs[i].Name)
                projectorIndex = i;     // This projector was selected prior to entering spaghetti.
        }

        if (_selectedProjector == null && _cfgs.Length > 0)
        {
            _selectedProjector = _cfgs[0];
        }

        // The index is set before ProjectorSelected is subscribed on the next line, so this
        // assignment does not run the handler twice; the explicit call below loads the controls
        // once.
        _projectorList.SelectedIndex = projectorIndex;
        _projectorList.SelectedIndexChanged += ProjectorSelected;

        // Patterns must be listed before ProjectorSelected runs, because InitProjectorController
        // reads _patternComboBox.SelectedIndex to decide whether the new device starts active.
        InitializePatterns();
        ProjectorSelected(_projectorList, EventArgs.Empty);
    }

    /// <summary>
    /// Copies every setting of _selectedProjector into the controls. For each control with a change
    /// handler, the handler is detached, the value is set and the handler is reattached, so loading
    /// a projector neither writes values back nor sends frames for each control.
    /// </summary>
    private void PopulateControls()
    {

        // Update PPS settings prior to data population
        _maxPPSNumericUpDown.ValueChanged -= MaxPPSValueChanged;
        // NumericUpDown throws ArgumentOutOfRangeException outside its range, so stored PPS values
        // must lie between 1000 and 60000.
        _maxPPSNumericUpDown.Value = (decimal)_selectedProjector.MaxPPS;
        _maxPPSNumericUpDown.ValueChanged += MaxPPSValueChanged;

        _minPPSNumericUpDown.ValueChanged -= MinPPSValueChanged;
        _minPPSNumericUpDown.Value = (decimal)_selectedProjector.MinPPS;
        _minPPSNumericUpDown.ValueChanged += MinPPSValueChanged;

        // Initialize and populate cone settings

        _VectorTarget.SetView(_selectedProjector.Center, _selectedProjector.XScale, _selectedProjector.YScale);
        // Removing before adding keeps exactly one subscription, although this method runs on
        // every projector selection.
        _VectorTarget.Changed -= VectorTargetModified;
        _VectorTarget.Changed += VectorTargetModified;

        // Stored values are scaled by 100 to fit the -25..25 slider range, so Pitch 0.12 becomes
        // 12. Values outside ±0.25 would make TrackBar.Value throw.
        _pitchSlider.Value = System.Convert.ToInt32(_selectedProjector.Pitch * 100);
        _yawSlider.Value = System.Convert.ToInt32(_selectedProjector.Yaw * 100);
        _hSkewSlider.Value = System.Convert.ToInt32(_selectedProjector.HSkew * 100);
        _vSkewSlider.Value = System.Convert.ToInt32(_selectedProjector.VSkew * 100);

        // Initialize and populate orientation and color settings
        _invertXCheckBox.CheckedChanged -= InvertXCheckBoxChecked;
        _invertXCheckBox.Checked = _selectedProjector.InvertX;
        _invertXCheckBox.CheckedChanged += InvertXCheckBoxChecked;

        _invertYCheckBox.CheckedChanged -= InvertYCheckBoxChecked;
        _invertYCheckBox.Checked = _selectedProjector.InvertY;
        _invertYCheckBox.CheckedChanged += InvertYCheckBoxChecked;  

        _swapXYCheckBox.CheckedChanged -= SwapXYCheckboxChanged;
        _swapXYCheckBox.Checked = _selectedProjector.SwapXY;
        _swapXYCheckBox.CheckedChanged += SwapXYCheckboxChanged;

        _invertBlankingRedCheckBox.CheckedChanged -= InvertRedBlankCheckboxChanged;
        _invertBlankingRedCheckBox.Checked = _selectedProjector.InvertRedBlanking;
        _invertBlankingRedCheckBox.CheckedChanged += InvertRedBlankCheckboxChanged;

        _invertBlankingGreenCheckBox.CheckedChanged -= InvertGreenBlankCheckboxChanged;
        _invertBlankingGreenCheckBox.Checked = _selectedProjector.InvertGreenBlanking;
        _invertBlankingGreenCheckBox.CheckedChanged += InvertGreenBlankCheckboxChanged;

        _invertBlankingBlueCheckBox.CheckedChanged -= InvertBlueBlankCheckboxChanged;
        _invertBlankingBlueCheckBox.Checked = _selectedProjector.InvertBlueBlanking;
        _invertBlankingBlueCheckBox.CheckedChanged += InvertBlueBlankCheckboxChanged;

        _redMap.SelectedIndexChanged -= RedMapSelectionChanged;
        // The enum value is used directly as the list index, so the order of the MapColor values
        // must match the four items in each map combo box.
        _redMap.SelectedIndex = (int)_selectedProjector.RedMapColor;
        _redMap.SelectedIndexChanged += RedMapSelectionChanged;

        _greenMap.SelectedIndexChanged -= GreenMapSelectionChanged;
        _greenMap.SelectedIndex = (int)_selectedProjector.GreenMapColor;
        _greenMap.SelectedIndexChanged += GreenMapSelectionChanged;

        _blueMap.SelectedIndexChanged -= BlueMapSelectionChanged;
        _blueMap.SelectedIndex = (int)_selectedProjector.BlueMapColor;
        _blueMap.SelectedIndexChanged += BlueMapSelectionChanged;

        _redModulationComboBox.SelectedIndexChanged -= RedModulationSelectionChanged;
        _redModulationComboBox.SelectedIndex = (int)_selectedProjector.RedModulation;
        _redModulationComboBox.SelectedIndexChanged += RedModulationSelectionChanged;

        _greenModulationComboBox.SelectedIndexChanged -= GreenModulationSelectionChanged;
        _greenModulationComboBox.SelectedIndex = (int)_selectedProjector.GreenModulation;
        _greenModulationComboBox.SelectedIndexChanged += GreenModulationSelectionChanged;

        _blueModulationComboBox.SelectedIndexChanged -= BlueModulationSelectionChanged;
        _blueModulationComboBox.SelectedIndex = (int)_selectedProjector.BlueModulation;
        _blueModulationComboBox.SelectedIndexChanged += BlueModulationSelectionChanged;

        _redMinimum.Value = (int)_selectedProjector.RedMinimum;
        // Minimum and maximum sliders are enabled only for analog modulation. The modulation
        // handlers test for index 0 instead, and the two agree only while Modulation.Analog is 0.
        _redMinimum.Enabled = (_selectedProjector.RedModulation == Modulation.Analog);
        _redMaximum.Value = (int)_selectedProjector.RedMaximum;
        _redMaximum.Enabled = (_selectedProjector.RedModulation == Modulation.Analog);

        _greenMinimum.Value = (int)_selectedProjector.GreenMinimum;
        _greenMinimum.Enabled = (_selectedProjector.GreenModulation == Modulation.Analog);
        _greenMaximum.Value = (int)_selectedProjector.GreenMaximum;
        _greenMaximum.Enabled = (_selectedProjector.GreenModulation == Modulation.Analog);

        _blueMinimum.Value = (int)_selectedProjector.BlueMinimum;
        _blueMinimum.Enabled = (_selectedProjector.BlueModulation == Modulation.Analog);
        _blueMaximum.Value = (int)_selectedProjector.BlueMaximum;
        _blueMaximum.Enabled = (_selectedProjector.BlueModulation == Modulation.Analog);
        
        // Initialize and populate tuning settings

        _lightBeforeBlankNumericUpDown.ValueChanged -= LightBeforeBlankValueChanged;
        _lightBeforeBlankNumericUpDown.Value = _selectedProjector.LightBeforeBlank;
        _lightBeforeBlankNumericUpDown.ValueChanged += LightBeforeBlankValueChanged;

        _blankAfterBlankNumericUpDown.ValueChanged -= BlankAfterBlankValueChanged;
        _blankAfterBlankNumericUpDown.Value = _selectedProjector.BlankAfterBlank;
        _blankAfterBlankNumericUpDown.ValueChanged += BlankAfterBlankValueChanged;

        _blankedPointSpacingNumericUpDown.ValueChanged -= BlankedPointSpacingValueChanged;
        _blankedPointSpacingNumericUpDown.Value = _selectedProjector.BlankedPointSpacing;
        _blankedPointSpacingNumericUpDown.ValueChanged += BlankedPointSpacingValueChanged;

        _blankingOptimizationEnabledCheckbox.CheckedChanged -= BlankingOptimizationEnabledValueChanged;
        _blankingOptimizationEnabledCheckbox.Checked = _selectedProjector.BlankingOptimizationEnabled;
        _blankingOptimizationEnabledCheckbox.CheckedChanged += BlankingOptimizationEnabledValueChanged;

        // Initialize blind spots list control settings
        _blindSpotListBox.Items.Clear();
        // Labels are numbered from 1, so a projector with three blind spots lists "Blind Spot 1"
        // to "Blind Spot 3".
        for ( int i = 0; i < _selectedProjector.BlindSpots.Length; i++ )
        {
            _blindSpotListBox.Items.Add( String.Format("Blind Spot {0}", ( i + 1 )) );
        }

        if ( _selectedProjector.BlindSpots.Length > 0 )
        {
            // Selecting the first entry raises BlindSpotListSelectionChanged, which loads that
            // spot's rectangle into the blind spot editor.
            _blindSpotListBox.SelectedIndex = 0;
        }

        // Update enabled state only after setting blind spot configuration
        _blindSpotsEnabledCheckbox.CheckedChanged -= BlindSpotsEnabledValueChanged;
        _blindSpotsEnabledCheckbox.Checked = _selectedProjector.BlindSpotsEnabled;
        _blindSpotsEnabledCheckbox.CheckedChanged += BlindSpotsEnabledValueChanged;

        // RotationAngle must lie in the track bar's -150..150 range, otherwise setting Value
        // throws.
        _rotationTrackBar.Value = _selectedProjector.RotationAngle;
    }

    #region Events

    /// <summary>
    /// Runs whenever the user picks another projector, and once from the constructor. The order
    /// matters: the old device is released before the next one is created, and the controls are
    /// filled before the new device gets its first frame.
    /// </summary>
    private void ProjectorSelected(object sender, EventArgs e)
    {
        // Release old controller
        if ( _selectedProjectorController != null )
        {
            DeviceFactory.Release(_selectedProjectorController);
            _selectedProjectorController = null;
        }

        // A null selected item would make the next line throw, so the list must hold at least one
        // configuration.
        _selectedProjector = _projectorList.SelectedItem as ProjectorConfiguration;

        // Enable blind spot visibility until we exit spaghetti - must be per-projector as we sort through
        // different configurations.
        _selectedProjector.ShowBlindSpotBorders = true;

        // Populate control values for selected projector
        PopulateControls();

        // Initialize the projector controller and try to sort out any projector errors
        InitProjectorController();

        UpdateController();
    }

    /// <summary>
    /// Sets both status labels for three cases: no controller configured, a controller whose device
    /// could not be created, or a working device. Only in the last case is
    /// _selectedProjectorController non-null.
    /// </summary>
    void InitProjectorController()
    {
        // Connect to newly selected projector controller

        if ( _selectedProjector.ProjectorController == null )
        {
            _selectedProjectorController = null;
            _projectorControllerStatusBarLabel.Text = Resources.ResourceText14;
            _projectorControllerStatusBarLabel.ForeColor = Color.Red;
            _projectorStatusBarLabel.Text = string.Empty;
            _projectorStatusBarLabel.ForeColor = Color.Red;
        }
        else
        {
            _selectedProjectorController = DeviceFactory.Create(_selectedProjector.ProjectorController.Name, _selectedProjector.ProjectorController.InstanceNumber);
            _projectorControllerStatusBarLabel.Text = Resources.ResourceText05 + " (" + _selectedProjector.ProjectorController.Name + ")";
            _projectorControllerStatusBarLabel.ForeColor = Color.Black ;

            if ( _selectedProjectorController == null )
            {
                _projectorStatusBarLabel.Text = Resources.ResourceText16;
                _projectorStatusBarLabel.ForeColor = Color.Red;
            }
            else
            {
                _projectorStatusBarLabel.Text = Resources.ResourceText18;
                _projectorStatusBarLabel.ForeColor = Color.Green;

                // The new device is active only if a real pattern is already chosen; index 0 is
                // the "Null" entry.
                _selectedProjectorController.IsActive = !(_patternComboBox.SelectedIndex == 0);
            }
        }
    }

    /// <summary>
    /// Sends one frame, or clears the output when no pattern is chosen. It does nothing unless the
    /// device is a ProjectorDriver that is active, so calls made while no pattern was ever chosen,
    /// or after deactivation, have no effect.
    /// </summary>
    void UpdateController()
    {
        ProjectorDriver cone = _selectedProjectorController as ProjectorDriver;

        if ( cone != null && _selectedProjectorController.IsActive == true )
        {
            if ( _selectedPattern == null )
            {
                cone.ClearData();
                return;
            }

            // The pattern's points pass through the configuration's own adjustment each time, so
            // every setting changed in this form shows in the next frame.
            ColorStrip temp = new ColorStrip(_selectedProjector.AdjustCoordinates(_selectedPattern.Points));

            // SetData is called at most 10 times, with a 1 ms pause after each refusal. If it
            // never returns Sent, the frame is dropped without notice and the timer, when running,
            // tries again on its next tick.
            int retryCount = 0;

            // Resend until the data has been accepted
            while (retryCount < 10 &&
                   cone.SetData(temp, 
                                _selectedProjector.MaxPPS, 
                                _selectedProjector) != GraphicControllerReturn.Sent) 
            {
                retryCount++;

                Thread.Sleep( 1 );
            }
        }
    }

    /// <summary>
    /// Raised by the selection box's Changed event. VectorTargetPointChanged below does the same
    /// work on MouseUp, so the projection area is stored both while editing and when the mouse is
    /// released.
    /// </summary>
    void VectorTargetModified(object sender, EventArgs e)
    {
        _selectedProjector.Center = _VectorTarget.Center;
        _selectedProjector.XScale = _VectorTarget.RelativeWidth;
        _selectedProjector.YScale = _VectorTarget.RelativeHeight;

        UpdateController();
    }

    private void VectorTargetPointChanged(object sender, MouseEventArgs e)
    {
        _selectedProjector.Center = _VectorTarget.Center;
        _selectedProjector.XScale = _VectorTarget.RelativeWidth;
        _selectedProjector.YScale = _VectorTarget.RelativeHeight;

        UpdateController();
    }
    
    private void InvertXCheckBoxChecked(object sender, EventArgs e)
    {
        _selectedProjector.InvertX = _invertXCheckBox.Checked;
        UpdateController();
    }

    private void InvertYCheckBoxChecked(object sender, EventArgs e)
    {
        _selectedProjector.InvertY = _invertYCheckBox.Checked;
        UpdateController();
    }

    private void SwapXYCheckboxChanged(object sender, EventArgs e)
    {
        _selectedProjector.SwapXY = _swapXYCheckBox.Checked;
        UpdateController();
    }

    private void InvertRedBlankCheckboxChanged(object sender, EventArgs e)
    {
        _selectedProjector.InvertRedBlanking = _invertBlankingRedCheckBox.Checked;
        UpdateController();
    }

    private void InvertGreenBlankCheckboxChanged(object sender, EventArgs e)
    {
        _selectedProjector.InvertGreenBlanking = _invertBlankingGreenCheckBox.Checked;
        UpdateController();
    }

    private void InvertBlueBlankCheckboxChanged(object sender, EventArgs e)
    {
        _selectedProjector.InvertBlueBlanking = _invertBlankingBlueCheckBox.Checked;
        UpdateController();
    }

    private void RedMapSelectionChanged(object sender, EventArgs e)
    {
        _selectedProjector.RedMapColor = (MapColor)_redMap.SelectedIndex; 
        UpdateController();
    }

    private void GreenMapSelectionChanged(object sender, EventArgs e)
    {
        _selectedProjector.GreenMapColor = (MapColor)_greenMap.SelectedIndex;       
        UpdateController();
    }

    private void BlueMapSelectionChanged(object sender, EventArgs e)
    {
        _selectedProjector.BlueMapColor = (MapColor)_blueMap.SelectedIndex;      
        UpdateController();
    }


    /// <summary>
    /// Index 0 blanks and deactivates the device. Any other index loads the named file from the
    /// Patterns folder under the start-up path and activates the device. With no device open,
    /// nothing happens and _selectedPattern keeps its old value.
    /// </summary>
    private void _patternComboBox_SelectedIndexChanged(object sender, EventArgs e)
    {
        // No projector controller connected, nothing to display
        if (null == _selectedProjectorController)
            return;

        Thread.Sleep(100);

        if (0 == _patternComboBox.SelectedIndex)
        {
            _vectorRefreshTimer.Enabled = false;
            // The clear must be sent before IsActive is set false, because UpdateController sends
            // nothing to an inactive device.
            _selectedPattern = null;

            // Set the default blank pattern
            UpdateController();

            _selectedProjectorController.IsActive = false;
            return;
        }
        else
        {
            ImageReader loader = new ImageReader();

            string patternPath = Path.Combine(Application.StartupPath, @"Patterns");

            loader.Open(Path.Combine(patternPath, _patternComboBox.SelectedItem.ToString()), false);
            // Only the first strip of the file is read and kept; the pattern must contain at least
            // one strip or the indexer throws.
            _selectedPattern = loader.ReadStrips(1)[0];
            loader.Close();

            _selectedProjectorController.IsActive = true;
        }

        ProjectorDriver driver = _selectedProjectorController as ProjectorDriver;
        // Drivers that keep the last frame need a single send. Other drivers get a frame from the
        // timer every 50 ms through Timer1Tick.
        if (driver != null && driver.RetainsFrame)
        {
            UpdateController();
        }
        else
        {
            _vectorRefreshTimer.Enabled = true;
        }
    }


    /// <summary>
    /// Rebuilds the pattern list from the XML files in the Patterns folder, with "Null" always at
    /// index 0, so index n ≥ 1 is the n-th file found. The handler is detached while the list is
    /// rebuilt and reset, so this never loads a pattern or changes the device.
    /// </summary>
    private void InitializePatterns()
    {
        _patternComboBox.SelectedIndexChanged -= _patternComboBox_SelectedIndexChanged;

        string patternPath = Path.Combine(Application.StartupPath, @"Patterns");

        bool patternPathExists = Directory.Exists(patternPath);

        string[] patterns = (patternPathExists) ? Directory.GetFiles(patternPath, "*.xml") : new string[0];

        _patternComboBox.Items.Clear();
        _patternComboBox.Items.Add("Null");

        for (int i = 0; i < patterns.Length; i++)
        {
            _patternComboBox.Items.Add(Path.GetFileName(patterns[i]));
        }

        _patternComboBox.SelectedIndex = 0;

        _patternComboBox.SelectedIndexChanged += _patternComboBox_SelectedIndexChanged;
    }

    /// <summary>
    /// The edits are already in the shared configuration objects, so saving the shared instance is
    /// all Apply needs to do.
    /// </summary>
    private void ApplyButtonClicked(object sender, EventArgs e)
    {
        SpaghettiConfiguration.Instance.Save();
        Close();
    }

    /// <summary>
    /// Keeps Min ≤ Max by raising the maximum box. For example, min 25000 with max 20000 sets the
    /// max box to 25000. That raises MaxPPSValueChanged, which stores MaxPPS 25000 and does not
    /// lower the minimum again, since 25000 is not below 25000.
    /// </summary>
    private void MinPPSValueChanged(object sender, EventArgs e)
    {
        int value = ( int ) _minPPSNumericUpDown.Value;

        // MinPPS is stored before the maximum box is changed, so the nested MaxPPSValueChanged
        // compares against the new minimum and does not push back.
        _selectedProjector.MinPPS = (int)_minPPSNumericUpDown.Value;

        // If new min PPS is larger than Max PPS, scale up Max PPS to match
        if (value > _selectedProjector.MaxPPS)
        {
            _maxPPSNumericUpDown.Value = value;
        }

        UpdateController();
    }

    /// <summary>
    /// Mirror of MinPPSValueChanged: when the maximum drops below the minimum, the minimum box
    /// follows. Setting it runs MinPPSValueChanged, which sees value equal to MaxPPS and stops.
    /// </summary>
    private void MaxPPSValueChanged(object sender, EventArgs e)
    {
        int value = ( int ) _maxPPSNumericUpDown.Value;

        _selectedProjector.MaxPPS = value;

        // If new max PPS is below Min PPS, scale back Min PPS to match
        if (value < _selectedProjector.MinPPS)
        {
            _minPPSNumericUpDown.Value = value;
        }

        UpdateController();
    }


    /// <summary>
    /// The slider range 0..255 fits a byte, so the cast cannot overflow. The other five channel
    /// limit handlers follow the same pattern.
    /// </summary>
    private void RedMinimumChanged(object sender, EventArgs e)
    {
        _selectedProjector.RedMinimum = (byte)_redMinimum.Value;
        UpdateController();
    }
    private void GreenMinimumChanged(object sender, EventArgs e)
    {
        _selectedProjector.GreenMinimum = (byte)_greenMinimum.Value;
        UpdateController();
    }

    private void BlueMinimumChanged(object sender, EventArgs e)
    {
        _selectedProjector.BlueMinimum = (byte)_blueMinimum.Value;
        UpdateController();
    }

    private void RedMaximumChanged(object sender, EventArgs e)
    {
        _selectedProjector.RedMaximum = (byte)_redMaximum.Value;
        UpdateController();
    }

    private void GreenMaximumChanged(object sender, EventArgs e)
    {
        _selectedProjector.GreenMaximum = (byte)_greenMaximum.Value;
        UpdateController();
    }

    private void BlueMaximumChanged(object sender, EventArgs e)
    {
        _selectedProjector.BlueMaximum = (byte)_blueMaximum.Value;
        UpdateController();
    }

    /// <summary>
    /// Turns blind spot borders off on whatever array the shared configuration holds at close time,
    /// which after Cancel is the restored clones. It then stops the timer and deactivates and
    /// releases the device, in that order.
    /// </summary>
    private void Spaghetti_FormClosed(object sender, FormClosedEventArgs e)
    {
        // Blind spot borders are hidden once editor is closed.  Change borders "show" setting
        // to false to stop the routine that is trying to redraw the projector settings
        ProjectorConfiguration[] projectorConfigs = SpaghettiConfiguration.Instance.ProjectorConfigs;

        foreach (ProjectorConfiguration projectorConfig in projectorConfigs)
            projectorConfig.ShowBlindSpotBorders = false;

        if (null != _selectedProjectorController)
        {
            _vectorRefreshTimer.Enabled = false;
            _selectedProjectorController.IsActive = false;
            DeviceFactory.Release(_selectedProjectorController);
            _selectedProjectorController = null;
        }
    }

    /// <summary>
    /// Index 0 enables this channel's minimum and maximum sliders, and the index is cast straight
    /// to Modulation, so combo item order must follow the enum.
    /// </summary>
    private void RedModulationSelectionChanged(object sender, EventArgs e)
    {
        _redMinimum.Enabled = _redMaximum.Enabled = ( _redModulationComboBox.SelectedIndex == 0 );

        _selectedProjector.RedModulation = (Modulation)_redModulationComboBox.SelectedIndex;

        UpdateController();
    }

    private void GreenModulationSelectionChanged(object sender, EventArgs e)
    {
        _greenMinimum.Enabled = _greenMaximum.Enabled = ( _greenModulationComboBox.SelectedIndex == 0 );

        _selectedProjector.GreenModulation = (Modulation)_greenModulationComboBox.SelectedIndex;

        UpdateController();
    }

    private void BlueModulationSelectionChanged(object sender, EventArgs e)
    {
        _blueMinimum.Enabled = _blueMaximum.Enabled = ( _blueModulationComboBox.SelectedIndex == 0 );

        _selectedProjector.BlueModulation = (Modulation)_blueModulationComboBox.SelectedIndex;

        UpdateController();
    }

    /// <summary>
    /// This handler is shared by all four perspective sliders. A right click zeroes the slider that
    /// was clicked, then re-reads all four, because the handler does not know which one sent the
    /// event. For example, yaw at 10 becomes 0 and Yaw becomes 0.0.
    /// </summary>
    private void PerspectiveSliderMouseDown(object sender, MouseEventArgs e)
    {
        switch ( e.Button )
        {
            case MouseButtons.Right:
                ((TrackBar)sender).Value = 0;

                _selectedProjector.Pitch = (float)(_pitchSlider.Value / 100.0);
                _selectedProjector.Yaw = (float)(_yawSlider.Value / 100.0);
                _selectedProjector.HSkew = (float)(_hSkewSlider.Value / 100.0);

                _selectedProjector.VSkew = (float)(_vSkewSlider.Value / 100.0);

                UpdateController();
                break;
        }
    }

    /// <summary>
    /// Wired to _resetPitchYawButton. Selecting index 0 first blanks the output and stops the
    /// timer. After the modal dialog closes, the pattern list is rebuilt so new files appear, and
    /// the rebuild leaves "Null" selected without loading anything.
    /// </summary>
    private void LoadRefImageButtonClicked(object sender, EventArgs e)
    {
        _patternComboBox.SelectedIndex = 0;

        using (SoundFileLibraryForm patternGenerator = new SoundFileLibraryForm())
        {
            patternGenerator.ShowDialog();
        }

        InitializePatterns();
    }

    /// <summary>
    /// Puts the clones from the constructor back into the shared configuration, discarding the
    /// edited objects. The restored clones are not saved here.
    /// </summary>
    private void CancelButtonClick(object sender, EventArgs e)
    {
        for (int i = 0; i < _originalSettings.Length; i++)
        {
            SpaghettiConfiguration.Instance.ProjectorConfigs = _originalSettings;
        }

        Close();
    }

    /// <summary>
    /// Runs every 50 ms while a pattern is shown on a driver that does not keep its frame,
    /// resending the current frame.
    /// </summary>
    private void Timer1Tick(object sender, EventArgs e)
    {
        UpdateController();
    }

    /// <summary>
    /// Numeric box limits are 0..50 for both light-before-blank and blank-after-blank, and
    /// 100..33000 for blanked point spacing.
    /// </summary>
    private void LightBeforeBlankValueChanged(object sender, EventArgs e)
    {
        _selectedProjector.LightBeforeBlank = (int )_lightBeforeBlankNumericUpDown.Value;
        UpdateController();
    }

    private void BlankAfterBlankValueChanged(object sender, EventArgs e)
    {
        _selectedProjector.BlankAfterBlank = (int)_blankAfterBlankNumericUpDown.Value;
        UpdateController();
    }

    private void BlankedPointSpacingValueChanged(object sender, EventArgs e)
    {
        _selectedProjector.BlankedPointSpacing = (int)_blankedPointSpacingNumericUpDown.Value;
        UpdateController();
    }

    private void BlankingOptimizationEnabledValueChanged(object sender, EventArgs e)
    {
        _selectedProjector.BlankingOptimizationEnabled = _blankingOptimizationEnabledCheckbox.Checked;
        UpdateController();
    }

    /// <summary>
    /// Slider units are hundredths, so the -25..25 range maps to -0.25..0.25. The pitch and skew
    /// handlers below use the same scale.
    /// </summary>
    private void YawValueChanged(object sender, EventArgs e)
    {
        _selectedProjector.Yaw = (float)(_yawSlider.Value / 100.0);
        UpdateController();
    }

    private void PitchValueChanged(object sender, EventArgs e)
    {
        _selectedProjector.Pitch = (float)(_pitchSlider.Value/100.0);
        UpdateController();
    }

    private void HskewValueChanged(object sender, EventArgs e)
    {
        _selectedProjector.HSkew = (float)(_hSkewSlider.Value / 100.0);
        UpdateController();
    }

    private void VskewValueChanged(object sender, EventArgs e)
    {
        _selectedProjector.VSkew = (float)(_vSkewSlider.Value / 100.0);
        UpdateController();
    }


    #endregion

    /// <summary>
    /// BlindSpots is an array, so it is copied to a list, extended and reassigned. A new spot
    /// starts at point (0,0) with 0.25 scale on each axis. Selecting the new entry loads it into
    /// the blind spot editor.
    /// </summary>
    private void AddBlindSpotClick(object sender, EventArgs e)
    {
        List<BlindSpot> blindSpotList = new List<BlindSpot>(_selectedProjector.BlindSpots);
        blindSpotList.Add(new BlindSpot(new Point(0, 0), 0.25, 0.25));

        _selectedProjector.BlindSpots = blindSpotList.ToArray();
        _blindSpotListBox.Items.Add( string.Format( "{0} {1}", Resources.ResourceText04, ( _blindSpotListBox.Items.Count + 1 )));
        _blindSpotListBox.SelectedIndex = _blindSpotListBox.Items.Count - 1;
        UpdateController();
    }

    private void RemoveBlindSpotClick(object sender, EventArgs e)
    {
        int selection = _blindSpotListBox.SelectedIndex;
        if (-1 == selection)
            return;

        List<BlindSpot> blindSpotList = new List<BlindSpot>(_selectedProjector.BlindSpots);
        // The same index is removed from the configuration and from the list box, so list position
        // n always matches BlindSpots[n].
        blindSpotList.RemoveAt(selection);
        _blindSpotListBox.Items.RemoveAt(selection);
        _selectedProjector.BlindSpots = blindSpotList.ToArray();
        // The last remaining entry is selected, or -1 once the list is empty, which disables the
        // remove button and the editor through BlindSpotListSelectionChanged.
        _blindSpotListBox.SelectedIndex = _blindSpotListBox.Items.Count - 1;

        UpdateController();
    }

    private void BlindSpotsEnabledValueChanged(object sender, EventArgs e)
    {
        _selectedProjector.BlindSpotsEnabled = _blindSpotsEnabledCheckbox.Checked;
        UpdateController();
    }

    /// <summary>
    /// The remove button and the blind spot editor are enabled only while an entry is selected. The
    /// selected spot's center and scales are then shown for editing.
    /// </summary>
    private void BlindSpotListSelectionChanged( object sender, EventArgs e )
    {
        bool enableControls = (null != _blindSpotListBox.SelectedItem);
        _removeBlindSpotButton.Enabled = enableControls;
        _blindSpotVectorControl.Active = enableControls;

        if ( enableControls )
        {
            int selection = _blindSpotListBox.SelectedIndex;
            BlindSpot blindSpot = _selectedProjector.BlindSpots[selection];

            _blindSpotVectorControl.SetView(blindSpot.Center, blindSpot.XScale, blindSpot.YScale);
        }
    }

    /// <summary>
    /// Copies the editor's center and relative size into the selected spot, and ignores changes
    /// while nothing is selected.
    /// </summary>
    private void BlindSpotVectorTargetPointChanged(object sender, EventArgs e )
    {
        int selection = _blindSpotListBox.SelectedIndex;

        if ( -1 != selection )
        {
            BlindSpot bsCfg = _selectedProjector.BlindSpots[selection];
            bsCfg.Center = _blindSpotVectorControl.Center;
            bsCfg.XScale = _blindSpotVectorControl.RelativeWidth;
            bsCfg.YScale = _blindSpotVectorControl.RelativeHeight;

            UpdateController();
        }
    }

    /// <summary>
    /// The track bar value, from -150 to 150, is stored unscaled as the rotation angle.
    /// </summary>
    private void RotationValueChanged(object sender, EventArgs e)
    {
        _selectedProjector.RotationAngle = _rotationTrackBar.Value;
        UpdateController();
    }

    /// <summary>
    /// Only a right click resets the rotation to 0. Left clicks fall through to normal dragging,
    /// which raises Scroll.
    /// </summary>
    private void RotationResetClick(object sender, MouseEventArgs e)
    {
        if (e.Button == MouseButtons.Right)
        {
            _rotationTrackBar.Value = 0;
            _selectedProjector.RotationAngle = 0;

            UpdateController();
        }
    }

    /// <summary>
    /// Disposes the designer container, which owns the tooltip and the refresh timer.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
        if (disposing && components != null)
        {
            components.Dispose();
        }
        base.Dispose(disposing);
    }

    /// <summary>
    /// Builds and lays out the controls and sets their fixed ranges, such as 0..255 for channel
    /// limits, ±25 for perspective sliders, ±150 for rotation and 1000..60000 in steps of 500 for
    /// PPS. It also sets the 50 ms timer interval and hooks only the Scroll, MouseDown, Click, list
    /// selection, blind spot editor Changed, selection box MouseUp and FormClosed handlers.
    /// </summary>
    private void InitializeComponent()
    {
        this.components = new System.ComponentModel.Container();
        System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ProjectorSettingsForm));
        this._invertXCheckBox = new CheckBox();
        this._invertYCheckBox = new CheckBox();
        this._greenMinimum = new TrackBar();
        this._redMinimum = new TrackBar();
        this._filterGroupBox = new GroupBox();
        this._invertBlankingBlueCheckBox = new CheckBox();
        this._invertBlankingGreenCheckBox = new CheckBox();
        this._invertBlankingRedCheckBox = new CheckBox();
        this._blueModulationComboBox = new ComboBox();
        this._greenModulationComboBox = new ComboBox();
        this._redModulationComboBox = new ComboBox();
        this._modulationSettingsLabel = new Label();
        this.label6 = new Label();
        this.label9 = new Label();
        this._blueMaximum = new TrackBar();
        this._greenMaximum = new TrackBar();
        this._redMaximum = new TrackBar();
        this._blueMinimum = new TrackBar();
        this._blueMap = new ComboBox();
        this._greenMap = new ComboBox();
        this.label3 = new Label();
        this._redMap = new ComboBox();
        this.label4 = new Label();
        this.label7 = new Label();
        this.label8 = new Label();
        this.applyButton = new Button();
        this.cancelButton = new Button();
        this._patternComboBox = new ComboBox();
        this._tuningGroupBox = new GroupBox();
        this._blankingOptimizationEnabledCheckbox = new CheckBox();
        this._blankedPointSpacingNumericUpDown = new NumericUpDown();
        this._lightBeforeBlankNumericUpDown = new NumericUpDown();
        this.label2 = new Label();
        this.label1 = new Label();
        this._labelLightBeforeBlank = new Label();
        this._blankAfterBlankNumericUpDown = new NumericUpDown();
        this._projectorSettingsGroupBox = new GroupBox();
        this._projectorList = new ComboBox();
        this._rotationAngleLabel = new Label();
        this.label11 = new Label();
        this._maxPPSNumericUpDown = new NumericUpDown();
        this._minPPSNumericUpDown = new NumericUpDown();
        this._statusStrip = new StatusStrip();
        this._projectorControllerStatusBarLabel = new ToolStripStatusLabel();
        this._projectorStatusBarLabel = new ToolStripStatusLabel();
        this._pitchSlider = new TrackBar();
        this._yawSlider = new TrackBar();
        this._yawLabel = new Label();
        this._pitchLabel = new Label();
        this.label5 = new Label();
        this.label10 = new Label();
        this._vSkewSlider = new TrackBar();
        this._hSkewSlider = new TrackBar();
        this._perspectiveGroupBox = new GroupBox();
        this._swapXYCheckBox = new CheckBox();
        this._filtersGroupBox = new GroupBox();
        this._VectorTarget = new SelectionBox();
        this._toolTip = new ToolTip(this.components);
        this._resetPitchYawButton = new Button();
        this._tabControl = new TabControl();
        this._geometryTabPage = new TabPage();
        this._rotationGroupBox = new GroupBox();
        this._rotationTrackBar = new TrackBar();
        this._colorTabPage = new TabPage();
        this._tabPage1 = new TabPage();
        this._blindSpotsEnabledCheckbox = new CheckBox();
        this._BlindSpotGroupBox = new GroupBox();
        this._addBlindSpotButton = new Button();
        this._blindSpotListBox = new ListBox();
        this._removeBlindSpotButton = new Button();
        this._blindSpotVectorControl = new SelectionBox();
        this._clipPlaneGroupBox = new GroupBox();
        this._vectorRefreshTimer = new System.Windows.Forms.Timer(this.components);
        ((ISupportInitialize)(this._greenMinimum)).BeginInit();
        ((ISupportInitialize)(this._redMinimum)).BeginInit();
        this._filterGroupBox.SuspendLayout();
        ((ISupportInitialize)(this._blueMaximum)).BeginInit();
        ((ISupportInitialize)(this._greenMaximum)).BeginInit();
        ((ISupportInitialize)(this._redMaximum)).BeginInit();
        ((ISupportInitialize)(this._blueMinimum)).BeginInit();
        this._tuningGroupBox.SuspendLayout();
        ((ISupportInitialize)(this._blankedPointSpacingNumericUpDown)).BeginInit();
        ((ISupportInitialize)(this._lightBeforeBlankNumericUpDown)).BeginInit();
        ((ISupportInitialize)(this._blankAfterBlankNumericUpDown)).BeginInit();
        this._projectorSettingsGroupBox.SuspendLayout();
        ((ISupportInitialize)(this._maxPPSNumericUpDown)).BeginInit();
        ((ISupportInitialize)(this._minPPSNumericUpDown)).BeginInit();
        this._statusStrip.SuspendLayout();
        ((ISupportInitialize)(this._pitchSlider)).BeginInit();
        ((ISupportInitialize)(this._yawSlider)).BeginInit();
        ((ISupportInitialize)(this._vSkewSlider)).BeginInit();
        ((ISupportInitialize)(this._hSkewSlider)).BeginInit();
        this._perspectiveGroupBox.SuspendLayout();
        this._filtersGroupBox.SuspendLayout();
        this._tabControl.SuspendLayout();
        this._geometryTabPage.SuspendLayout();
        this._rotationGroupBox.SuspendLayout();
        ((ISupportInitialize)(this._rotationTrackBar)).BeginInit();
        this._colorTabPage.SuspendLayout();
        this._tabPage1.SuspendLayout();
        this._BlindSpotGroupBox.SuspendLayout();
        this._clipPlaneGroupBox.SuspendLayout();
        this.SuspendLayout();

        resources.ApplyResources(this._invertXCheckBox, "_invertXCheckBox");
        this._invertXCheckBox.Name = "_invertXCheckBox";
        this._toolTip.SetToolTip(this._invertXCheckBox, resources.GetString("_invertXCheckBox.ToolTip"));
        this._invertXCheckBox.UseVisualStyleBackColor = true;

        resources.ApplyResources(this._invertYCheckBox, "_invertYCheckBox");
        this._invertYCheckBox.Name = "_invertYCheckBox";
        this._toolTip.SetToolTip(this._invertYCheckBox, resources.GetString("_invertYCheckBox.ToolTip"));
        this._invertYCheckBox.UseVisualStyleBackColor = true;

        resources.ApplyResources(this._greenMinimum, "_greenMinimum");
        this._greenMinimum.Maximum = 255;
        this._greenMinimum.Name = "_greenMinimum";
        this._greenMinimum.TickFrequency = 20;
        this._toolTip.SetToolTip(this._greenMinimum, resources.GetString("_greenMinimum.ToolTip"));
        this._greenMinimum.Scroll += new EventHandler(this.GreenMinimumChanged);

        resources.ApplyResources(this._redMinimum, "_redMinimum");
        this._redMinimum.Maximum = 255;
        this._redMinimum.Name = "_redMinimum";
        this._redMinimum.TickFrequency = 20;
        this._toolTip.SetToolTip(this._redMinimum, resources.GetString("_redMinimum.ToolTip"));
        this._redMinimum.Scroll += new EventHandler(this.RedMinimumChanged);

        resources.ApplyResources(this._filterGroupBox, "_filterGroupBox");
        this._filterGroupBox.Controls.Add(this._invertBlankingBlueCheckBox);
        this._filterGroupBox.Controls.Add(this._invertBlankingGreenCheckBox);
        this._filterGroupBox.Controls.Add(this._invertBlankingRedCheckBox);
        this._filterGroupBox.Controls.Add(this._blueModulationComboBox);
        this._filterGroupBox.Controls.Add(this._greenModulationComboBox);
        this._filterGroupBox.Controls.Add(this._redModulationComboBox);
        this._filterGroupBox.Controls.Add(this._modulationSettingsLabel);
        this._filterGroupBox.Controls.Add(this.label6);
        this._filterGroupBox.Controls.Add(this.label9);
        this._filterGroupBox.Controls.Add(this._blueMaximum);
        this._filterGroupBox.Controls.Add(this._greenMaximum);
        this._filterGroupBox.Controls.Add(this._redMaximum);
        this._filterGroupBox.Controls.Add(this._blueMinimum);
        this._filterGroupBox.Controls.Add(this._blueMap);
        this._filterGroupBox.Controls.Add(this._greenMap);
        this._filterGroupBox.Controls.Add(this.label3);
        this._filterGroupBox.Controls.Add(this._redMap);
        this._filterGroupBox.Controls.Add(this.label4);
        this._filterGroupBox.Controls.Add(this.label7);
        this._filterGroupBox.Controls.Add(this.label8);
        this._filterGroupBox.Controls.Add(this._redMinimum);
        this._filterGroupBox.Controls.Add(this._greenMinimum);
        this._filterGroupBox.Name = "_filterGroupBox";
        this._filterGroupBox.TabStop = false;
        this._toolTip.SetToolTip(this._filterGroupBox, resources.GetString("_filterGroupBox.ToolTip"));

        resources.ApplyResources(this._invertBlankingBlueCheckBox, "_invertBlankingBlueCheckBox");
        this._invertBlankingBlueCheckBox.Name = "_invertBlankingBlueCheckBox";
        this._toolTip.SetToolTip(this._invertBlankingBlueCheckBox, resources.GetString("_invertBlankingBlueCheckBox.ToolTip"));
        this._invertBlankingBlueCheckBox.UseVisualStyleBackColor = true;

        resources.ApplyResources(this._invertBlankingGreenCheckBox, "_invertBlankingGreenCheckBox");
        this._invertBlankingGreenCheckBox.Name = "_invertBlankingGreenCheckBox";
        this._toolTip.SetToolTip(this._invertBlankingGreenCheckBox, resources.GetString("_invertBlankingGreenCheckBox.ToolTip"));
        this._invertBlankingGreenCheckBox.UseVisualStyleBackColor = true;

        resources.ApplyResources(this._invertBlankingRedCheckBox, "_invertBlankingRedCheckBox");
        this._invertBlankingRedCheckBox.Name = "_invertBlankingRedCheckBox";
        this._toolTip.SetToolTip(this._invertBlankingRedCheckBox, resources.GetString("_invertBlankingRedCheckBox.ToolTip"));
        this._invertBlankingRedCheckBox.UseVisualStyleBackColor = true;

        resources.ApplyResources(this._blueModulationComboBox, "_blueModulationComboBox");
        this._blueModulationComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
        this._blueModulationComboBox.FormattingEnabled = true;
        this._blueModulationComboBox.Items.AddRange(new object[] {
            resources.GetString("_blueModulationComboBox.Items"),
            resources.GetString("_blueModulationComboBox.Items1")});
        this._blueModulationComboBox.Name = "_blueModulationComboBox";
        this._toolTip.SetToolTip(this._blueModulationComboBox, resources.GetString("_blueModulationComboBox.ToolTip"));

        resources.ApplyResources(this._greenModulationComboBox, "_greenModulationComboBox");
        this._greenModulationComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
        this._greenModulationComboBox.FormattingEnabled = true;
        this._greenModulationComboBox.Items.AddRange(new object[] {
            resources.GetString("_greenModulationComboBox.Items"),
            resources.GetString("_greenModulationComboBox.Items1")});
        this._greenModulationComboBox.Name = "_greenModulationComboBox";
        this._toolTip.SetToolTip(this._greenModulationComboBox, resources.GetString("_greenModulationComboBox.ToolTip"));

        resources.ApplyResources(this._redModulationComboBox, "_redModulationComboBox");
        this._redModulationComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
        this._redModulationComboBox.FormattingEnabled = true;
        this._redModulationComboBox.Items.AddRange(new object[] {
            resources.GetString("_redModulationComboBox.Items"),
            resources.GetString("_redModulationComboBox.Items1")});
        this._redModulationComboBox.Name = "_redModulationComboBox";
        this._toolTip.SetToolTip(this._redModulationComboBox, resources.GetString("_redModulationComboBox.ToolTip"));

        resources.ApplyResources(this._modulationSettingsLabel, "_modulationSettingsLabel");
        this._modulationSettingsLabel.Name = "_modulationSettingsLabel";
        this._toolTip.SetToolTip(this._modulationSettingsLabel, resources.GetString("_modulationSettingsLabel.ToolTip"));

        resources.ApplyResources(this.label6, "label6");
        this.label6.BackColor = Color.Red;
        this.label6.BorderStyle = BorderStyle.FixedSingle;
        this.label6.Name = "label6";
        this._toolTip.SetToolTip(this.label6, resources.GetString("label6.ToolTip"));

        resources.ApplyResources(this.label9, "label9");
        this.label9.BackColor = Color.LimeGreen;
        this.label9.BorderStyle = BorderStyle.FixedSingle;
        this.label9.Name = "label9";
        this._toolTip.SetToolTip(this.label9, resources.GetString("label9.ToolTip"));

        resources.ApplyResources(this._blueMaximum, "_blueMaximum");
        this._blueMaximum.Maximum = 255;
        this._blueMaximum.Name = "_blueMaximum";
        this._blueMaximum.TickFrequency = 20;
        this._toolTip.SetToolTip(this._blueMaximum, resources.GetString("_blueMaximum.ToolTip"));
        this._blueMaximum.Value = 255;
        this._blueMaximum.Scroll += new EventHandler(this.BlueMaximumChanged);

        resources.ApplyResources(this._greenMaximum, "_greenMaximum");
        this._greenMaximum.Maximum = 255;
        this._greenMaximum.Name = "_greenMaximum";
        this._greenMaximum.TickFrequency = 20;
        this._toolTip.SetToolTip(this._greenMaximum, resources.GetString("_greenMaximum.ToolTip"));
        this._greenMaximum.Value = 255;
        this._greenMaximum.Scroll += new EventHandler(this.GreenMaximumChanged);

        resources.ApplyResources(this._redMaximum, "_redMaximum");
        this._redMaximum.Maximum = 255;
        this._redMaximum.Name = "_redMaximum";
        this._redMaximum.TickFrequency = 20;
        this._toolTip.SetToolTip(this._redMaximum, resources.GetString("_redMaximum.ToolTip"));
        this._redMaximum.Value = 255;
        this._redMaximum.Scroll += new EventHandler(this.RedMaximumChanged);

        resources.ApplyResources(this._blueMinimum, "_blueMinimum");
        this._blueMinimum.Maximum = 255;
        this._blueMinimum.Name = "_blueMinimum";
        this._blueMinimum.TickFrequency = 20;
        this._toolTip.SetToolTip(this._blueMinimum, resources.GetString("_blueMinimum.ToolTip"));
        this._blueMinimum.Scroll += new EventHandler(this.BlueMinimumChanged);

        resources.ApplyResources(this._blueMap, "_blueMap");
        this._blueMap.DropDownStyle = ComboBoxStyle.DropDownList;
        this._blueMap.FormattingEnabled = true;
        this._blueMap.Items.AddRange(new object[] {
            resources.GetString("_blueMap.Items"),
            resources.GetString("_blueMap.Items1"),
            resources.GetString("_blueMap.Items2"),
            resources.GetString("_blueMap.Items3")});
        this._blueMap.Name = "_blueMap";
        this._toolTip.SetToolTip(this._blueMap, resources.GetString("_blueMap.ToolTip"));

        resources.ApplyResources(this._greenMap, "_greenMap");
        this._greenMap.DropDownStyle = ComboBoxStyle.DropDownList;
        this._greenMap.FormattingEnabled = true;
        this._greenMap.Items.AddRange(new object[] {
            resources.GetString("_greenMap.Items"),
            resources.GetString("_greenMap.Items1"),
            resources.GetString("_greenMap.Items2"),
            resources.GetString("_greenMap.Items3")});
        this._greenMap.Name = "_greenMap";
        this._toolTip.SetToolTip(this._greenMap, resources.GetString("_greenMap.ToolTip"));

        resources.ApplyResources(this.label3, "label3");
        this.label3.Name = "label3";
        this._toolTip.SetToolTip(this.label3, resources.GetString("label3.ToolTip"));

        resources.ApplyResources(this._redMap, "_redMap");
        this._redMap.DropDownStyle = ComboBoxStyle.DropDownList;
        this._redMap.FormattingEnabled = true;
        this._redMap.Items.AddRange(new object[] {
            resources.GetString("_redMap.Items"),
            resources.GetString("_redMap.Items1"),
            resources.GetString("_redMap.Items2"),
            resources.GetString("_redMap.Items3")});
        this._redMap.Name = "_redMap";
        this._toolTip.SetToolTip(this._redMap, resources.GetString("_redMap.ToolTip"));

        resources.ApplyResources(this.label4, "label4");
        this.label4.BackColor = Color.CornflowerBlue;
        this.label4.BorderStyle = BorderStyle.FixedSingle;
        this.label4.Name = "label4";
        this._toolTip.SetToolTip(this.label4, resources.GetString("label4.ToolTip"));

        resources.ApplyResources(this.label7, "label7");
        this.label7.Name = "label7";
        this._toolTip.SetToolTip(this.label7, resources.GetString("label7.ToolTip"));

        resources.ApplyResources(this.label8, "label8");
        this.label8.Name = "label8";
        this._toolTip.SetToolTip(this.label8, resources.GetString("label8.ToolTip"));

        resources.ApplyResources(this.applyButton, "applyButton");
        this.applyButton.BackColor = Color.LightSteelBlue;
        this.applyButton.Name = "applyButton";
        this._toolTip.SetToolTip(this.applyButton, resources.GetString("applyButton.ToolTip"));
        this.applyButton.UseVisualStyleBackColor = false;
        this.applyButton.Click += new EventHandler(this.ApplyButtonClicked);

        resources.ApplyResources(this.cancelButton, "cancelButton");
        this.cancelButton.BackColor = Color.LightSteelBlue;
        this.cancelButton.DialogResult = DialogResult.Cancel;
        this.cancelButton.Name = "cancelButton";
        this._toolTip.SetToolTip(this.cancelButton, resources.GetString("cancelButton.ToolTip"));
        this.cancelButton.UseVisualStyleBackColor = false;
        this.cancelButton.Click += new EventHandler(this.CancelButtonClick);

        resources.ApplyResources(this._patternComboBox, "_patternComboBox");
        this._patternComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
        this._patternComboBox.FormattingEnabled = true;
        this._patternComboBox.Items.AddRange(new object[] {
            resources.GetString("_patternComboBox.Items")});
        this._patternComboBox.Name = "_patternComboBox";
        this._toolTip.SetToolTip(this._patternComboBox, resources.GetString("_patternComboBox.ToolTip"));

        resources.ApplyResources(this._tuningGroupBox, "_tuningGroupBox");
        this._tuningGroupBox.Controls.Add(this._blankingOptimizationEnabledCheckbox);
        this._tuningGroupBox.Controls.Add(this._blankedPointSpacingNumericUpDown);
        this._tuningGroupBox.Controls.Add(this._lightBeforeBlankNumericUpDown);
        this._tuningGroupBox.Controls.Add(this.label2);
        this._tuningGroupBox.Controls.Add(this.label1);
        this._tuningGroupBox.Controls.Add(this._labelLightBeforeBlank);
        this._tuningGroupBox.Controls.Add(this._blankAfterBlankNumericUpDown);
        this._tuningGroupBox.Name = "_tuningGroupBox";
        this._tuningGroupBox.TabStop = false;
        this._toolTip.SetToolTip(this._tuningGroupBox, resources.GetString("_tuningGroupBox.ToolTip"));

        resources.ApplyResources(this._blankingOptimizationEnabledCheckbox, "_blankingOptimizationEnabledCheckbox");
        this._blankingOptimizationEnabledCheckbox.Name = "_blankingOptimizationEnabledCheckbox";
        this._toolTip.SetToolTip(this._blankingOptimizationEnabledCheckbox, resources.GetString("_blankingOptimizationEnabledCheckbox.ToolTip"));
        this._blankingOptimizationEnabledCheckbox.UseVisualStyleBackColor = true;

        resources.ApplyResources(this._blankedPointSpacingNumericUpDown, "_blankedPointSpacingNumericUpDown");
        this._blankedPointSpacingNumericUpDown.Maximum = new decimal(new int[] { 33000, 0, 0, 0 });
        this._blankedPointSpacingNumericUpDown.Minimum = new decimal(new int[] { 100, 0, 0, 0 });
        this._blankedPointSpacingNumericUpDown.Name = "_blankedPointSpacingNumericUpDown";
        this._toolTip.SetToolTip(this._blankedPointSpacingNumericUpDown, resources.GetString("_blankedPointSpacingNumericUpDown.ToolTip"));
        this._blankedPointSpacingNumericUpDown.Value = new decimal(new int[] { 1000, 0, 0, 0 });

        resources.ApplyResources(this._lightBeforeBlankNumericUpDown, "_lightBeforeBlankNumericUpDown");
        this._lightBeforeBlankNumericUpDown.Maximum = new decimal(new int[] { 50, 0, 0, 0 });
        this._lightBeforeBlankNumericUpDown.Name = "_lightBeforeBlankNumericUpDown";
        this._toolTip.SetToolTip(this._lightBeforeBlankNumericUpDown, resources.GetString("_lightBeforeBlankNumericUpDown.ToolTip"));
        this._lightBeforeBlankNumericUpDown.Value = new decimal(new int[] { 10, 0, 0, 0 });

        resources.ApplyResources(this.label2, "label2");
        this.label2.Name = "label2";
        this._toolTip.SetToolTip(this.label2, resources.GetString("label2.ToolTip"));

        resources.ApplyResources(this.label1, "label1");
        this.label1.Name = "label1";
        this._toolTip.SetToolTip(this.label1, resources.GetString("label1.ToolTip"));

        resources.ApplyResources(this._labelLightBeforeBlank, "_labelLightBeforeBlank");
        this._labelLightBeforeBlank.Name = "_labelLightBeforeBlank";
        this._toolTip.SetToolTip(this._labelLightBeforeBlank, resources.GetString("_labelLightBeforeBlank.ToolTip"));

        resources.ApplyResources(this._blankAfterBlankNumericUpDown, "_blankAfterBlankNumericUpDown");
        this._blankAfterBlankNumericUpDown.Maximum = new decimal(new int[] { 50, 0, 0, 0 });
        this._blankAfterBlankNumericUpDown.Name = "_blankAfterBlankNumericUpDown";
        this._toolTip.SetToolTip(this._blankAfterBlankNumericUpDown, resources.GetString("_blankAfterBlankNumericUpDown.ToolTip"));
        this._blankAfterBlankNumericUpDown.Value = new decimal(new int[] { 10, 0, 0, 0 });

        resources.ApplyResources(this._projectorSettingsGroupBox, "_projectorSettingsGroupBox");
        this._projectorSettingsGroupBox.Controls.Add(this._projectorList);
        this._projectorSettingsGroupBox.Controls.Add(this._rotationAngleLabel);
        this._projectorSettingsGroupBox.Controls.Add(this.label11);
        this._projectorSettingsGroupBox.Controls.Add(this._maxPPSNumericUpDown);
        this._projectorSettingsGroupBox.Controls.Add(this._minPPSNumericUpDown);
        this._projectorSettingsGroupBox.Name = "_projectorSettingsGroupBox";
        this._projectorSettingsGroupBox.TabStop = false;
        this._toolTip.SetToolTip(this._projectorSettingsGroupBox, resources.GetString("_projectorSettingsGroupBox.ToolTip"));

        resources.ApplyResources(this._projectorList, "_projectorList");
        this._projectorList.BackColor = SystemColors.Window;
        this._projectorList.DropDownStyle = ComboBoxStyle.DropDownList;
        this._projectorList.FormattingEnabled = true;
        this._projectorList.Name = "_projectorList";
        this._toolTip.SetToolTip(this._projectorList, resources.GetString("_projectorList.ToolTip"));

        resources.ApplyResources(this._rotationAngleLabel, "_rotationAngleLabel");
        this._rotationAngleLabel.Name = "_rotationAngleLabel";
        this._toolTip.SetToolTip(this._rotationAngleLabel, resources.GetString("_rotationAngleLabel.ToolTip"));

        resources.ApplyResources(this.label11, "label11");
        this.label11.Name = "label11";
        this._toolTip.SetToolTip(this.label11, resources.GetString("label11.ToolTip"));

        resources.ApplyResources(this._maxPPSNumericUpDown, "_maxPPSNumericUpDown");
        this._maxPPSNumericUpDown.Increment = new decimal(new int[] { 500, 0, 0, 0 });
        this._maxPPSNumericUpDown.Maximum = new decimal(new int[] { 60000, 0, 0, 0 });
        this._maxPPSNumericUpDown.Minimum = new decimal(new int[] { 1000, 0, 0, 0 });
        this._maxPPSNumericUpDown.Name = "_maxPPSNumericUpDown";
        this._toolTip.SetToolTip(this._maxPPSNumericUpDown, resources.GetString("_maxPPSNumericUpDown.ToolTip"));
        this._maxPPSNumericUpDown.Value = new decimal(new int[] { 20000, 0, 0, 0 });

        resources.ApplyResources(this._minPPSNumericUpDown, "_minPPSNumericUpDown");
        this._minPPSNumericUpDown.Increment = new decimal(new int[] { 500, 0, 0, 0 });
        this._minPPSNumericUpDown.Maximum = new decimal(new int[] { 60000, 0, 0, 0 });
        this._minPPSNumericUpDown.Minimum = new decimal(new int[] { 1000, 0, 0, 0 });
        this._minPPSNumericUpDown.Name = "_minPPSNumericUpDown";
        this._toolTip.SetToolTip(this._minPPSNumericUpDown, resources.GetString("_minPPSNumericUpDown.ToolTip"));
        this._minPPSNumericUpDown.Value = new decimal(new int[] { 10000, 0, 0, 0 });

        resources.ApplyResources(this._statusStrip, "_statusStrip");
        this._statusStrip.BackColor = Color.AliceBlue;
        this._statusStrip.Items.AddRange(new ToolStripItem[] {
            this._projectorControllerStatusBarLabel,
            this._projectorStatusBarLabel});
        this._statusStrip.Name = "_statusStrip";
        this._statusStrip.SizingGrip = false;
        this._toolTip.SetToolTip(this._statusStrip, resources.GetString("_statusStrip.ToolTip"));

        resources.ApplyResources(this._projectorControllerStatusBarLabel, "_projectorControllerStatusBarLabel");
        this._projectorControllerStatusBarLabel.Name = "_projectorControllerStatusBarLabel";

        resources.ApplyResources(this._projectorStatusBarLabel, "_projectorStatusBarLabel");
        this._projectorStatusBarLabel.Name = "_projectorStatusBarLabel";

        resources.ApplyResources(this._pitchSlider, "_pitchSlider");
        this._pitchSlider.Maximum = 25;
        this._pitchSlider.Minimum = -25;
        this._pitchSlider.Name = "_pitchSlider";
        this._pitchSlider.TickFrequency = 3;
        this._toolTip.SetToolTip(this._pitchSlider, resources.GetString("_pitchSlider.ToolTip"));
        this._pitchSlider.Scroll += new EventHandler(this.PitchValueChanged);
        this._pitchSlider.MouseDown += new MouseEventHandler(this.PerspectiveSliderMouseDown);

        resources.ApplyResources(this._yawSlider, "_yawSlider");
        this._yawSlider.Maximum = 25;
        this._yawSlider.Minimum = -25;
        this._yawSlider.Name = "_yawSlider";
        this._yawSlider.TickFrequency = 3;
        this._toolTip.SetToolTip(this._yawSlider, resources.GetString("_yawSlider.ToolTip"));
        this._yawSlider.Scroll += new EventHandler(this.YawValueChanged);
        this._yawSlider.MouseDown += new MouseEventHandler(this.PerspectiveSliderMouseDown);

        resources.ApplyResources(this._yawLabel, "_yawLabel");
        this._yawLabel.Name = "_yawLabel";
        this._toolTip.SetToolTip(this._yawLabel, resources.GetString("_yawLabel.ToolTip"));

        resources.ApplyResources(this._pitchLabel, "_pitchLabel");
        this._pitchLabel.Name = "_pitchLabel";
        this._toolTip.SetToolTip(this._pitchLabel, resources.GetString("_pitchLabel.ToolTip"));

        resources.ApplyResources(this.label5, "label5");
        this.label5.Name = "label5";
        this._toolTip.SetToolTip(this.label5, resources.GetString("label5.ToolTip"));

        resources.ApplyResources(this.label10, "label10");
        this.label10.Name = "label10";
        this._toolTip.SetToolTip(this.label10, resources.GetString("label10.ToolTip"));

        resources.ApplyResources(this._vSkewSlider, "_vSkewSlider");
        this._vSkewSlider.Maximum = 25;
        this._vSkewSlider.Minimum = -25;
        this._vSkewSlider.Name = "_vSkewSlider";
        this._vSkewSlider.TickFrequency = 3;
        this._toolTip.SetToolTip(this._vSkewSlider, resources.GetString("_vSkewSlider.ToolTip"));
        this._vSkewSlider.Scroll += new EventHandler(this.VskewValueChanged);
        this._vSkewSlider.MouseDown += new MouseEventHandler(this.PerspectiveSliderMouseDown);

        resources.ApplyResources(this._hSkewSlider, "_hSkewSlider");
        this._hSkewSlider.Maximum = 25;
        this._hSkewSlider.Minimum = -25;
        this._hSkewSlider.Name = "_hSkewSlider";
        this._hSkewSlider.TickFrequency = 3;
        this._toolTip.SetToolTip(this._hSkewSlider, resources.GetString("_hSkewSlider.ToolTip"));
        this._hSkewSlider.Scroll += new EventHandler(this.HskewValueChanged);
        this._hSkewSlider.MouseDown += new MouseEventHandler(this.PerspectiveSliderMouseDown);

        resources.ApplyResources(this._perspectiveGroupBox, "_perspectiveGroupBox");
        this._perspectiveGroupBox.Controls.Add(this._swapXYCheckBox);
        this._perspectiveGroupBox.Controls.Add(this._yawSlider);
        this._perspectiveGroupBox.Controls.Add(this.label5);
        this._perspectiveGroupBox.Controls.Add(this._pitchSlider);
        this._perspectiveGroupBox.Controls.Add(this.label10);
        this._perspectiveGroupBox.Controls.Add(this._yawLabel);
        this._perspectiveGroupBox.Controls.Add(this._vSkewSlider);
        this._perspectiveGroupBox.Controls.Add(this._pitchLabel);
        this._perspectiveGroupBox.Controls.Add(this._hSkewSlider);
        this._perspectiveGroupBox.Controls.Add(this._invertXCheckBox);
        this._perspectiveGroupBox.Controls.Add(this._invertYCheckBox);
        this._perspectiveGroupBox.ForeColor = SystemColors.ControlText;
        this._perspectiveGroupBox.Name = "_perspectiveGroupBox";
        this._perspectiveGroupBox.TabStop = false;
        this._toolTip.SetToolTip(this._perspectiveGroupBox, resources.GetString("_perspectiveGroupBox.ToolTip"));

        resources.ApplyResources(this._swapXYCheckBox, "_swapXYCheckBox");
        this._swapXYCheckBox.Name = "_swapXYCheckBox";
        this._toolTip.SetToolTip(this._swapXYCheckBox, resources.GetString("_swapXYCheckBox.ToolTip"));
        this._swapXYCheckBox.UseVisualStyleBackColor = true;

        resources.ApplyResources(this._filtersGroupBox, "_filtersGroupBox");
        this._filtersGroupBox.Controls.Add(this._VectorTarget);
        this._filtersGroupBox.Name = "_filtersGroupBox";
        this._filtersGroupBox.TabStop = false;
        this._toolTip.SetToolTip(this._filtersGroupBox, resources.GetString("_filtersGroupBox.ToolTip"));

        resources.ApplyResources(this._VectorTarget, "_VectorTarget");
        this._VectorTarget.BackColor = Color.Black;
        this._VectorTarget.Name = "_VectorTarget";
        this._VectorTarget.Active = true;
        this._toolTip.SetToolTip(this._VectorTarget, resources.GetString("_VectorTarget.ToolTip"));
        this._VectorTarget.MouseUp += new MouseEventHandler(this.VectorTargetPointChanged);

        this._toolTip.IsBalloon = true;

        resources.ApplyResources(this._resetPitchYawButton, "_resetPitchYawButton");
        this._resetPitchYawButton.BackColor = Color.LightSteelBlue;
        this._resetPitchYawButton.Name = "_resetPitchYawButton";
        this._toolTip.SetToolTip(this._resetPitchYawButton, resources.GetString("_resetPitchYawButton.ToolTip"));
        this._resetPitchYawButton.UseVisualStyleBackColor = false;
        this._resetPitchYawButton.Click += new EventHandler(this.LoadRefImageButtonClicked);

        resources.ApplyResources(this._tabControl, "_tabControl");
        this._tabControl.Controls.Add(this._geometryTabPage);
        this._tabControl.Controls.Add(this._colorTabPage);
        this._tabControl.Controls.Add(this._tabPage1);
        this._tabControl.Name = "_tabControl";
        this._tabControl.SelectedIndex = 0;
        this._toolTip.SetToolTip(this._tabControl, resources.GetString("_tabControl.ToolTip"));

        resources.ApplyResources(this._geometryTabPage, "_geometryTabPage");
        this._geometryTabPage.BackColor = Color.AliceBlue;
        this._geometryTabPage.Controls.Add(this._rotationGroupBox);
        this._geometryTabPage.Controls.Add(this._filtersGroupBox);
        this._geometryTabPage.Controls.Add(this._tuningGroupBox);
        this._geometryTabPage.Name = "_geometryTabPage";
        this._toolTip.SetToolTip(this._geometryTabPage, resources.GetString("_geometryTabPage.ToolTip"));

        resources.ApplyResources(this._rotationGroupBox, "_rotationGroupBox");
        this._rotationGroupBox.Controls.Add(this._rotationTrackBar);
        this._rotationGroupBox.Name = "_rotationGroupBox";
        this._rotationGroupBox.TabStop = false;
        this._toolTip.SetToolTip(this._rotationGroupBox, resources.GetString("_rotationGroupBox.ToolTip"));

        resources.ApplyResources(this._rotationTrackBar, "_rotationTrackBar");
        this._rotationTrackBar.LargeChange = 10;
        this._rotationTrackBar.Maximum = 150;
        this._rotationTrackBar.Minimum = -150;
        this._rotationTrackBar.Name = "_rotationTrackBar";
        this._rotationTrackBar.TickFrequency = 10;
        this._toolTip.SetToolTip(this._rotationTrackBar, resources.GetString("_rotationTrackBar.ToolTip"));
        this._rotationTrackBar.Scroll += new EventHandler(this.RotationValueChanged);
        this._rotationTrackBar.MouseDown += new MouseEventHandler(this.RotationResetClick);

        resources.ApplyResources(this._colorTabPage, "_colorTabPage");
        this._colorTabPage.BackColor = Color.AliceBlue;
        this._colorTabPage.Controls.Add(this._filterGroupBox);
        this._colorTabPage.Controls.Add(this._perspectiveGroupBox);
        this._colorTabPage.Name = "_colorTabPage";
        this._toolTip.SetToolTip(this._colorTabPage, resources.GetString("_colorTabPage.ToolTip"));

        resources.ApplyResources(this._tabPage1, "_tabPage1");
        this._tabPage1.BackColor = Color.AliceBlue;
        this._tabPage1.Controls.Add(this._blindSpotsEnabledCheckbox);
        this._tabPage1.Controls.Add(this._BlindSpotGroupBox);
        this._tabPage1.Controls.Add(this._blindSpotVectorControl);
        this._tabPage1.Name = "_tabPage1";
        this._toolTip.SetToolTip(this._tabPage1, resources.GetString("_tabPage1.ToolTip"));

        resources.ApplyResources(this._blindSpotsEnabledCheckbox, "_blindSpotsEnabledCheckbox");
        this._blindSpotsEnabledCheckbox.Name = "_blindSpotsEnabledCheckbox";
        this._toolTip.SetToolTip(this._blindSpotsEnabledCheckbox, resources.GetString("_blindSpotsEnabledCheckbox.ToolTip"));
        this._blindSpotsEnabledCheckbox.UseVisualStyleBackColor = true;

        resources.ApplyResources(this._BlindSpotGroupBox, "_BlindSpotGroupBox");
        this._BlindSpotGroupBox.Controls.Add(this._addBlindSpotButton);
        this._BlindSpotGroupBox.Controls.Add(this._blindSpotListBox);
        this._BlindSpotGroupBox.Controls.Add(this._removeBlindSpotButton);
        this._BlindSpotGroupBox.Name = "_BlindSpotGroupBox";
        this._BlindSpotGroupBox.TabStop = false;
        this._toolTip.SetToolTip(this._BlindSpotGroupBox, resources.GetString("_BlindSpotGroupBox.ToolTip"));

        resources.ApplyResources(this._addBlindSpotButton, "_addBlindSpotButton");
        this._addBlindSpotButton.BackColor = Color.LightSteelBlue;
        this._addBlindSpotButton.Name = "_addBlindSpotButton";
        this._toolTip.SetToolTip(this._addBlindSpotButton, resources.GetString("_addBlindSpotButton.ToolTip"));
        this._addBlindSpotButton.UseVisualStyleBackColor = false;
        this._addBlindSpotButton.Click += new EventHandler(this.AddBlindSpotClick);

        resources.ApplyResources(this._blindSpotListBox, "_blindSpotListBox");
        this._blindSpotListBox.FormattingEnabled = true;
        this._blindSpotListBox.Name = "_blindSpotListBox";
        this._toolTip.SetToolTip(this._blindSpotListBox, resources.GetString("_blindSpotListBox.ToolTip"));
        this._blindSpotListBox.SelectedIndexChanged += new EventHandler(this.BlindSpotListSelectionChanged);

        resources.ApplyResources(this._removeBlindSpotButton, "_removeBlindSpotButton");
        this._removeBlindSpotButton.BackColor = Color.LightSteelBlue;
        this._removeBlindSpotButton.Name = "_removeBlindSpotButton";
        this._toolTip.SetToolTip(this._removeBlindSpotButton, resources.GetString("_removeBlindSpotButton.ToolTip"));
        this._removeBlindSpotButton.UseVisualStyleBackColor = false;
        this._removeBlindSpotButton.Click += new EventHandler(this.RemoveBlindSpotClick);

        resources.ApplyResources(this._blindSpotVectorControl, "_blindSpotVectorControl");
        this._blindSpotVectorControl.BackColor = Color.Black;
        this._blindSpotVectorControl.Name = "_blindSpotVectorControl";
        this._blindSpotVectorControl.Active = false;
        this._toolTip.SetToolTip(this._blindSpotVectorControl, resources.GetString("_blindSpotVectorControl.ToolTip"));
        this._blindSpotVectorControl.Changed += new EventHandler(this.BlindSpotVectorTargetPointChanged);

        resources.ApplyResources(this._clipPlaneGroupBox, "_clipPlaneGroupBox");
        this._clipPlaneGroupBox.Controls.Add(this._patternComboBox);
        this._clipPlaneGroupBox.Controls.Add(this._resetPitchYawButton);
        this._clipPlaneGroupBox.Name = "_clipPlaneGroupBox";
        this._clipPlaneGroupBox.TabStop = false;
        this._toolTip.SetToolTip(this._clipPlaneGroupBox, resources.GetString("_clipPlaneGroupBox.ToolTip"));

        this._vectorRefreshTimer.Interval = 50;
        this._vectorRefreshTimer.Tick += new EventHandler(this.Timer1Tick);

        resources.ApplyResources(this, "$this");
        this.AutoScaleMode = AutoScaleMode.Font;
        this.BackColor = Color.AliceBlue;
        this.Controls.Add(this._clipPlaneGroupBox);
        this.Controls.Add(this._tabControl);
        this.Controls.Add(this._statusStrip);
        this.Controls.Add(this._projectorSettingsGroupBox);
        this.Controls.Add(this.cancelButton);
        this.Controls.Add(this.applyButton);
        this.FormBorderStyle = FormBorderStyle.FixedDialog;
        this.MaximizeBox = false;
        this.MinimizeBox = false;
        this.Name = "ProjectorSettingsForm";
        this.ShowInTaskbar = false;
        this._toolTip.SetToolTip(this, resources.GetString("$this.ToolTip"));
        this.FormClosed += new FormClosedEventHandler(this.Spaghetti_FormClosed);
        ((ISupportInitialize)(this._greenMinimum)).EndInit();
        ((ISupportInitialize)(this._redMinimum)).EndInit();
        this._filterGroupBox.ResumeLayout(false);
        this._filterGroupBox.PerformLayout();
        ((ISupportInitialize)(this._blueMaximum)).EndInit();
        ((ISupportInitialize)(this._greenMaximum)).EndInit();
        ((ISupportInitialize)(this._redMaximum)).EndInit();
        ((ISupportInitialize)(this._blueMinimum)).EndInit();
        this._tuningGroupBox.ResumeLayout(false);
        this._tuningGroupBox.PerformLayout();
        ((ISupportInitialize)(this._blankedPointSpacingNumericUpDown)).EndInit();
        ((ISupportInitialize)(this._lightBeforeBlankNumericUpDown)).EndInit();
        ((ISupportInitialize)(this._blankAfterBlankNumericUpDown)).EndInit();
        this._projectorSettingsGroupBox.ResumeLayout(false);
        this._projectorSettingsGroupBox.PerformLayout();
        ((ISupportInitialize)(this._maxPPSNumericUpDown)).EndInit();
        ((ISupportInitialize)(this._minPPSNumericUpDown)).EndInit();
        this._statusStrip.ResumeLayout(false);
        this._statusStrip.PerformLayout();
        ((ISupportInitialize)(this._pitchSlider)).EndInit();
        ((ISupportInitialize)(this._yawSlider)).EndInit();
        ((ISupportInitialize)(this._vSkewSlider)).EndInit();
        ((ISupportInitialize)(this._hSkewSlider)).EndInit();
        this._perspectiveGroupBox.ResumeLayout(false);
        this._perspectiveGroupBox.PerformLayout();
        this._filtersGroupBox.ResumeLayout(false);
        this._tabControl.ResumeLayout(false);
        this._geometryTabPage.ResumeLayout(false);
        this._rotationGroupBox.ResumeLayout(false);
        this._rotationGroupBox.PerformLayout();
        ((ISupportInitialize)(this._rotationTrackBar)).EndInit();
        this._colorTabPage.ResumeLayout(false);
        this._tabPage1.ResumeLayout(false);
        this._tabPage1.PerformLayout();
        this._BlindSpotGroupBox.ResumeLayout(false);
        this._clipPlaneGroupBox.ResumeLayout(false);
        this.ResumeLayout(false);
        this.PerformLayout();
    }
}
