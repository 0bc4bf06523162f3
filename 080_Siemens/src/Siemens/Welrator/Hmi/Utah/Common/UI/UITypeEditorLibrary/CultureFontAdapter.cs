/*
 * Supplies a font dialog with the font families and script of one culture. Reading FontFamilies
 * builds a CultureFontCollection for the stored culture and caches its FontCharSet in a protected
 * field. SetScriptComoboBox then puts that charset into a disabled, single-entry script box. So
 * FontFamilies must be read before the script box is filled, or the box receives whatever
 * fontCharSet already holds. The preview string is the culture's native name, and Regular, Bold,
 * Italic and Underline are offered.
 */
namespace Siemens.Welrator.Hmi.Utah.Common.UI.UITypeEditorLibrary
{
	using Siemens.Welrator.Hmi.Utah.Common.Base;
	using Siemens.Welrator.Hmi.Utah.Common.Utils.TextsAndFonts;
	using System.Collections;
	using System.Globalization;
	using System.Drawing;
	

	public class CultureFontAdapter: IFontDialogAdapter
	{
		public FontObjectPropertiesAttribute FontObjectProperties
		{ 
			get;
			protected set;
		}

		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1051:DoNotDeclareVisibleInstanceFields")]
		protected CultureInfo cultureInfo;

		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1051:DoNotDeclareVisibleInstanceFields")]
		protected FontCharSet fontCharSet;

		/// <summary>
		/// Constructor
		/// </summary>
		protected CultureFontAdapter()
		{
		}

		/// <summary>
		/// Constructor
		/// </summary>
		public CultureFontAdapter(CultureInfo cultureinfo)
		{
			cultureInfo = cultureinfo;
		}

		/// <summary>
		/// FontFamily collection
		/// </summary>
		virtual public ICollection FontFamilies
		{
			get
			{
				CultureFontCollection cfc = new CultureFontCollection(cultureInfo);
				// This class sets fontCharSet only here; the subclasses that override FontFamilies
				// set it in their constructors instead.
				fontCharSet = cfc.FontCharSet;

				return cfc.Families;
			}
		}

		/// <summary>
		/// SetScriptComboBox
		/// </summary>
		virtual public void SetScriptComoboBox(System.Windows.Forms.ComboBox combobox)
		{
			combobox.Enabled = false;
			combobox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			combobox.Items.Add(fontCharSet);
			// The box holds exactly one item, so index 0 is always the culture's charset.
			combobox.SelectedIndex = 0;
		}

		/// <summary>
		/// SetScriptComboBoxAfterSelection
		/// </summary>
		virtual public bool SetScriptComboBoxAfterSelection(System.Windows.Forms.ComboBox combobox, FontFamily fontfamily, System.Drawing.FontStyle style, ref int indexToSelect)
		{
			// Returns false without touching the box or indexToSelect; the subclasses override
			// this to pick an index and return true.
			return false;
		}

		//for front dialog, this return the preview string used to show the new selected language

		/// <summary>
		/// GetPerviewString
		/// </summary>
		virtual public string GetPerviewString(byte charset)
		{
			// The charset argument is ignored, so every charset shows the culture's native name;
			// cultureInfo must be non-null here.
			return cultureInfo.NativeName;
		}

		//get the style supported
		/// <summary>
		/// GetSupportedFontStyles
		/// </summary>
		virtual public System.Drawing.FontStyle GetSupportedFontStyles()
		{
			return System.Drawing.FontStyle.Regular
				| System.Drawing.FontStyle.Bold
				| System.Drawing.FontStyle.Italic
				| System.Drawing.FontStyle.Underline;
		}
	}
}
