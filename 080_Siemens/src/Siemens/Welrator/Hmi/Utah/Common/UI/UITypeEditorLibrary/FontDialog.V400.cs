/*
 * A modal font picker: a family list, a style list and a size list, underline and strikeout check
 * boxes, a script combo box, and a preview label whose Font is the working result. The adapter
 * passed at construction decides which families, styles, size range, script entries and preview
 * text are offered. Construction fills the size and family lists, but the family, style and size
 * lists get no change handlers until the ResultFont setter runs. After that, each change rebuilds
 * the preview through SetFont, and the ResultFont getter reads that preview font back.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Text;
using System.ComponentModel.Design;
using System.Windows.Forms;
using System.Collections;
using System.Globalization;
using System.Runtime.InteropServices;
using System.Linq;
using System.Collections.Generic;

using Siemens.Welrator.Hmi.Utah.Common.UI.Controls;
using Siemens.Welrator.Hmi.Utah.Text;
using Siemens.Welrator.Hmi.Utah.Common.Base;
using Siemens.Welrator.Hmi.Utah.Common.Utils.TextsAndFonts;
using Siemens.Welrator.Hmi.Utah.SystemDiagnosis;

namespace Siemens.Welrator.Hmi.Utah.Common.UI.UITypeEditorLibrary
{
	/// <summary>
	/// Summary description for FontDialog.
	/// </summary>
	public class FontDialog : global::Siemens.Welrator.Hmi.Utah.Common.UI.Controls.UTAHForm
	{
		private const string HmiDebugCategory = "FontDialog";

		private TextListBox fontFamilyBox;
		private TextListBox fontStyleBox;
		private TextListBox fontSizeBox;
		private GroupPanel effectGroupBox;
		private GroupPanel sampleGroupBox;
		private global::Siemens.Welrator.Hmi.Utah.Common.UI.Controls.CheckBox checkBoxUnderLine;
		private global::Siemens.Welrator.Hmi.Utah.Common.UI.Controls.CheckBox checkBoxStrikeOut;
		private global::Siemens.Welrator.Hmi.Utah.Common.UI.Controls.Label labelPreview;
		private global::Siemens.Welrator.Hmi.Utah.Common.UI.Controls.Label labelScript;
		private global::Siemens.Welrator.Hmi.Utah.Common.UI.Controls.ComboBox comboBoxScript;
		/// <summary>
		/// Combo item that SetFont last built the preview with; OnScriptChanged compares references
		/// against it to skip rebuilding for the same item.
		/// </summary>
		private System.Object currentScript;

		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		/// <summary>
		/// Kept in fields so the exact delegate instances can be detached and reattached. They stay
		/// null until the ResultFont setter runs, which is why Dispose tests them first.
		/// </summary>
		private EventHandler FontStyleChangedHandler;
		private EventHandler FontSizeChangedHandler;
		private EventHandler FontFamilyChangedHandler;
        private global::Siemens.Welrator.Hmi.Utah.Common.UI.Controls.Button buttonOK;
        private global::Siemens.Welrator.Hmi.Utah.Common.UI.Controls.Button buttonCancel;
		
		/// <summary>
		/// Created and subscribed once by InitializeScriptCombobox; non-null means the combo box
		/// already has the handler, so it is never added twice.
		/// </summary>
		private EventHandler ScriptChangedHandler;
		/// <summary>
		/// Turns FontStyle values into the display strings used for the style list and check box
		/// captions, and parses the selected list text back in the FontStyle property.
		/// </summary>
		private FontStyleConverter converter = new FontStyleConverter();
		private string lastFontFamily = string.Empty;
		private string lastFontStyle = string.Empty;
		private IFontDialogAdapter iFontDialogAdapter;
		/// <summary>
		/// Point size SetFont builds from. It is set by the size list handler or the ResultFont
		/// setter, and SetFont does nothing while it is zero or less, as it is right after
		/// construction.
		/// </summary>
		private float selectedSize;
		private int lastFontSize;
		/// <summary>
		/// Default Constructor Generic Font
		/// </summary>
		public FontDialog() : this(new GeneralFontAdapter())
		{
			;
		}

		/// <summary>
		/// Constructor needed for CultureInfo
		/// </summary>
		/// <param name="cultureInfo">CultureInfo for Font lookup</param>
		// ReSharper disable once UnusedMember.Global
		public FontDialog(CultureInfo cultureInfo) : this(new CultureFontAdapter(cultureInfo))
		{
			;
		}

		/// <summary>
		/// Constructor needed for Hmi Device folder where the fotn is stored in.
		/// </summary>
		/// <param name="iFontDialogAdapter">IFontDialogAdapter Interface for Getting and Setting the widget fonts</param>
		public FontDialog(IFontDialogAdapter iFontDialogAdapter)
		{
			// Stored before InitCommon, which reads it; a null adapter is replaced there by
			// GeneralFontAdapter.
			this.iFontDialogAdapter = iFontDialogAdapter;
			InitCommon();
			// Must follow InitCommon, because it reaches into the TextBox and ListBox parts of
			// controls that InitializeComponent creates.
			this.SetAutotestIds();
		}

		/// <summary>
		/// Gets and Sets the ResultFont, the ResultFont is current selected font in the dialog
		/// </summary>
		public Font ResultFont
		{
			get
			{
				// The preview font is returned unchanged when the typed size fails to parse,
				// clamps to the same value, or already equals the preview size.
				Font currentFont = labelPreview.Font;

				try
				{
					// to support floating point size
					float newFontSize = float.Parse(fontSizeBox.TextBox.Text);

					// range check the font size to ensure the new font size is within the min and max range restriction
					var fontProperties = iFontDialogAdapter.FontObjectProperties;
					if (fontProperties != null)
					{
						// Where MinFontSize is greater than MaxFontSize, MaxFontSize wins. Example: a
						// typed 100 with a range of 8..72 becomes 72.
						newFontSize = Math.Min(Math.Max(newFontSize, fontProperties.MinFontSize), fontProperties.MaxFontSize);
					}

					// only font size has been changed from the current labelPreview font
					if (newFontSize != float.NaN && newFontSize != 0 && newFontSize != currentFont.Size)
					{
						// Only the size changes, and it is rounded to a whole number, e.g. a typed
						// 10.6 gives 11. Family, style, unit, charset and vertical flag are copied
						// from the preview font.
						return FontGenerator.GenerateFont(
							currentFont.FontFamily.Name, 
							Convert.ToInt32(Math.Round(newFontSize)), 
							currentFont.Style, 
							currentFont.Unit, 
							currentFont.GdiCharSet, 
							currentFont.GdiVerticalFont);
					}

				}
				catch (OutOfMemoryException)
				{
					throw;
				}
				catch (SystemException ex)
				{
					ErrorService.AddMessageToLogFile(this, ex);
				}
				return currentFont;
			}
			set
			{
            	// A null value skips all of this and only rewires the list handlers. On a second
            	// call, the handlers attached by the first call are still live during these
            	// selections, so they fire the change handlers too.
            	if (value != null)
            	{
            		// If the family is not in the list, the current family selection stays.
            		int index = fontFamilyBox.ListBox.FindStringExact(value.Name);
            		// did font match
            		if (index != -1)
            		{
            			fontFamilyBox.ListBox.SelectedIndex = index;
            		}	
            		
            		int fontSize = Convert.ToInt32(value.Size);
            		// Convert.ToInt32 rounds to the nearest even number, so 12.0 gives 12 with
            		// remainder 0, while 10.5 gives 10 with remainder 0.5. A size that rounds to 0
            		// yields NaN, not 0, and takes the text path.
            		double fractFontSize = Math.IEEERemainder(value.Size, fontSize);
            		// if floating point check if size is in font size list
            		bool match = false;
            		if (fractFontSize == 0)
            		{
            			index = -1;
            			index = fontSizeBox.ListBox.FindStringExact(fontSize.ToString());
            			if (index != -1)
            			{
            				match = true;
            				// A whole size found in the list is selected there, e.g. 12 matches
            				// the entry "12".
            				fontSizeBox.ListBox.SelectedIndex = index;
            			}
            		}

            		// if no exact match possible, set the value as it is
            		if (!match)
            		{
            			// Sizes the list cannot show, e.g. 10.5 or 100, go only into the text box;
            			// the list selection is left as it was.
            			fontSizeBox.TextBox.Text = Convert.ToString(value.Size);
            		}

            		// The exact float is kept, so the preview uses 10.5 even though no list entry
            		// matches it.
            		selectedSize = value.Size;

            		// get font style if possible
            		InitializeFontStyleBox(value.FontFamily);
					
					//Bold and Italic filter
					FontStyle actFontStyle = FontStyle.Regular;
					// Underline and strikeout are left out here because the style list holds only
					// Regular, Bold, Italic and the Bold Italic entry; those two flags map to the
					// check boxes.
					if (value.Bold && value.Italic)
					{
						actFontStyle = FontStyle.Bold | FontStyle.Italic;
					}
					else if (value.Bold)
					{
						actFontStyle = FontStyle.Bold;
					}
					else if (value.Italic)
					{
						actFontStyle = FontStyle.Italic;
					}

					// The lookup text is built with the converter and the current culture, exactly
					// as InitializeFontStyleBox builds the list entries, so an exact match is
					// possible.
					index = fontStyleBox.ListBox.FindStringExact(converter.ConvertToString(null, CultureInfo.CurrentCulture, actFontStyle));
					if (index != -1)
					{
						fontStyleBox.ListBox.SelectedIndex = index;
					}			

            		// A check box is only ticked while enabled, i.e. when the adapter supports
            		// that effect. It is never cleared here, so a font without underline keeps an
            		// earlier tick.
            		if (value.Underline && checkBoxUnderLine.Enabled == true)
            		{
            			checkBoxUnderLine.Checked = true;
            		}
            		if (value.Strikeout && checkBoxStrikeOut.Enabled == true)
            		{
            			checkBoxStrikeOut.Checked = true;
            		}
            		// Script selection starts at index 0 and the adapter may move it. SetFont then
            		// builds the preview from everything set above.
            		index = 0;
            		InitializeScriptCombobox(ref index, value.FontFamily);
            		SetFont();              		            		      
            	}

			    FontStyleChangedHandler = this.OnFontStyleChanged;
				FontSizeChangedHandler = this.OnFontSizeChanged;
				FontFamilyChangedHandler = this.OnListFontSelectionChanged;

				// Removing before adding leaves exactly one subscription per list, however often
				// the setter runs. Removing a delegate that was never added has no effect.
				fontSizeBox.ListBox.SelectedValueChanged -= FontSizeChangedHandler;
				fontFamilyBox.ListBox.SelectedValueChanged -= FontFamilyChangedHandler;
				fontStyleBox.ListBox.SelectedValueChanged -= FontStyleChangedHandler;

            	fontSizeBox.ListBox.SelectedValueChanged += FontSizeChangedHandler;
            	fontFamilyBox.ListBox.SelectedValueChanged += FontFamilyChangedHandler;
            	fontStyleBox.ListBox.SelectedValueChanged += FontStyleChangedHandler;
            }
		}

		/// <summary>
		/// init method for all constructors at the operation forms
		/// </summary>
		private void InitCommon()
		{
			if (iFontDialogAdapter == null)
			{
				iFontDialogAdapter = new GeneralFontAdapter();
			}

			// Controls must exist before the size and family lists are filled. Selecting the first
			// family there fires nothing, because no family handler is attached yet.
			InitializeComponent();
			InitFontSizeBox();
			// These overwrite the resource captions with the converter's text for the two effects.
			checkBoxStrikeOut.Text = converter.ConvertToString(FontStyle.Strikeout);
			checkBoxUnderLine.Text = converter.ConvertToString(FontStyle.Underline);

			//CenterToScreen doesn't really work (must be an issue with Window sizing/handle allocation)
			// eplicite set StartPosition for each dialog
			StartPosition = FormStartPosition.CenterParent;
			
			//building font family box
			InitFontFamilyBox(iFontDialogAdapter.FontFamilies);
			// The adapter fills the script combo box once, before any family has been chosen.
			iFontDialogAdapter.SetScriptComoboBox(comboBoxScript);
		}


		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// The stored list handlers are detached only if the ResultFont setter created them;
			// the check box handlers come from InitializeComponent.
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
				//delete event handler
				if (FontFamilyChangedHandler != null)
				{
					fontFamilyBox.ListBox.SelectedValueChanged -= FontFamilyChangedHandler;
					FontFamilyChangedHandler = null;
				}	
				if (FontSizeChangedHandler != null)
				{
					fontSizeBox.ListBox.SelectedValueChanged -= FontSizeChangedHandler;
					FontSizeChangedHandler = null;
				}

				if (FontStyleChangedHandler != null)
				{
					fontStyleBox.ListBox.SelectedValueChanged -= FontStyleChangedHandler;
					FontStyleChangedHandler = null;
				}	
		
				this.checkBoxUnderLine.CheckedChanged -= OnUnderLineChecked;
				this.checkBoxStrikeOut.CheckedChanged -= OnStrikeOutChanged;				
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(FontDialog));
            this.fontFamilyBox = new Siemens.Welrator.Hmi.Utah.Common.UI.Controls.TextListBox();
            this.fontStyleBox = new Siemens.Welrator.Hmi.Utah.Common.UI.Controls.TextListBox();
            this.fontSizeBox = new Siemens.Welrator.Hmi.Utah.Common.UI.Controls.TextListBox();
            this.effectGroupBox = new Siemens.Welrator.Hmi.Utah.Common.UI.Controls.GroupPanel();
            this.checkBoxStrikeOut = new Siemens.Welrator.Hmi.Utah.Common.UI.Controls.CheckBox();
            this.checkBoxUnderLine = new Siemens.Welrator.Hmi.Utah.Common.UI.Controls.CheckBox();
            this.sampleGroupBox = new Siemens.Welrator.Hmi.Utah.Common.UI.Controls.GroupPanel();
            this.labelPreview = new Siemens.Welrator.Hmi.Utah.Common.UI.Controls.Label();
            this.comboBoxScript = new Siemens.Welrator.Hmi.Utah.Common.UI.Controls.ComboBox();
            this.labelScript = new Siemens.Welrator.Hmi.Utah.Common.UI.Controls.Label();
            this.buttonOK = new Siemens.Welrator.Hmi.Utah.Common.UI.Controls.Button();
            this.buttonCancel = new Siemens.Welrator.Hmi.Utah.Common.UI.Controls.Button();
            this.effectGroupBox.SuspendLayout();
            this.sampleGroupBox.SuspendLayout();
            this.SuspendLayout();
            // 
            // fontFamilyBox
            // 
            this.fontFamilyBox.AccessibleDescription = ((string)(resources.GetObject("fontFamilyBox.AccessibleDescription")));
            this.fontFamilyBox.AccessibleName = ((string)(resources.GetObject("fontFamilyBox.AccessibleName")));
            this.fontFamilyBox.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("fontFamilyBox.Anchor")));
            this.fontFamilyBox.AutoScroll = ((bool)(resources.GetObject("fontFamilyBox.AutoScroll")));
            this.fontFamilyBox.AutoScrollMargin = ((System.Drawing.Size)(resources.GetObject("fontFamilyBox.AutoScrollMargin")));
            this.fontFamilyBox.AutoScrollMinSize = ((System.Drawing.Size)(resources.GetObject("fontFamilyBox.AutoScrollMinSize")));
            this.fontFamilyBox.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("fontFamilyBox.BackgroundImage")));
            this.fontFamilyBox.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("fontFamilyBox.Dock")));
            this.fontFamilyBox.Enabled = ((bool)(resources.GetObject("fontFamilyBox.Enabled")));
            this.fontFamilyBox.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("fontFamilyBox.ImeMode")));
            this.fontFamilyBox.LabelText = resources.GetString("fontFamilyBox.LabelText");
            this.fontFamilyBox.Location = ((System.Drawing.Point)(resources.GetObject("fontFamilyBox.Location")));
            this.fontFamilyBox.Name = "fontFamilyBox";
            this.fontFamilyBox.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("fontFamilyBox.RightToLeft")));
            this.fontFamilyBox.Size = ((System.Drawing.Size)(resources.GetObject("fontFamilyBox.Size")));
            this.fontFamilyBox.TabIndex = ((int)(resources.GetObject("fontFamilyBox.TabIndex")));
            this.fontFamilyBox.Visible = ((bool)(resources.GetObject("fontFamilyBox.Visible")));
            // 
            // fontStyleBox
            // 
            this.fontStyleBox.AccessibleDescription = ((string)(resources.GetObject("fontStyleBox.AccessibleDescription")));
            this.fontStyleBox.AccessibleName = ((string)(resources.GetObject("fontStyleBox.AccessibleName")));
            this.fontStyleBox.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("fontStyleBox.Anchor")));
            this.fontStyleBox.AutoScroll = ((bool)(resources.GetObject("fontStyleBox.AutoScroll")));
            this.fontStyleBox.AutoScrollMargin = ((System.Drawing.Size)(resources.GetObject("fontStyleBox.AutoScrollMargin")));
            this.fontStyleBox.AutoScrollMinSize = ((System.Drawing.Size)(resources.GetObject("fontStyleBox.AutoScrollMinSize")));
            this.fontStyleBox.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("fontStyleBox.BackgroundImage")));
            this.fontStyleBox.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("fontStyleBox.Dock")));
            this.fontStyleBox.Enabled = ((bool)(resources.GetObject("fontStyleBox.Enabled")));
            this.fontStyleBox.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("fontStyleBox.ImeMode")));
            this.fontStyleBox.LabelText = resources.GetString("fontStyleBox.LabelText");
            this.fontStyleBox.Location = ((System.Drawing.Point)(resources.GetObject("fontStyleBox.Location")));
            this.fontStyleBox.Name = "fontStyleBox";
            this.fontStyleBox.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("fontStyleBox.RightToLeft")));
            this.fontStyleBox.Size = ((System.Drawing.Size)(resources.GetObject("fontStyleBox.Size")));
            this.fontStyleBox.TabIndex = ((int)(resources.GetObject("fontStyleBox.TabIndex")));
            this.fontStyleBox.Visible = ((bool)(resources.GetObject("fontStyleBox.Visible")));
            // 
            // fontSizeBox
            // 
            this.fontSizeBox.AccessibleDescription = ((string)(resources.GetObject("fontSizeBox.AccessibleDescription")));
            this.fontSizeBox.AccessibleName = ((string)(resources.GetObject("fontSizeBox.AccessibleName")));
            this.fontSizeBox.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("fontSizeBox.Anchor")));
            this.fontSizeBox.AutoScroll = ((bool)(resources.GetObject("fontSizeBox.AutoScroll")));
            this.fontSizeBox.AutoScrollMargin = ((System.Drawing.Size)(resources.GetObject("fontSizeBox.AutoScrollMargin")));
            this.fontSizeBox.AutoScrollMinSize = ((System.Drawing.Size)(resources.GetObject("fontSizeBox.AutoScrollMinSize")));
            this.fontSizeBox.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("fontSizeBox.BackgroundImage")));
            this.fontSizeBox.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("fontSizeBox.Dock")));
            this.fontSizeBox.Enabled = ((bool)(resources.GetObject("fontSizeBox.Enabled")));
            this.fontSizeBox.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("fontSizeBox.ImeMode")));
            this.fontSizeBox.LabelText = resources.GetString("fontSizeBox.LabelText");
            this.fontSizeBox.Location = ((System.Drawing.Point)(resources.GetObject("fontSizeBox.Location")));
            this.fontSizeBox.Name = "fontSizeBox";
            this.fontSizeBox.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("fontSizeBox.RightToLeft")));
            this.fontSizeBox.Size = ((System.Drawing.Size)(resources.GetObject("fontSizeBox.Size")));
            this.fontSizeBox.TabIndex = ((int)(resources.GetObject("fontSizeBox.TabIndex")));
            this.fontSizeBox.Visible = ((bool)(resources.GetObject("fontSizeBox.Visible")));
            // 
            // effectGroupBox
            // 
            this.effectGroupBox.AccessibleDescription = ((string)(resources.GetObject("effectGroupBox.AccessibleDescription")));
            this.effectGroupBox.AccessibleName = ((string)(resources.GetObject("effectGroupBox.AccessibleName")));
            this.effectGroupBox.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("effectGroupBox.Anchor")));
            this.effectGroupBox.AutoScroll = ((bool)(resources.GetObject("effectGroupBox.AutoScroll")));
            this.effectGroupBox.AutoScrollMargin = ((System.Drawing.Size)(resources.GetObject("effectGroupBox.AutoScrollMargin")));
            this.effectGroupBox.AutoScrollMinSize = ((System.Drawing.Size)(resources.GetObject("effectGroupBox.AutoScrollMinSize")));
            this.effectGroupBox.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("effectGroupBox.BackgroundImage")));
            this.effectGroupBox.BorderStyleFlat = System.Windows.Forms.BorderStyle.None;
            this.effectGroupBox.Controls.AddRange(new System.Windows.Forms.Control[] {
                                                                                          this.checkBoxStrikeOut,
                                                                                          this.checkBoxUnderLine});
            this.effectGroupBox.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("effectGroupBox.Dock")));
            this.effectGroupBox.DrawStyle = Siemens.Welrator.Hmi.Utah.Common.UI.Controls.GroupPanel.Style.HideBorder;
            this.effectGroupBox.Enabled = ((bool)(resources.GetObject("effectGroupBox.Enabled")));
            this.effectGroupBox.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("effectGroupBox.ImeMode")));
            this.effectGroupBox.Location = ((System.Drawing.Point)(resources.GetObject("effectGroupBox.Location")));
            this.effectGroupBox.Name = "effectGroupBox";
            this.effectGroupBox.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("effectGroupBox.RightToLeft")));
            this.effectGroupBox.Size = ((System.Drawing.Size)(resources.GetObject("effectGroupBox.Size")));
            this.effectGroupBox.TabIndex = ((int)(resources.GetObject("effectGroupBox.TabIndex")));
            this.effectGroupBox.Text = resources.GetString("effectGroupBox.Text");
            this.effectGroupBox.Title = resources.GetString("effectGroupBox.Title");
            this.effectGroupBox.TitleAlignment = Siemens.Welrator.Hmi.Utah.Common.UI.Controls.GroupPanel.Alignment.Left;
            this.effectGroupBox.TitleVisible = true;
            this.effectGroupBox.Visible = ((bool)(resources.GetObject("effectGroupBox.Visible")));
            // 
            // checkBoxStrikeOut
            // 
            this.checkBoxStrikeOut.AccessibleDescription = ((string)(resources.GetObject("checkBoxStrikeOut.AccessibleDescription")));
            this.checkBoxStrikeOut.AccessibleName = ((string)(resources.GetObject("checkBoxStrikeOut.AccessibleName")));
            this.checkBoxStrikeOut.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("checkBoxStrikeOut.Anchor")));
            this.checkBoxStrikeOut.Appearance = ((System.Windows.Forms.Appearance)(resources.GetObject("checkBoxStrikeOut.Appearance")));
            this.checkBoxStrikeOut.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("checkBoxStrikeOut.BackgroundImage")));
            this.checkBoxStrikeOut.CheckAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("checkBoxStrikeOut.CheckAlign")));
            this.checkBoxStrikeOut.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("checkBoxStrikeOut.Dock")));
            this.checkBoxStrikeOut.Enabled = ((bool)(resources.GetObject("checkBoxStrikeOut.Enabled")));
            this.checkBoxStrikeOut.FlatStyle = ((System.Windows.Forms.FlatStyle)(resources.GetObject("checkBoxStrikeOut.FlatStyle")));
            this.checkBoxStrikeOut.Image = ((System.Drawing.Image)(resources.GetObject("checkBoxStrikeOut.Image")));
            this.checkBoxStrikeOut.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("checkBoxStrikeOut.ImageAlign")));
            this.checkBoxStrikeOut.ImageIndex = ((int)(resources.GetObject("checkBoxStrikeOut.ImageIndex")));
            this.checkBoxStrikeOut.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("checkBoxStrikeOut.ImeMode")));
            this.checkBoxStrikeOut.Location = ((System.Drawing.Point)(resources.GetObject("checkBoxStrikeOut.Location")));
            this.checkBoxStrikeOut.Name = "checkBoxStrikeOut";
            this.checkBoxStrikeOut.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("checkBoxStrikeOut.RightToLeft")));
            this.checkBoxStrikeOut.Size = ((System.Drawing.Size)(resources.GetObject("checkBoxStrikeOut.Size")));
            this.checkBoxStrikeOut.TabIndex = ((int)(resources.GetObject("checkBoxStrikeOut.TabIndex")));
            this.checkBoxStrikeOut.Text = resources.GetString("checkBoxStrikeOut.Text");
            this.checkBoxStrikeOut.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("checkBoxStrikeOut.TextAlign")));
            this.checkBoxStrikeOut.Visible = ((bool)(resources.GetObject("checkBoxStrikeOut.Visible")));
            this.checkBoxStrikeOut.BackColor = System.Drawing.Color.Empty;
            this.checkBoxStrikeOut.CheckedChanged += new System.EventHandler(this.OnStrikeOutChanged);
            // 
            // checkBoxUnderLine
            // 
            this.checkBoxUnderLine.AccessibleDescription = ((string)(resources.GetObject("checkBoxUnderLine.AccessibleDescription")));
            this.checkBoxUnderLine.AccessibleName = ((string)(resources.GetObject("checkBoxUnderLine.AccessibleName")));
            this.checkBoxUnderLine.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("checkBoxUnderLine.Anchor")));
            this.checkBoxUnderLine.Appearance = ((System.Windows.Forms.Appearance)(resources.GetObject("checkBoxUnderLine.Appearance")));
            this.checkBoxUnderLine.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("checkBoxUnderLine.BackgroundImage")));
            this.checkBoxUnderLine.CheckAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("checkBoxUnderLine.CheckAlign")));
            this.checkBoxUnderLine.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("checkBoxUnderLine.Dock")));
            this.checkBoxUnderLine.Enabled = ((bool)(resources.GetObject("checkBoxUnderLine.Enabled")));
            this.checkBoxUnderLine.FlatStyle = ((System.Windows.Forms.FlatStyle)(resources.GetObject("checkBoxUnderLine.FlatStyle")));
            this.checkBoxUnderLine.Image = ((System.Drawing.Image)(resources.GetObject("checkBoxUnderLine.Image")));
            this.checkBoxUnderLine.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("checkBoxUnderLine.ImageAlign")));
            this.checkBoxUnderLine.ImageIndex = ((int)(resources.GetObject("checkBoxUnderLine.ImageIndex")));
            this.checkBoxUnderLine.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("checkBoxUnderLine.ImeMode")));
            this.checkBoxUnderLine.Location = ((System.Drawing.Point)(resources.GetObject("checkBoxUnderLine.Location")));
            this.checkBoxUnderLine.Name = "checkBoxUnderLine";
            this.checkBoxUnderLine.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("checkBoxUnderLine.RightToLeft")));
            this.checkBoxUnderLine.Size = ((System.Drawing.Size)(resources.GetObject("checkBoxUnderLine.Size")));
            this.checkBoxUnderLine.TabIndex = ((int)(resources.GetObject("checkBoxUnderLine.TabIndex")));
            this.checkBoxUnderLine.Text = resources.GetString("checkBoxUnderLine.Text");
            this.checkBoxUnderLine.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("checkBoxUnderLine.TextAlign")));
            this.checkBoxUnderLine.Visible = ((bool)(resources.GetObject("checkBoxUnderLine.Visible")));
            this.checkBoxUnderLine.BackColor = System.Drawing.Color.Empty;
            this.checkBoxUnderLine.CheckedChanged += new System.EventHandler(this.OnUnderLineChecked);
            // 
            // sampleGroupBox
            // 
            this.sampleGroupBox.AccessibleDescription = ((string)(resources.GetObject("sampleGroupBox.AccessibleDescription")));
            this.sampleGroupBox.AccessibleName = ((string)(resources.GetObject("sampleGroupBox.AccessibleName")));
            this.sampleGroupBox.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("sampleGroupBox.Anchor")));
            this.sampleGroupBox.AutoScroll = ((bool)(resources.GetObject("sampleGroupBox.AutoScroll")));
            this.sampleGroupBox.AutoScrollMargin = ((System.Drawing.Size)(resources.GetObject("sampleGroupBox.AutoScrollMargin")));
            this.sampleGroupBox.AutoScrollMinSize = ((System.Drawing.Size)(resources.GetObject("sampleGroupBox.AutoScrollMinSize")));
            this.sampleGroupBox.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("sampleGroupBox.BackgroundImage")));
            this.sampleGroupBox.BorderStyleFlat = System.Windows.Forms.BorderStyle.None;
            this.sampleGroupBox.Controls.AddRange(new System.Windows.Forms.Control[] {
                                                                                          this.labelPreview});
            this.sampleGroupBox.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("sampleGroupBox.Dock")));
            this.sampleGroupBox.DrawStyle = Siemens.Welrator.Hmi.Utah.Common.UI.Controls.GroupPanel.Style.HideBorder;
            this.sampleGroupBox.Enabled = ((bool)(resources.GetObject("sampleGroupBox.Enabled")));
            this.sampleGroupBox.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("sampleGroupBox.ImeMode")));
            this.sampleGroupBox.Location = ((System.Drawing.Point)(resources.GetObject("sampleGroupBox.Location")));
            this.sampleGroupBox.Name = "sampleGroupBox";
            this.sampleGroupBox.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("sampleGroupBox.RightToLeft")));
            this.sampleGroupBox.Size = ((System.Drawing.Size)(resources.GetObject("sampleGroupBox.Size")));
            this.sampleGroupBox.TabIndex = ((int)(resources.GetObject("sampleGroupBox.TabIndex")));
            this.sampleGroupBox.Text = resources.GetString("sampleGroupBox.Text");
            this.sampleGroupBox.Title = resources.GetString("sampleGroupBox.Title");
            this.sampleGroupBox.TitleAlignment = Siemens.Welrator.Hmi.Utah.Common.UI.Controls.GroupPanel.Alignment.Left;
            this.sampleGroupBox.TitleVisible = true;
            this.sampleGroupBox.Visible = ((bool)(resources.GetObject("sampleGroupBox.Visible")));
            // 
            // labelPreview
            // 
            this.labelPreview.AccessibleDescription = ((string)(resources.GetObject("labelPreview.AccessibleDescription")));
            this.labelPreview.AccessibleName = ((string)(resources.GetObject("labelPreview.AccessibleName")));
            this.labelPreview.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("labelPreview.Anchor")));
            this.labelPreview.AutoScroll = ((bool)(resources.GetObject("labelPreview.AutoScroll")));
            this.labelPreview.AutoScrollMargin = ((System.Drawing.Size)(resources.GetObject("labelPreview.AutoScrollMargin")));
            this.labelPreview.AutoScrollMinSize = ((System.Drawing.Size)(resources.GetObject("labelPreview.AutoScrollMinSize")));
            this.labelPreview.AutoSize = true;
            this.labelPreview.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("labelPreview.BackgroundImage")));
            this.labelPreview.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("labelPreview.Dock")));
            this.labelPreview.Enabled = ((bool)(resources.GetObject("labelPreview.Enabled")));
            this.labelPreview.Image = null;
            this.labelPreview.ImageAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.labelPreview.ImageIndex = 0;
            this.labelPreview.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("labelPreview.ImeMode")));
            this.labelPreview.Location = ((System.Drawing.Point)(resources.GetObject("labelPreview.Location")));
            this.labelPreview.Name = "labelPreview";
            this.labelPreview.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("labelPreview.RightToLeft")));
            this.labelPreview.Size = ((System.Drawing.Size)(resources.GetObject("labelPreview.Size")));
            this.labelPreview.TabIndex = ((int)(resources.GetObject("labelPreview.TabIndex")));
            this.labelPreview.Text = resources.GetString("labelPreview.Text");
            this.labelPreview.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.labelPreview.Visible = ((bool)(resources.GetObject("labelPreview.Visible")));
            // 
            // comboBoxScript
            // 
            this.comboBoxScript.AccessibleDescription = ((string)(resources.GetObject("comboBoxScript.AccessibleDescription")));
            this.comboBoxScript.AccessibleName = ((string)(resources.GetObject("comboBoxScript.AccessibleName")));
            this.comboBoxScript.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("comboBoxScript.Anchor")));
            this.comboBoxScript.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("comboBoxScript.BackgroundImage")));
            this.comboBoxScript.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("comboBoxScript.Dock")));
            this.comboBoxScript.Enabled = ((bool)(resources.GetObject("comboBoxScript.Enabled")));
            this.comboBoxScript.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("comboBoxScript.ImeMode")));
            this.comboBoxScript.IntegralHeight = ((bool)(resources.GetObject("comboBoxScript.IntegralHeight")));
            this.comboBoxScript.ItemHeight = ((int)(resources.GetObject("comboBoxScript.ItemHeight")));
            this.comboBoxScript.Location = ((System.Drawing.Point)(resources.GetObject("comboBoxScript.Location")));
            this.comboBoxScript.MaxDropDownItems = ((int)(resources.GetObject("comboBoxScript.MaxDropDownItems")));
            this.comboBoxScript.MaxLength = ((int)(resources.GetObject("comboBoxScript.MaxLength")));
            this.comboBoxScript.Name = "comboBoxScript";
            this.comboBoxScript.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("comboBoxScript.RightToLeft")));
            this.comboBoxScript.Size = ((System.Drawing.Size)(resources.GetObject("comboBoxScript.Size")));
            this.comboBoxScript.TabIndex = ((int)(resources.GetObject("comboBoxScript.TabIndex")));
            this.comboBoxScript.Text = resources.GetString("comboBoxScript.Text");
            this.comboBoxScript.Visible = ((bool)(resources.GetObject("comboBoxScript.Visible")));
            // 
            // labelScript
            // 
            this.labelScript.AccessibleDescription = ((string)(resources.GetObject("labelScript.AccessibleDescription")));
            this.labelScript.AccessibleName = ((string)(resources.GetObject("labelScript.AccessibleName")));
            this.labelScript.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("labelScript.Anchor")));
            this.labelScript.AutoScroll = ((bool)(resources.GetObject("labelScript.AutoScroll")));
            this.labelScript.AutoScrollMargin = ((System.Drawing.Size)(resources.GetObject("labelScript.AutoScrollMargin")));
            this.labelScript.AutoScrollMinSize = ((System.Drawing.Size)(resources.GetObject("labelScript.AutoScrollMinSize")));
            this.labelScript.AutoSize = true;
            this.labelScript.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("labelScript.BackgroundImage")));
            this.labelScript.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("labelScript.Dock")));
            this.labelScript.Enabled = ((bool)(resources.GetObject("labelScript.Enabled")));
            this.labelScript.Image = null;
            this.labelScript.ImageAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.labelScript.ImageIndex = 0;
            this.labelScript.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("labelScript.ImeMode")));
            this.labelScript.Location = ((System.Drawing.Point)(resources.GetObject("labelScript.Location")));
            this.labelScript.Name = "labelScript";
            this.labelScript.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("labelScript.RightToLeft")));
            this.labelScript.Size = ((System.Drawing.Size)(resources.GetObject("labelScript.Size")));
            this.labelScript.TabIndex = ((int)(resources.GetObject("labelScript.TabIndex")));
            this.labelScript.Text = resources.GetString("labelScript.Text");
            this.labelScript.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.labelScript.Visible = ((bool)(resources.GetObject("labelScript.Visible")));
            // 
            // buttonOK
            // 
            this.buttonOK.AccessibleDescription = ((string)(resources.GetObject("buttonOK.AccessibleDescription")));
            this.buttonOK.AccessibleName = ((string)(resources.GetObject("buttonOK.AccessibleName")));
            this.buttonOK.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("buttonOK.Anchor")));
            this.buttonOK.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("buttonOK.BackgroundImage")));
            this.buttonOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.buttonOK.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("buttonOK.Dock")));
            this.buttonOK.Enabled = ((bool)(resources.GetObject("buttonOK.Enabled")));
            this.buttonOK.FlatStyle = ((System.Windows.Forms.FlatStyle)(resources.GetObject("buttonOK.FlatStyle")));
            this.buttonOK.Image = ((System.Drawing.Image)(resources.GetObject("buttonOK.Image")));
            this.buttonOK.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("buttonOK.ImageAlign")));
            this.buttonOK.ImageIndex = ((int)(resources.GetObject("buttonOK.ImageIndex")));
            this.buttonOK.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("buttonOK.ImeMode")));
            this.buttonOK.Location = ((System.Drawing.Point)(resources.GetObject("buttonOK.Location")));
            this.buttonOK.Name = "buttonOK";
            this.buttonOK.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("buttonOK.RightToLeft")));
            this.buttonOK.Size = ((System.Drawing.Size)(resources.GetObject("buttonOK.Size")));
            this.buttonOK.TabIndex = ((int)(resources.GetObject("buttonOK.TabIndex")));
            this.buttonOK.Text = resources.GetString("buttonOK.Text");
            this.buttonOK.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("buttonOK.TextAlign")));
            this.buttonOK.Visible = ((bool)(resources.GetObject("buttonOK.Visible")));
            // 
            // buttonCancel
            // 
            this.buttonCancel.AccessibleDescription = ((string)(resources.GetObject("buttonCancel.AccessibleDescription")));
            this.buttonCancel.AccessibleName = ((string)(resources.GetObject("buttonCancel.AccessibleName")));
            this.buttonCancel.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("buttonCancel.Anchor")));
            this.buttonCancel.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("buttonCancel.BackgroundImage")));
            this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.buttonCancel.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("buttonCancel.Dock")));
            this.buttonCancel.Enabled = ((bool)(resources.GetObject("buttonCancel.Enabled")));
            this.buttonCancel.FlatStyle = ((System.Windows.Forms.FlatStyle)(resources.GetObject("buttonCancel.FlatStyle")));
            this.buttonCancel.Image = ((System.Drawing.Image)(resources.GetObject("buttonCancel.Image")));
            this.buttonCancel.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("buttonCancel.ImageAlign")));
            this.buttonCancel.ImageIndex = ((int)(resources.GetObject("buttonCancel.ImageIndex")));
            this.buttonCancel.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("buttonCancel.ImeMode")));
            this.buttonCancel.Location = ((System.Drawing.Point)(resources.GetObject("buttonCancel.Location")));
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("buttonCancel.RightToLeft")));
            this.buttonCancel.Size = ((System.Drawing.Size)(resources.GetObject("buttonCancel.Size")));
            this.buttonCancel.TabIndex = ((int)(resources.GetObject("buttonCancel.TabIndex")));
            this.buttonCancel.Text = resources.GetString("buttonCancel.Text");
            this.buttonCancel.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("buttonCancel.TextAlign")));
            this.buttonCancel.Visible = ((bool)(resources.GetObject("buttonCancel.Visible")));
            // 
            // FontDialog
            // 
            this.AcceptButton = this.buttonOK;
            this.AccessibleDescription = ((string)(resources.GetObject("$this.AccessibleDescription")));
            this.AccessibleName = ((string)(resources.GetObject("$this.AccessibleName")));
            this.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("$this.Anchor")));
            this.AutoScaleBaseSize = ((System.Drawing.Size)(resources.GetObject("$this.AutoScaleBaseSize")));
            this.AutoScroll = ((bool)(resources.GetObject("$this.AutoScroll")));
            this.AutoScrollMargin = ((System.Drawing.Size)(resources.GetObject("$this.AutoScrollMargin")));
            this.AutoScrollMinSize = ((System.Drawing.Size)(resources.GetObject("$this.AutoScrollMinSize")));
            this.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("$this.BackgroundImage")));
            this.CancelButton = this.buttonCancel;
            this.ClientSize = ((System.Drawing.Size)(resources.GetObject("$this.ClientSize")));
            this.Controls.AddRange(new System.Windows.Forms.Control[] {
                                                                          this.fontFamilyBox,
                                                                          this.fontSizeBox,
                                                                          this.fontStyleBox,
                                                                          this.buttonCancel,
                                                                          this.buttonOK,
                                                                          this.labelScript,
                                                                          this.comboBoxScript,
                                                                          this.sampleGroupBox,
                                                                          this.effectGroupBox});
            this.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("$this.Dock")));
            this.Enabled = ((bool)(resources.GetObject("$this.Enabled")));
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("$this.ImeMode")));
            this.Location = ((System.Drawing.Point)(resources.GetObject("$this.Location")));
            this.MaximizeBox = false;
            this.MaximumSize = ((System.Drawing.Size)(resources.GetObject("$this.MaximumSize")));
            this.MinimizeBox = false;
            this.MinimumSize = ((System.Drawing.Size)(resources.GetObject("$this.MinimumSize")));
            this.Name = "FontDialog";
            this.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("$this.RightToLeft")));
            this.ShowInTaskbar = false;
            this.StartPosition = ((System.Windows.Forms.FormStartPosition)(resources.GetObject("$this.StartPosition")));
            this.Text = resources.GetString("$this.Text");
            this.Visible = ((bool)(resources.GetObject("$this.Visible")));
            this.BackColor = Theme.Colors.DefaultPropertyBackColor;
            this.effectGroupBox.ResumeLayout(false);
            this.sampleGroupBox.ResumeLayout(false);
            this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// Gives the form and each sub-control a fixed automation id. The check boxes' info starts
		/// as "Underline#False" and "Strikeout#False", matching their unchecked state.
		/// </summary>
		private void SetAutotestIds()
		{
			// Frame
			this.SetAutotestId("0791f434-46b3-41d4-b3e6-f7b42f4dae74");

			// fontFamily
			fontFamilyBox.TextBox.SetAutotestId("38b84872-49ba-4f1e-8fb3-57528dd434e5");
			fontFamilyBox.ListBox.SetAutotestId("8df56a92-55c9-47ad-8078-b2f41710be7a");
			// fontStyle
			fontStyleBox.TextBox.SetAutotestId("5f830f31-426f-41bf-b594-560ab6576502");
			fontStyleBox.ListBox.SetAutotestId("141d6e8e-7c1b-4410-95c8-ca1fcd30a0e6");
			// fontSize
			fontSizeBox.TextBox.SetAutotestId("8394ff1f-e8bf-484b-ac43-d4ed1ee28d56");
			fontSizeBox.ListBox.SetAutotestId("d7802951-9b19-4469-82fa-ba5ca0a26d46");
			// buttons
			this.checkBoxUnderLine.SetAutotestId("8119b202-7bc3-4a6b-9cf3-4cab27aeaa7c");
			this.checkBoxStrikeOut.SetAutotestId("b797299f-d4e0-4d97-9f99-578cdcf800f4");
			this.buttonOK.SetAutotestId("3861a94b-affa-4464-b8cc-58efdbe8d2d4");
			this.buttonCancel.SetAutotestId("3b641bab-4413-4fd3-9dd0-2adb8d445ce6");
			// Script
			this.comboBoxScript.SetAutotestId("f7763a15-48fc-48a7-a399-a2706c94f2c9");
			// TestInfo for tests
			this.checkBoxUnderLine.SetAutotestInfo("Underline#" + false.ToString());
			this.checkBoxStrikeOut.SetAutotestInfo("Strikeout#" + false.ToString());
		}

		private void SetAutotestInfos()
		{
			if (!this.lastFontFamily.Equals(labelPreview.Font.FontFamily.Name))
			{
				fontFamilyBox.ListBox.SetAutotestInfo(labelPreview.Font.FontFamily.Name);
				this.lastFontFamily = labelPreview.Font.FontFamily.Name;
			}
			string style;
			if (labelPreview.Font.Bold && labelPreview.Font.Italic)
			{
				style = FontStyle.Bold.ToString() + FontStyle.Italic.ToString();
			}
			else if (labelPreview.Font.Bold)
			{
				style = FontStyle.Bold.ToString();
			}
			else if (labelPreview.Font.Italic)
			{
				style = FontStyle.Italic.ToString();
			}
			else
			{
				style = FontStyle.Regular.ToString();
			}
			if (!this.lastFontStyle.Equals(style))
			{
				fontStyleBox.ListBox.SetAutotestInfo(style);
				this.lastFontStyle = style;
			}
			int size = Convert.ToInt32(Math.Round(Convert.ToDouble(labelPreview.Font.SizeInPoints), 0));
			if (this.lastFontSize != size)
			{
				fontSizeBox.ListBox.SetAutotestInfo(size.ToString());
				this.lastFontSize = size;
			}
		}


		/// <summary>
		/// Initialize fontSizeBox
		/// </summary>
		private void InitFontSizeBox()
		{
			// Fixed candidate sizes, filtered by the adapter's range. Without properties the range
			// is 0..72 and every entry is kept; with 10..36 the list becomes 10, 11, 12, 14, 16,
			// 18, 20, 22, 24, 26, 28, 36.
			int[] fontSizes = new int[]{
												   8, 9, 10, 11, 12,
												   14, 16, 18, 20,
												   22, 24, 26, 28,
												   36, 48, 72
											   };

			var fontSizeProperties = iFontDialogAdapter.FontObjectProperties;
			var minFontSize = fontSizeProperties?.MinFontSize ?? 0;
			var maxFontSize = fontSizeProperties?.MaxFontSize ?? 72;
			fontSizeBox.ListBox.BeginUpdate();

			// sets all fontsize between MinFontSize and MaxFontSize
			fontSizeBox.ListBox.Items.AddRange(fontSizes.Where(x => x >= minFontSize && x <= maxFontSize).Cast<object>().ToArray());
			fontSizeBox.ListBox.EndUpdate();
		}

		/// <summary>
		///Initialize fontFamilyBox
		/// </summary>
		/// <param name="families">ICollection of the selected Font</param>
		private void InitFontFamilyBox(ICollection families)
		{
			try
			{
				fontFamilyBox.ListBox.BeginUpdate();

				FontStyle supportedFontStyles = iFontDialogAdapter.GetSupportedFontStyles();

				// True only when the adapter reports all four flags. Every FontFamily is then
				// listed; otherwise a family must report the combined supported flags as
				// available.
				bool isRegularStyle =
					(supportedFontStyles == (FontStyle.Bold | FontStyle.Italic | FontStyle.Underline | FontStyle.Strikeout));

				foreach (object obj in families)
				{
					if (null == obj)
						continue;

					// Items that are not FontFamily objects become null here and are skipped.
					FontFamily ff = obj as FontFamily;

					bool isSupportedStyle = (ff != null) &&
					                        (isRegularStyle || ff.IsStyleAvailable(supportedFontStyles));

					if (isSupportedStyle)
					{
						fontFamilyBox.ListBox.Items.Add(ff.Name);
					}
				}
				fontFamilyBox.ListBox.EndUpdate();

				// The first family is preselected, but only its list index changes; styles and
				// scripts are filled when the family handler later runs.
				if (fontFamilyBox.ListBox.Items.Count > 0)
				{
					fontFamilyBox.ListBox.SelectedIndex = 0;
				}
			}
			catch (OutOfMemoryException)
			{
				throw;
			}
			catch (Exception ex)
			{
				ErrorService.AddMessageToLogFile(this, ex);
			}
		}


		/// <summary>
		///  Handler for FontFamilyBox SelectionChanged Event
		/// </summary>
		/// <param name="sender">Obj Sender</param>
		/// <param name="e">EventArgs</param>
		private void OnListFontSelectionChanged(object sender, EventArgs e)
		{
			if (fontFamilyBox.ListBox.SelectedItem != null)
			{
				// The style text is remembered so the same style can be reselected after the list
				// is rebuilt for the new family.
				Object originalSelectedItem = fontStyleBox.ListBox.SelectedItem;

				//Remove all items
				if (fontStyleBox.ListBox.Items.Count > 0)
				{
					fontStyleBox.ListBox.Items.Clear();
				}

				fontStyleBox.ListBox.BeginUpdate();

				FontFamily ff = new FontFamily(fontFamilyBox.ListBox.SelectedItem as string);

				InitializeFontStyleBox(ff);		

				// This block runs only once the ResultFont setter has created the handler; before
				// that the rebuilt style list keeps no selection.
				if (FontStyleChangedHandler != null)
				{		
					//to avoid calling UpdateGUI twice
					fontStyleBox.ListBox.SelectedValueChanged -= FontStyleChangedHandler;

					if (originalSelectedItem != null)
					{
						if (fontStyleBox.ListBox.Items.Contains(originalSelectedItem))
						{
							fontStyleBox.ListBox.SelectedItem = originalSelectedItem;
						}
					}

					// If the previous style is not offered by the new family, the first entry is
					// chosen.
					if (-1 == fontStyleBox.ListBox.SelectedIndex)
					{
						// Use Regular on failure and tell update that for some reason got Regular instead of Bold
						// Neccessary due to bad fonts that mistakenly not rport IsStyleAvailable(FontStyle.Regular) == true
						fontStyleBox.ListBox.SelectedIndex = 0;
					}

					// set the new update event handler
					fontStyleBox.ListBox.SelectedValueChanged += FontStyleChangedHandler;
				}

				int index = 0;
				InitializeScriptCombobox(ref index, ff);

			    // A default size is picked only when none is selected. The index counts positions
			    // in the filtered size list and is capped at the last item. In the unfiltered
			    // list, index 5 is 14 and index 8 is 20; an empty list gives -1, which clears the
			    // selection.
			    if (fontSizeBox.ListBox.SelectedIndex < 0)
			    {
			        if (this.iFontDialogAdapter is DeviceFontSettingDefaultFontAdapter)
			        {
			            // In Hmi Device folder we always have Courier New 10
			            fontSizeBox.ListBox.SelectedIndex = Math.Min(8, fontSizeBox.ListBox.Items.Count - 1);
			        }
			        else
			        {
			            // default value for user defined font: Tahoma 10
			            fontSizeBox.ListBox.SelectedIndex = Math.Min(5, fontSizeBox.ListBox.Items.Count - 1);
			        }
			    }

				// Changing the script index leaves the preview rebuild to OnScriptChanged, when it
				// is attached; otherwise SetFont is called directly, so the preview is rebuilt
				// once per family change.
				if (comboBoxScript.SelectedIndex != index)
				{
					comboBoxScript.SelectedIndex = index;
				}
				else
				{
					SetFont();
				}
			}
			fontStyleBox.ListBox.EndUpdate();
		}

		/// <summary>
		///  handler for OnFontStyleChanged Event
		/// </summary>
		/// <param name="sender">Obj Sender</param>
		/// <param name="e">EventArgs</param>
		private void OnFontStyleChanged(object sender, EventArgs e)
		{
			GetStyles();
			SetFont();
		}
		/// <summary>
		///  Handler for needed for OnFontSizeChanged Event
		/// </summary>
		/// <param name="sender">Obj Sender</param>
		/// <param name="e">EventArgs</param>
		private void OnFontSizeChanged(object sender, EventArgs e)
		{
			// Reads the boxed list entry; a null selection converts to 0, which makes SetFont skip
			// the rebuild.
			selectedSize = Convert.ToSingle(fontSizeBox.ListBox.SelectedItem);
			SetFont();
		}

		/// <summary>
		///  handler for OnUnderLineChecked Event
		/// </summary>
		/// <param name="sender">Obj Sender</param>
		/// <param name="e">EventArgs</param>
		private void OnUnderLineChecked(object sender, EventArgs e)
		{
			// GetStyles refreshes the script box for the new style first. SetFont then picks up
			// the check box through the FontStyle property, and the info records e.g.
			// "Underline#True".
			GetStyles();
			SetFont();
			checkBoxUnderLine.SetAutotestInfo("Underline#" + checkBoxUnderLine.Checked.ToString());
		}

		/// <summary>
		///  handler for OnStrikeOutChanged Event
		/// </summary>
		/// <param name="sender">Obj Sender</param>
		/// <param name="e">EventArgs</param>
		private void OnStrikeOutChanged(object sender, EventArgs e)
		{
			GetStyles();
			SetFont();
			checkBoxStrikeOut.SetAutotestInfo("Strikeout#" + checkBoxStrikeOut.Checked.ToString());
		}

		/// <summary>
		///  handler for OnScriptChanged Event
		/// </summary>
		/// <param name="sender">Obj Sender</param>
		/// <param name="e">EventArgs</param>
		private void OnScriptChanged(object sender, EventArgs e)
		{
			// Reselecting the item the preview already uses does nothing.
			if (comboBoxScript.SelectedItem != currentScript)
			{
				SetFont();
			}
		}

		/// <summary>
		///	Set fontStyleBox content to font associated styles
		/// </summary>
		private void GetStyles()
		{
			// Despite its name, this leaves the style list alone. The adapter repopulates the
			// script combo box for the current family and style, and the index it returns is not
			// applied here.
			FontFamily ff = CreateFontFamily(fontFamilyBox.ListBox.SelectedItem as string);

			// Note: the FontFamily is correct here.
			// The same font could be selected two (or more!) times (check against GraphicsPath/Font)
			if (ff != null)
			{
				// The Graphics is created from the form's window handle and disposed right after
				// the script query.
				using (Graphics g = Graphics.FromHwnd(Handle))
				{
					FontAPI.GetFontScript(g, ff, this.FontStyle);
				}
				int index = 0;
				iFontDialogAdapter.SetScriptComboBoxAfterSelection(comboBoxScript, ff, FontStyle, ref index);
			}
		}

		/// <summary>
		///  initialize the font and paint it into the preview window
		/// </summary>
		private void SetFont()
		{
			// Recorded before building, so a later OnScriptChanged for this same item is ignored.
			currentScript = comboBoxScript.SelectedItem;

			// Charset 0 is used while no script is selected. Otherwise the combo box must hold
			// FontCharSet items, or this cast throws.
			byte isoScript = 0;

			if (currentScript != null)
			{
				isoScript = ((FontCharSet)currentScript).CharSet;
			}

			if(selectedSize > 0) 
			{			
			    // Family comes from the list, and style from the FontStyle property, which merges
			    // the style list with the check boxes.
			    Font f = FontGenerator.GenerateFont(fontFamilyBox.ListBox.SelectedItem as string, selectedSize, FontStyle, GraphicsUnit.Point, isoScript);
				// The adapter picks a sample text suited to the chosen charset.
				labelPreview.Text = iFontDialogAdapter.GetPerviewString(isoScript);
				labelPreview.Font = f; 
				labelPreview.Refresh();

				fontFamilyBox.ListBox.SetAutotestInfo(labelPreview.Font.FontFamily.Name);
				string style;
				// The automation style string is e.g. "BoldItalic" for bold plus italic, otherwise
				// a single style name.
				if (labelPreview.Font.Bold && labelPreview.Font.Italic)
				{
					style = FontStyle.Bold.ToString() + FontStyle.Italic.ToString();
				}
				else if (labelPreview.Font.Bold)
				{
					style = FontStyle.Bold.ToString();
				}
				else if (labelPreview.Font.Italic)
				{
					style = FontStyle.Italic.ToString();
				}
				else
				{
					style = FontStyle.Regular.ToString();
				}
				fontStyleBox.ListBox.SetAutotestInfo(style);
				// Rounds to the nearest even number at midpoints, so 10.5 pt reports "10" and 11.5
				// pt reports "12".
				int size = Convert.ToInt32(Math.Round(Convert.ToDouble(labelPreview.Font.SizeInPoints), 0));
				fontSizeBox.ListBox.SetAutotestInfo(size.ToString());
			}
		}

		/// <summary>
		///  Retrieve FontStyle
		/// </summary>
		/// 
		private FontStyle FontStyle
		{
			get 
			{	
				// With no style selected, Regular is returned and the check boxes are ignored.
				if(fontStyleBox.ListBox.SelectedItem != null)
				{
					// Parsed back through the same converter that produced the list entries.
					FontStyle fontStyle = (FontStyle) converter.ConvertFrom(fontStyleBox.ListBox.SelectedItem.ToString());

					// Effects come only from the check boxes, e.g. a "Bold" entry with underline
					// ticked gives Bold | Underline.
					if(checkBoxUnderLine.Checked  && FontStyle.Underline != (fontStyle & FontStyle.Underline))
					{
						fontStyle = fontStyle | FontStyle.Underline;
					}

					if(checkBoxStrikeOut.Checked && FontStyle.Strikeout != (fontStyle & FontStyle.Strikeout))
					{
						fontStyle = fontStyle | FontStyle.Strikeout;
					}	
	
					return fontStyle;						
				}
				else
				{
					return FontStyle.Regular;
				}
			}
		}

		/// <summary>
		///  Gets the FontFamily in a try catch block to prevent exception from PrivateFontCollection
		///  with Bad Fonts e.g Arial Matin
		/// </summary>
		private FontFamily CreateFontFamily(string familyName)
		{
			// An empty name fails the index check and a null name fails the dereference. Both are
			// SystemExceptions, logged, and give null, as does an unknown family.
			try
			{
				// fix windows problem for Vertical fonts
				if (familyName[0] == '@')
				{
					// A leading '@' is stripped, so "@Family" is looked up as "Family".
					familyName = familyName.Substring(1);
				}

				return new FontFamily(familyName);
			}
			catch (OutOfMemoryException)
			{
				throw;
			}
			catch (SystemException ex)
			{
				ErrorService.AddMessageToLogFile(this, ex);
			}
			return null;
		}
        
		/// <summary>
		/// initializes the fontStyleBox
		/// </summary>
		/// <param name="ff">FontFamily</param>
		private void InitializeFontStyleBox(FontFamily ff)
		{
			// A null family leaves the style list and check boxes untouched.
			if(ff != null)
			{			
				// support underline and strikeout independent 
				FontStyle supportedFontStyles = iFontDialogAdapter.GetSupportedFontStyles();

				// Regular is zero, so the supported-flag test always passes for it. Underline and
				// Strikeout never enter the list; when unsupported they disable their check box,
				// and nothing here enables it again.
				foreach(FontStyle fontStyle in Enum.GetValues(typeof(FontStyle)))
				{		
					if (fontStyle == (fontStyle & supportedFontStyles))
					{
						// bad fonts that do not report regular style in TextRenderer.EnumFontFamiles.GetFamily(CultureInfo.CurrentCulture.LCID)
						// these fonts are filtered
						if (ff.IsStyleAvailable(fontStyle) == true &&
							FontStyle.Strikeout != fontStyle &&
							FontStyle.Underline != fontStyle)
						{
							fontStyleBox.ListBox.Items.Add(converter.ConvertToString(null, CultureInfo.CurrentCulture, fontStyle));
						}
					}
					else
					{
						switch (fontStyle)
						{
							case FontStyle.Underline:
								checkBoxUnderLine.Enabled = false;									
								break;					
							case FontStyle.Strikeout:
								checkBoxStrikeOut.Enabled = false;
								break;	
						}
					}
				}

				//Bold and Italic filter
				const FontStyle boldAndItalic = FontStyle.Bold | FontStyle.Italic;
            	// Bold Italic is not a single enum member, so it is checked separately and
            	// appended last. For example, with Bold and Underline supported, Regular and Bold
            	// are listed if the family has them, Strikeout is disabled, and no Bold Italic
            	// entry appears.
            	if ((boldAndItalic == (boldAndItalic & supportedFontStyles)) &&
					ff.IsStyleAvailable(boldAndItalic) == true)
				{
					fontStyleBox.ListBox.Items.Add(converter.ConvertToString(null, CultureInfo.CurrentCulture, boldAndItalic));
				}
			}
		}

		/// <summary>
		/// Initializes all Scriptdepended values
		/// </summary>
		/// <param name="IndexToSelect">Index of the seleted item in the comboBox</param>
		private void InitializeScriptCombobox(ref int IndexToSelect, FontFamily ff)
		{	
			// if return value == true we must set ScriptChangedHandler
			if (iFontDialogAdapter.SetScriptComboBoxAfterSelection(comboBoxScript, ff, this.FontStyle, ref IndexToSelect))
			{
				// The adapter fills the combo box and chooses the index through the ref argument.
				// The index is applied and the handler attached only when the adapter returns
				// true.
				comboBoxScript.SelectedIndex = IndexToSelect;

				if (this.ScriptChangedHandler == null)
				{
					this.ScriptChangedHandler = this.OnScriptChanged;
					comboBoxScript.SelectedValueChanged += this.ScriptChangedHandler;
				}
			}
		}
	}
}
