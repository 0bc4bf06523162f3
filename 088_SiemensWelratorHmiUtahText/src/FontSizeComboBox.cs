/*
 * Offers a fixed list of font sizes and maps a numeric size either to a list entry or to free text
 * in the editor. Initialize fills the list and then sets the width to the measured width of "72"
 * once the control has a window handle, subscribing to HandleCreated when it has none yet; Dispose
 * removes that subscription. SelectedSize parses the shown text back to a float.
 */
using Siemens.Welrator.Hmi.Utah.Common;
using Siemens.Welrator.Hmi.Utah.Common.Base;
using System;
using System.Drawing;

namespace Siemens.Welrator.Hmi.Utah.Text;

/// <summary>
/// Encapsulates a ComboBox implementing the font size selection.
/// </summary>
internal class FontSizeComboBox : FontSnapInComboBox
{
    #region Fields

    /// <summary>
    /// Kept so Dispose can detach the same delegate; it stays null when the handle already existed
    /// during Initialize.
    /// </summary>
    private EventHandler ComboBoxHandleCreatedHandler;

    #endregion

    #region Constructor

    /// <summary>
    /// Initializes a new instance of the <see cref="FontSizeComboBox"/> class.
    /// </summary>
    /// <param name="context">The <see cref="IContext"/>.</param>
    public FontSizeComboBox(IContext context) : base(context)
    {
    }

    #endregion

    #region Public methods

    protected override void Initialize()
    {
        // The list gets 16 entries: 8 to 11, then even sizes 12 to 28, then 36, 48 and 72.
        for (int i = 8; i <= 11; i++)
            ComboBox.Items.Add(i.ToString());

        for (int i = 12; i <= 28; i = i + 2)
            ComboBox.Items.Add(i.ToString());

        ComboBox.Items.Add("36");
        ComboBox.Items.Add("48");
        ComboBox.Items.Add("72");

        // Fixed width used until the measured width can be applied.
        ComboBox.Width = 60;
        if (ComboBox.IsHandleCreated)
            SetComboBoxWidth();
        else
        {
            ComboBoxHandleCreatedHandler = new EventHandler(OnComboBoxHandleCreated);
            ComboBox.HandleCreated += ComboBoxHandleCreatedHandler;
        }

        Enabled = false;
    }

    public override string GetHelpKey(object sender, Point ptMouse)
    {
        return "TEXT_FONTSNAPIN_FONTSIZE_COMBOBOX";
    }

    public override string GetHelpString(object sender, Point ptMouse)
    {
        return FontSnapIn.safeResourceManager == null
            ? "Select font size"
            : FontSnapIn.safeResourceManager.GetString("FontSizeCombobox.ToolTipText", "Select font size");
    }

    #endregion

    public override void Dispose()
    {
        if (ComboBoxHandleCreatedHandler != null)
        {
            ComboBox.HandleCreated -= ComboBoxHandleCreatedHandler;
            ComboBoxHandleCreatedHandler = null;
        }
        base.Dispose();
    }

    #region Private methods

    private void SetComboBoxWidth()
    {
        // Measuring needs the control's window handle, which is why the call waits for
        // HandleCreated. The width becomes the pixel width of "72" in the combo's font, rounded by
        // Convert.ToInt32.
        using (Graphics g = Graphics.FromHwnd(ComboBox.Handle))
        {
            if (g != null)
            {
                SizeF sizeF = g.MeasureString("72", ComboBox.Font);
                ComboBox.Width = Convert.ToInt32(sizeF.Width);
            }
        }
    }

    private void OnComboBoxHandleCreated(object sender, EventArgs args)
    {
        this.SetComboBoxWidth();
    }

    #endregion

    #region Properties

    public float SelectedSize
    {
        get
        {
            // float.Parse uses the current culture and throws on empty or non-numeric text, for
            // example after SelectedSize has been set to 0.
            return float.Parse(SelectedItemDescription);
        }

        set
        {
            // Zero clears the selection and empties the editor text.
            if (value == 0)
                SelectedItem = null;
            else
            {
                // Convert.ToInt32 rounds half to even. 12 gives 12 with remainder 0, so "12" is
                // selected. 10.5 gives 10 with remainder 0.5, so the text "10.5" is written. 13 is
                // whole but not listed, so it also becomes text. 0.4 rounds to 0, the remainder is
                // NaN, and the value is written as text.
                int roundedSize = Convert.ToInt32(value);
                if (System.Math.IEEERemainder(value, roundedSize) == 0)
                {
                    string item = FindComboBoxItem(roundedSize.ToString());
                    if (item != null)
                    {
                        SelectedItem = item;
                        return;
                    }
                }

                if (ComboBox.EditorResource != null)
                {
                    // Raised while the editor value is written, so listeners can tell through
                    // IsSelecting that the change is programmatic.
                    isSelecting = true;
                    ComboBox.EditorResource.SetEditValue(value.ToString());
                    isSelecting = false;
                }
            }
        }
    }
    #endregion
}
