namespace Siemens.Welrator.Hmi.Utah.Common.UI.UITypeEditorLibrary
{
	using Siemens.Welrator.Hmi.Utah.Common.Base;
	using Siemens.Welrator.Hmi.Utah.Common.Utils.TextsAndFonts;
	using System.Collections;
	using System.Windows.Forms;
	using System.Drawing.Text;
	using System.Drawing;

	/// <summary>
	/// Adapter for the plain font dialog: all installed families, any script the chosen font
	/// offers, and the four basic styles.
	/// </summary>
	public class GeneralFontAdapter : IFontDialogAdapter
	{
		public FontObjectPropertiesAttribute FontObjectProperties
		{ 
			get;
			protected set;
		}

		/// <summary>
		/// FontFamily collection
		/// </summary>
		public ICollection FontFamilies
		{
			get
			{
				// A new InstalledFontCollection is built on every read, so fonts installed while
				// the designer runs show up on the next read.
				using (InstalledFontCollection installedFonts = new InstalledFontCollection())
				{
					return installedFonts.Families;
				}
			}
		}

		/// <summary>
		/// This method will disable Script combobox
		/// </summary>
		public void SetScriptComoboBox(System.Windows.Forms.ComboBox combobox)
		{
			combobox.Enabled = false;
		}

		/// <summary>
		/// If the fontfamily was selected, the script returned should be set into Script combobox
		/// </summary>
		public bool SetScriptComboBoxAfterSelection(System.Windows.Forms.ComboBox combobox, FontFamily fontfamily, System.Drawing.FontStyle style, ref int indexToSelect)
		{
			// Items are cleared first so the list holds only the scripts of the newly chosen
			// family and style.
			combobox.Items.Clear();
			foreach(FontCharSet fc in FontAPI.GetFontScript(fontfamily, style))
			{
				combobox.Items.Add(fc);
			}

			// Returning true tells the caller the script list was rebuilt for this selection.
			return true;
		}

		//for front dialog, this return the preview string used to show the new selected language
		private const string Western = "AaBbYyZz";
		/// <summary>
		/// The charset is ignored, so the preview is always the same Latin sample text.
		/// </summary>
		public string GetPerviewString(byte charset)
		{
			return Western;
		}

		//get the style supported
		public virtual System.Drawing.FontStyle GetSupportedFontStyles()
		{
			return System.Drawing.FontStyle.Regular
				| System.Drawing.FontStyle.Bold
				| System.Drawing.FontStyle.Italic
				| System.Drawing.FontStyle.Underline;
		}

	}
}
