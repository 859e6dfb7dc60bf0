/*
 * A Windows Forms editor that binds the controls of a ColorChange effect to that effect's
 * properties. Host must be assigned first, to store the element and set the seconds range from its
 * duration; Effect then loads the effect into the controls, with handlers unhooked so loading
 * writes nothing back. Afterwards each handler writes one setting into the effect, rebuilds the
 * frame cache and then the element's marker bitmap, and calls OnChanged. When the end is linked to
 * the start, start-side handlers also drive the matching end-side controls.
 */
using System.Xml.Serialization;
using System.Xml.XPath;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;

using Direct3D = SharpDX.Direct3D9;
using WMP = WMPLib;

using Keys = System.Windows.Forms.Keys;
using MouseEventArgs = System.Windows.Forms.MouseEventArgs;

using log4net;

using Spaghetti.Effects;
using Spaghetti.Projects;

internal partial class ColorChangeEditor : BaseForm, IEffectEditor
{
    private ColorChange effect;
    private EffectsElementBase efElem;
    
    public ColorChangeEditor ()
    {
        // Each radio's Tag holds the ColorTypes value it stands for, so the shared CheckedChanged
        // handlers can cast radio.Tag straight to the new type without a lookup.
        InitializeComponent();
        RadioStartCustom.Tag = ColorChange.ColorTypes.Custom;
        RadioStartSource.Tag = ColorChange.ColorTypes.Source;
        RadioStartSpectrum.Tag = ColorChange.ColorTypes.Spectrum;
        RadioEndCustom.Tag = ColorChange.ColorTypes.Custom;
        RadioEndSource.Tag = ColorChange.ColorTypes.Source;
        RadioEndSpectrum.Tag = ColorChange.ColorTypes.Spectrum;
    }

    private void SelectEndColorHandler (object sender, EventArgs e)
    {
        ColorDialog dlg = new ColorDialog();
        dlg.AnyColor = true;
        dlg.SolidColorOnly = false;
        
        dlg.Color = effect.EndColor;
        if (dlg.ShowDialog(this) == DialogResult.OK)
        {
            // A dialog closed with OK on the same color changes nothing, so the rebuild and
            // OnChanged are skipped.
            if (dlg.Color != effect.EndColor)
            {
                BtnEndColor.BackColor = effect.EndColor = dlg.Color;
                // The frame cache is rebuilt before the marker bitmap, which is drawn for the
                // element from the updated effect.
                effect.SetFrameCache();
                efElem.CreateMarkerBitmap();
                OnChanged();
            }
        }
    }

    [Browsable(false)]
    public EffectsElementHost Host
    {
        set 
        {
            // Host must be set before Effect, which reads efElem.Duration when the effect
            // displays by percent.
            efElem = value.Element as EffectsElementBase;
            // Changing Maximum or Minimum can clamp Value and raise ValueChanged, which would
            // write into an effect not yet loaded, so the handler is detached around the range
            // change. For example, a duration of 2500 gives a maximum of 2.5 seconds.
            NumDisplayTime.ValueChanged -= NumDisplayTime_ValueChanged;
            NumDisplayTime.Maximum = (decimal)(efElem.Duration / 1000.0f);
            NumDisplayTime.Minimum = (decimal)Timing.DisplayTimeMinimum / 1000;
            NumDisplayTime.ValueChanged += NumDisplayTime_ValueChanged;
        }
    }

    [Browsable(false)]
    public Effect Effect
    {
        get { return effect; }
        set 
        {
            if (value == null) return;
            
            // Every handler reads this field, so Effect must be set before the user touches any
            // control.
            this.effect = value as ColorChange;
            
            RadioStartSource.CheckedChanged -= RadioStartColor_CheckedChanged;
            RadioStartSpectrum.CheckedChanged -= RadioStartColor_CheckedChanged;
            RadioStartCustom.CheckedChanged -= RadioStartColor_CheckedChanged;
            // Checking one radio clears its siblings in the same group; with the handlers
            // detached, this only moves the selection and leaves StartType as loaded.
            switch (effect.StartType)
            {
                case ColorChange.ColorTypes.Source: RadioStartSource.Checked = true; break;
                case ColorChange.ColorTypes.Spectrum: RadioStartSpectrum.Checked = true; break;
                case ColorChange.ColorTypes.Custom: RadioStartCustom.Checked = true; break;
            }
            RadioStartSource.CheckedChanged += RadioStartColor_CheckedChanged;
            RadioStartSpectrum.CheckedChanged += RadioStartColor_CheckedChanged;
            RadioStartCustom.CheckedChanged += RadioStartColor_CheckedChanged;
            BtnStartColor.BackColor = effect.StartColor;
            BtnStartColor.Enabled = RadioStartCustom.Checked;

            RadioEndSource.CheckedChanged -= RadioEndColor_CheckedChanged;
            RadioEndSpectrum.CheckedChanged -= RadioEndColor_CheckedChanged;
            RadioEndCustom.CheckedChanged -= RadioEndColor_CheckedChanged;
            switch (effect.EndType)
            {
                case ColorChange.ColorTypes.Source: RadioEndSource.Checked = true; break;
                case ColorChange.ColorTypes.Spectrum: RadioEndSpectrum.Checked = true; break;
                case ColorChange.ColorTypes.Custom: RadioEndCustom.Checked = true; break;
            }
            RadioEndSource.CheckedChanged += RadioEndColor_CheckedChanged;
            RadioEndSpectrum.CheckedChanged += RadioEndColor_CheckedChanged;
            RadioEndCustom.CheckedChanged += RadioEndColor_CheckedChanged;
            BtnEndColor.Enabled = RadioEndCustom.Checked;
            BtnEndColor.BackColor = effect.EndColor;

            SameAsStartCheckBox.CheckedChanged -= SameAsStartHandler;
            SameAsStartCheckBox.Checked = effect.EndIsSameAsStart;
            SameAsStartCheckBox.CheckedChanged += SameAsStartHandler;
            // A linked end is shown but cannot be edited; start-side handlers keep it in step
            // instead.
            GroupEndColor.Enabled = !SameAsStartCheckBox.Checked;
            
            PercentDurationRadio.CheckedChanged -= DisplayByRadio_CheckedChanged;
            ManualRadio.CheckedChanged -= DisplayByRadio_CheckedChanged;
            // Both radios are set explicitly so the display mode matches DisplayByCount even if
            // the two were left checked or unchecked by an earlier load.
            PercentDurationRadio.Checked = effect.DisplayByCount;
            ManualRadio.Checked = !effect.DisplayByCount;
            ManualRadio.CheckedChanged += DisplayByRadio_CheckedChanged;
            PercentDurationRadio.CheckedChanged += DisplayByRadio_CheckedChanged;

            NumPercent.ValueChanged -= NumPercent_ValueChanged;

            NumDisplayTime.ValueChanged -= NumDisplayTime_ValueChanged;
            if (effect.DisplayByCount)
            {
                // In percent mode only the percent is loaded; the seconds box keeps its current
                // value unless it falls outside the range set by Host.
                NumPercent.Value = (int)effect.DisplayValue;
                decimal displayTime = (decimal)(efElem.Duration / 1000.0f);
                if (displayTime < NumDisplayTime.Minimum) NumDisplayTime.Value = NumDisplayTime.Minimum;
                else if (displayTime > NumDisplayTime.Maximum) NumDisplayTime.Value = NumDisplayTime.Maximum;
            }
            else
            {
                NumPercent.Value = NumPercent.Minimum;
                // The stored seconds are clamped into the range set by Host; with a maximum of
                // 2.5, a stored 4.0 shows as 2.5. The clamped value is not written back to the
                // effect here.
                if (effect.DisplayValue > (float)NumDisplayTime.Maximum) NumDisplayTime.Value = NumDisplayTime.Maximum;
                else if (effect.DisplayValue < (float)NumDisplayTime.Minimum) NumDisplayTime.Value = NumDisplayTime.Minimum;
                else NumDisplayTime.Value = (decimal)effect.DisplayValue;
            }
            NumPercent.ValueChanged += NumPercent_ValueChanged;
            NumDisplayTime.ValueChanged += NumDisplayTime_ValueChanged;

            NumPercent.Enabled = PercentDurationRadio.Checked;
            NumDisplayTime.Enabled = ManualRadio.Checked;

            NumStartSpectrum.ValueChanged -= NumStartSpectrum_ValueChanged;
            // The stored count must lie within the control's Minimum and Maximum, or assigning
            // Value throws.
            NumStartSpectrum.Value = effect.StartSpectrumCount;
            NumStartSpectrum.ValueChanged += NumStartSpectrum_ValueChanged;
            NumStartSpectrum.Enabled = RadioStartSpectrum.Checked;
            
            NumEndSpectrum.ValueChanged -= NumEndSpectrum_ValueChanged;
            NumEndSpectrum.Value = effect.EndSpectrumCount;
            NumEndSpectrum.ValueChanged += NumEndSpectrum_ValueChanged;
            NumEndSpectrum.Enabled = RadioEndSpectrum.Checked;
        } 
    }

    private void SameAsStartHandler (object sender, EventArgs e)
    {
        bool checkedValue = SameAsStartCheckBox.Checked;
        
        // The assignment stores the checkbox state in the effect and tests it at once. Checking an
        // end radio here raises RadioEndColor_CheckedChanged, which sets EndType and rebuilds the
        // cache on its own. Unchecking keeps whatever end settings were last copied and only
        // re-enables the group.
        if ((effect.EndIsSameAsStart = SameAsStartCheckBox.Checked))
        {
            if (RadioStartSource.Checked) RadioEndSource.Checked = true;
            if (RadioStartSpectrum.Checked) RadioEndSpectrum.Checked = true;
            if (RadioStartCustom.Checked) RadioEndCustom.Checked = true;
            BtnEndColor.BackColor = BtnStartColor.BackColor;
            effect.EndColor = effect.StartColor;
            effect.EndType = effect.StartType; 
        }
        GroupEndColor.Enabled = !checkedValue;

        effect.SetFrameCache();
        efElem.CreateMarkerBitmap();
        OnChanged();
    }

    /// <summary>
    /// Raised by both the radio that becomes unchecked and the one that becomes checked, so it runs
    /// twice per switch; only the checked radio writes StartType, while OnChanged is called both
    /// times.
    /// </summary>
    private void RadioStartColor_CheckedChanged (object sender, EventArgs e)
    {
        if (effect.EndIsSameAsStart)
        {
            // Mirroring the start choice onto the end radios raises RadioEndColor_CheckedChanged,
            // which updates EndType.
            if (RadioStartSource.Checked) RadioEndSource.Checked = true;
            if (RadioStartSpectrum.Checked) RadioEndSpectrum.Checked = true;
            if (RadioStartCustom.Checked) RadioEndCustom.Checked = true;
        }

        BtnStartColor.Enabled = RadioStartCustom.Checked;
        NumStartSpectrum.Enabled = RadioStartSpectrum.Checked;

        RadioButton radio = sender as RadioButton;
        if (radio.Checked)
        {
            effect.StartType = (ColorChange.ColorTypes)radio.Tag;
            effect.SetFrameCache();
            efElem.CreateMarkerBitmap();
        }
        OnChanged();
    }

    private void SelectStartColorHandler (object sender, EventArgs e)
    {
        ColorDialog dlg = new ColorDialog();
        dlg.AnyColor = true;
        dlg.SolidColorOnly = false;
        
        dlg.Color = effect.StartColor;
        if (dlg.ShowDialog(this) == DialogResult.OK)
        {
            // With the end linked, both colors may change from one pick; the flag makes the cache
            // and bitmap rebuild once for both. OnChanged below runs even when the dialog is
            // cancelled.
            bool colorChanged = false;
            if (effect.EndIsSameAsStart && dlg.Color != effect.EndColor)
            {
                BtnEndColor.BackColor = effect.EndColor = dlg.Color;
                colorChanged = true;
            }
            if (dlg.Color != effect.StartColor)
            {
                BtnStartColor.BackColor = effect.StartColor = dlg.Color;
                colorChanged = true;
            }

            if (colorChanged)
            {
                effect.SetFrameCache();
                efElem.CreateMarkerBitmap();
            }
        }
        OnChanged();
    }
     
    private void DisplayByRadio_CheckedChanged (Object sender, EventArgs e)
    {
        // Only the radio becoming checked proceeds, so one switch runs this once.
        if (!((RadioButton)sender).Checked) return;
        // DisplayValue means a percent or a number of seconds depending on DisplayByCount, so it
        // is reloaded from whichever box becomes active; switching to manual with the seconds box
        // at 1.25 stores 1.25.
        if ((effect.DisplayByCount = PercentDurationRadio.Checked))
        {
            NumDisplayTime.Enabled = false;
            NumPercent.Enabled = true;
            effect.DisplayValue = (float)NumPercent.Value;
        }
        else
        {
            NumDisplayTime.Enabled = true;
            NumPercent.Enabled = false;
            effect.DisplayValue = (float)NumDisplayTime.Value;
        }
        effect.SetFrameCache();
        efElem.CreateMarkerBitmap();
        OnChanged();
    }

    private void RadioEndColor_CheckedChanged (Object sender, EventArgs e)
    {
        BtnEndColor.Enabled = RadioEndCustom.Checked;
        NumEndSpectrum.Enabled = RadioEndSpectrum.Checked;
        RadioButton radio = sender as RadioButton;
        if (radio.Checked)
        {
            effect.EndType = (ColorChange.ColorTypes)radio.Tag;
            effect.SetFrameCache();
            efElem.CreateMarkerBitmap();
        }
        OnChanged();
    }

    private void NumPercent_ValueChanged (Object sender, EventArgs e)
    {
        effect.DisplayValue = (float)NumPercent.Value;
        effect.SetFrameCache();
        efElem.CreateMarkerBitmap();
        OnChanged();
    }

    private void NumDisplayTime_ValueChanged (Object sender, EventArgs e)
    {
        effect.DisplayValue = (float)NumDisplayTime.Value;
        effect.SetFrameCache();
        efElem.CreateMarkerBitmap();
        OnChanged();
    }

    private void NumStartSpectrum_ValueChanged (Object sender, EventArgs e)
    {
        if (effect.EndIsSameAsStart)
        {
            // Setting the end box raises NumEndSpectrum_ValueChanged when the value differs, which
            // stores EndSpectrumCount and rebuilds once; this handler then rebuilds again for the
            // start count.
            NumEndSpectrum.Value = NumStartSpectrum.Value;
        }
        effect.StartSpectrumCount = (int)NumStartSpectrum.Value;
        effect.SetFrameCache();
        efElem.CreateMarkerBitmap();
        OnChanged();
    }

    private void NumEndSpectrum_ValueChanged (Object sender, EventArgs e)
    {
        effect.EndSpectrumCount = (int)NumEndSpectrum.Value;
        effect.SetFrameCache();
        efElem.CreateMarkerBitmap();
        OnChanged();
    }

    /// <summary>
    /// Shared KeyUp handler for all four numeric boxes. Reading Value makes the control take in any
    /// typed text, so the value is committed and ValueChanged can fire while the user types rather
    /// than only when focus leaves; assigning it back to itself is just how the read is done.
    /// </summary>
    private void Pass_KeyUp (Object sender, KeyEventArgs e)
    {
        NumericUpDown ctl = sender as NumericUpDown;
        if (ctl != null) ctl.Value = ctl.Value;
        OnChanged();
    }
}
