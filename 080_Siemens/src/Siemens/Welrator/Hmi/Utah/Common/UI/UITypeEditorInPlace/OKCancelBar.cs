/*
 * Extends the OK/Cancel image button bar with an optional advanced-view button and a new-object
 * button, laid out left to right at the start of the bar. Both buttons are created once in the
 * constructor unless the picker is an expanded single-select one. The advanced button also needs
 * either no configuration or a configuration that supports the advanced picker feature. Button
 * clicks are re-raised as AdvancedClick and NewClick with the bar as sender. Toggling
 * AdvancedButtonRequired hides or shows the advanced button and shifts the new-object button into
 * the freed space.
 */
using Siemens.Welrator.Hmi.Utah.Common.Base;
using Siemens.Welrator.Hmi.Utah.Common.UI.Controls;
using Siemens.Welrator.Hmi.Utah.Common.UI.Theme;
using Siemens.Welrator.Hmi.Utah.Framework;
using System.Drawing;
using System.Resources;
using System.Windows.Forms;
using Button = Siemens.Welrator.Hmi.Utah.Common.UI.Controls.Button;

namespace Siemens.Welrator.Hmi.Utah.Common.UI.UITypeEditorInPlace;
internal class OKCancelBar : OKCancelImageButtonBar
{
    private Button advancedButton;

    private Button newObjectButton;

    /// <summary>
    /// Running x position used while laying out the buttons; it is reset to 2 on every layout pass.
    /// </summary>
    private int locationX = 2;

    private int locationY = 1;

    private const int buttonWidth = 58;

    internal const string DefaultViewString = "<<<";

    internal const string AdvancedViewString = ">>>";

    private const int spaceBetweenButtons = 5;

    private const int defaultLocationX = 2;

    /// <summary>
    /// Starts true, so the advanced button, when it is created, stays shown until a caller turns it
    /// off.
    /// </summary>
    private bool advancedButtonRequired = true;

    public event EventHandler AdvancedClick;

    public event EventHandler NewClick;

    public OKCancelBar(ObjectPickerTypes typeOfPicker)
    {
        base.TabStop = true;
        base.TabIndex = 2;
        // Gives the bar's first two existing controls tab positions after the new buttons, whose
        // indices are 6 and 7.
        if (base.Controls.Count > 0)
        {
            if (base.Controls[0] != null)
            {
                base.Controls[0].TabIndex = 8;
            }
            if (base.Controls[1] != null)
            {
                base.Controls[1].TabIndex = 9;
            }
        }
        // For an expanded single-select picker no buttons are created, and both button fields stay
        // null. The properties below then only store their values.
        if (typeOfPicker != ObjectPickerTypes.ExpandedSingleSelect)
        {
            InitializeButtons();
            SetAutotestIDs();
        }
    }

    public bool AdvancedButtonRequired
    {
        get => advancedButtonRequired;
        // Stores the flag even when no advanced button exists, so the getter reports what was
        // requested rather than the button's state.
        set
        {
            advancedButtonRequired = value;
            UpdateButton(advancedButton, value);
        }
    }

    public Button NewObjectButton
    {
        get => newObjectButton;
        set => newObjectButton = value;
    }

    public Button AdvancedButton
    {
        get => advancedButton;
        set => advancedButton = value;
    }

    /// <summary>
    /// Detaches the click handlers attached in InitializeButtons before the base disposal runs.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
        if (disposing)
        {
            if (newObjectButton != null)
            {
                newObjectButton.Click -= NewObjectButton_Click;
            }
            if (advancedButton != null)
            {
                advancedButton.Click -= AdvancedButton_Click;
            }
        }
        base.Dispose(disposing);
    }

    /// <summary>
    /// Forwards the click with the bar, not the button, as sender; nothing happens when no handler
    /// is attached.
    /// </summary>
    private void AdvancedButton_Click(object sender, EventArgs args)
    {
        if (AdvancedClick != null)
        {
            AdvancedClick(this, args);
        }
    }

    private void NewObjectButton_Click(object sender, EventArgs args)
    {
        if (NewClick != null)
        {
            NewClick(this, args);
        }
    }

    /// <summary>
    /// A null button is skipped, but the layout is redone either way.
    /// </summary>
    private void UpdateButton(Button b, bool state)
    {
        if (b != null)
        {
            b.Visible = state;
        }
        UpdateLocations();
    }

    /// <summary>
    /// Places the visible buttons from x = 2, each 5 pixels after the previous one, all at y = 1.
    /// With the 58-pixel advanced button visible, the new-object button lands at x = 2 + 58 + 5 =
    /// 65. With it hidden, the new-object button moves to x = 2.
    /// </summary>
    private void UpdateLocations()
    {
        locationX = 2;
        if (advancedButton != null && advancedButton.Visible)
        {
            advancedButton.Location = new Point(locationX, locationY);
            locationX += advancedButton.Width + 5;
        }
        if (newObjectButton != null && newObjectButton.Visible)
        {
            newObjectButton.Location = new Point(locationX, locationY);
        }
    }

    private void SetAutotestIDs()
    {
        if (newObjectButton != null)
        {
            newObjectButton.SetAutotestId("0CE84D80-568C-4a35-A08B-2F33406D924E");
        }
        if (advancedButton != null)
        {
            advancedButton.SetAutotestId("8ED7FA68-EB4A-4d2b-9D7D-30C349A62D57");
        }
    }

    /// <summary>
    /// Only the advanced button's creation depends on the configuration; the new-object button is
    /// always created here. Each button is one pixel shorter than the bar's height as read at this
    /// point.
    /// </summary>
    private void InitializeButtons()
    {
        newObjectButton = new Button();
        IConfiguration configuration = UtahApplication.Configuration;
        if (configuration == null || configuration.IsFeatureSupported(Feature.ObjectPickerAdvanced))
        {
            advancedButton = new Button();
            advancedButton.BackColor = SystemColors.Control;
            advancedButton.FlatStyle = FlatStyle.Flat;
            advancedButton.Name = "advancedButton";
            advancedButton.Size = new Size(58, base.Height - 1);
            advancedButton.TabIndex = 6;
            advancedButton.Text = "<<<";
            advancedButton.Font = new Font(FontMetrics.ApplicationFont, FontStyle.Regular);
            advancedButton.Click += AdvancedButton_Click;
            base.Controls.Add(advancedButton);
        }
        newObjectButton.BackColor = SystemColors.Control;
        newObjectButton.FlatStyle = FlatStyle.Flat;
        newObjectButton.Name = "newObjectButton";
        newObjectButton.Size = new Size(58, base.Height - 1);
        newObjectButton.TabIndex = 7;
        // The new-object caption comes from the resources of the object picker drop-down, under
        // the key ButtonNew.Text.
        ResourceManager resourceManager = new ResourceManager(typeof(ObjectPickerDropDown));
        if (resourceManager != null)
        {
            newObjectButton.Text = resourceManager.GetString("ButtonNew.Text");
        }
        else
        {
            newObjectButton.Text = "New (localizable res. missing)";
        }
        UpdateLocations();
        newObjectButton.Font = new Font(FontMetrics.ApplicationFont, FontStyle.Regular);
        newObjectButton.Click += NewObjectButton_Click;
        base.Controls.Add(newObjectButton);
    }
}
