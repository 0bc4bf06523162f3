using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using Siemens.Welrator.Hmi.Utah.Common.Base;

namespace Siemens.Welrator.Hmi.Utah.Common.UI.UITypeEditorLibrary
{
    /// <summary>
    /// Members are declared only; whoever implements this decides the font data shown and the
    /// preview text per character set.
    /// </summary>
    public interface IFontDialogAdapter
    {
        /// <summary>
        /// Returns all font families.
        /// </summary>
        ICollection FontFamilies { get; }

        /// <summary>
        /// Sets the combobox in the script tab.
        /// </summary>
        /// <param name="combobox"></param>
        void SetScriptComoboBox(ComboBox combobox);

        /// <summary>
        /// Sets the combobox after selecting new font and font family.
        /// </summary>
        /// <param name="combobox">The combobox to set.</param>
        /// <param name="fontfamily">The new font familiy.</param>
        /// <param name="style">The new font style.</param>
        /// <param name="indexToSelect">The new index to select.</param>
        /// <returns>Returns true if the font pereview has changed, false else.</returns>
        bool SetScriptComboBoxAfterSelection(ComboBox combobox, FontFamily fontfamily, FontStyle style, ref int indexToSelect);

        /// <summary>
        /// Returns the test string for the perview.
        /// </summary>
        /// <param name="charset">The char set.</param>
        /// <returns>Returns the pereview string stored in the TextsBundle.</returns>
        string GetPerviewString(byte charset);

        /// <summary>
        /// Returns a bit field with the supported font styles.
        /// </summary>
        /// <returns>A bit field with the supported font styles.</returns>
        FontStyle GetSupportedFontStyles();

        /// <summary>
        /// Returns the font object properties
        /// </summary>
        FontObjectPropertiesAttribute FontObjectProperties { get; }
    }
}
