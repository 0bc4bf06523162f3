using Siemens.Welrator.Hmi.Utah.Common;
using Siemens.Welrator.Hmi.Utah.Common.Base;
using Siemens.Welrator.Hmi.Utah.Common.Services;
using Siemens.Welrator.Hmi.Utah.Common.UI.Controls.Bar;
using System;

namespace Siemens.Welrator.Hmi.Utah.Text;

/// <summary>
/// This class encapsulates the ComboBoxes of the FontSnapIn. The derived class FontFamilyComboBox is used
/// for the font family selection and FontSizeComboBox is used for the font size selection.
/// </summary>
internal abstract class FontSnapInComboBox : IDisposable, IHmiHelpObjectSupport
{
    #region Fields

    private IContext context = null;
    private RepositoryItemComboBoxX combobox = new RepositoryItemComboBoxX();
    /// <summary>
    /// Set around programmatic selection changes so handlers can ignore them.
    /// </summary>
    protected bool isSelecting = false;

    #endregion

    #region Constructor

    /// <summary>
    /// Initializes a new instance of the <see cref="FontSnapInComboBox"/> class.
    /// </summary>
    /// <param name="context">The <see cref="IContext"/> of the ComboBox.</param>
    public FontSnapInComboBox(IContext context)
    {
        this.context = context;
        // Virtual call from the constructor: derived Initialize runs before the derived
        // constructor body.
        Initialize();
    }

    #endregion

    #region Abstract members

    /// <summary>
    /// Called when help key is needed. The derived class must implement its own logic to provide the help key.
    /// <para>see also <seealso cref="IHmiHelpObjectSupport"/> for more details.</para>
    /// </summary>
    /// <param name="sender">The object that requests the help.</param>
    /// <param name="ptMouse">The mouse position.</param>
    /// <returns>The help key as string.</returns>
    public abstract string GetHelpKey(object sender, System.Drawing.Point ptMouse);

    /// <summary>
    /// Called when help string is needed. The derived class must implement its own logic to provide the help string.
    /// <para>see also <seealso cref="IHmiHelpObjectSupport"/> for more details.</para>
    /// </summary>
    /// <param name="sender">The object that requests the help.</param>
    /// <param name="ptMouse">The mouse position.</param>
    /// <returns>The help string as string.</returns>
    public abstract string GetHelpString(object sender, System.Drawing.Point ptMouse);
    #endregion

    #region Properties

    public bool IsSelecting
    {
        get
        {
            return this.isSelecting;
        }
    }

    /// <summary>
    /// Falls back to the typed edit value when no list item matches, for example a size of 10.5.
    /// </summary>
    public string SelectedItemDescription
    {
        get
        {
            if (SelectedItem != null)
                return SelectedItem;

            if (combobox.EditorResource != null)
                return combobox.EditorResource.GetEditValue() as string;

            return System.String.Empty;
        }

        set
        {
            string item = FindComboBoxItem(value);
            if (item != null)
            {
                SelectedItem = item;
            }
            else
            {
                isSelecting = true;
                combobox.SelectedItem = null;
                if (combobox.EditorResource != null)
                    combobox.EditorResource.SetEditValue(value ?? string.Empty);
                isSelecting = false;
            }
        }
    }

    public bool Enabled
    {
        get
        {
            return this.combobox.Enabled;
        }
        set
        {
            this.combobox.Enabled = value;
        }
    }

    public RepositoryItemComboBoxX ComboBox
    {
        get
        {
            return combobox;
        }
    }
    #endregion

    public virtual void Dispose()
    {
        this.combobox.Dispose();
    }

    #region Private properties

    /// <summary>
    /// Public despite the region name; setting null clears the edit text but leaves the combo's
    /// SelectedItem unchanged.
    /// </summary>
    public string SelectedItem
    {
        get
        {
            return combobox.SelectedItem as string;
        }

        set
        {
            // Raised for the whole setter so both the item and the edit value change count as
            // programmatic.
            isSelecting = true;
            if (value != null)
            {
                combobox.SelectedItem = value;
                if (combobox.EditorResource != null)
                    combobox.EditorResource.SetEditValue(value);
            }
            else
            {
                if (combobox.EditorResource != null)
                    combobox.EditorResource.SetEditValue(string.Empty);
            }
            isSelecting = false;
        }
    }

    protected int SelectedIndex
    {
        get
        {
            return combobox.SelectedIndex;
        }
        set
        {
            isSelecting = true;
            combobox.SelectedIndex = value;
            isSelecting = false;
        }
    }

    protected IContext Context
    {
        get
        {
            return context;
        }
    }
    #endregion

    #region Private methods

    /// <summary>
    /// Gets the <see cref="IDeviceFontService"/> from the context of <paramref name="hmiObj"/>.
    /// </summary>
    protected IDeviceFontService DeviceFontService(IHmiObject hmiObj)
    {
        // Uses the object's own context, not the combo's, so each device's service answers for
        // that device.
        return hmiObj.Context.GetService(typeof(IDeviceFontService)) as IDeviceFontService;
    }

    /// <summary>
    /// Finds the item in the comboxbox that corresponds to the parameter <paramref name="text"/>. Returns <c>null</c> 
    /// if the item is not found.
    /// </summary>
    /// <param name="text">The item text to find.</param>
    /// <returns>The found item or <c>null</c> if not found.</returns>
    protected string FindComboBoxItem(string text)
    {
        // Exact, case-sensitive match; the first equal item is returned.
        foreach (string item in combobox.Items)
            if (item == text)
                return item;

        return null;
    }

    /// <summary>
    /// Initializes the ComboBoxes with the possible values. The derived classes can implement their own logic.
    /// </summary>
    protected virtual void Initialize()
    {
    }
    #endregion

    #region IHmiHelpObjectSupport Members

    public HelpSupportType GetSupportType()
    {
        return HelpSupportType.ToolTipSupport;
    }

    public string HelpFile(object sender)
    {
        return null;
    }

    public string GetActualValue(object sender, string key)
    {
        return null;
    }

    public System.Drawing.Rectangle GetHelpObjectRectangle(object sender)
    {
        return combobox.ClientRectangle;
    }
    #endregion
}
