using System;
using System.Windows.Forms;
using System.Drawing;

using Siemens.Welrator.Hmi.Utah.Common.UI.Controls;
using Siemens.Welrator.Hmi.Utah.Text;
using Siemens.Welrator.Hmi.Utah.SystemDiagnosis;
using Siemens.Welrator.Hmi.Utah.Common.UI.UITypeEditorLibrary;
using Siemens.Welrator.Hmi.Utah.Common.Base;

namespace Siemens.Welrator.Hmi.Utah.Common.UI.UITypeEditorInPlace
{
	/// <summary>
	/// A control for the native editing of text values.
	/// </summary>
	/// <stereotype>gui</stereotype>
	public class HmiTextControl : TemplateUIEditorControl, IKeyPressed
	{
		/// <summary>
		/// The internal TextBox control.
		/// </summary>
		private Siemens.Welrator.Hmi.Utah.Common.UI.Controls.RichTextBox textBox;

		/// <summary>
		/// The old value.
		/// </summary>
		private string oldValue;

		/// <summary>
		/// Indicates if this control belongs to the property page(in this case false) or is in-place editor.
		/// In HMI solutions space the in-place editors are used only.
		/// </summary>
		private bool propertyPage;

		/// <summary>
		/// Reentrancy guards. Setting Value or raising KeyPressed can move focus, which fires
		/// LostFocus and would call CommitChanges again while it is still running.
		/// </summary>
		private bool inCommitChanges;
		private bool inUndoChanges;
		private bool inProcessDialogKey;

		/// <summary>
		/// Occurs when a KeyDown, KeyUp, KeyPress occurs.
		/// </summary>
        public event KeyEventHandler KeyPressed;

		#region public methods

		/// <summary>
		/// Initializes a new instance of the HmiTextControl class.
		/// </summary>
		public HmiTextControl(bool multilineState) : this()
		{
			// Overrides the multiline default set in InitializeComponent.
			if (textBox != null)
			{
				textBox.Multiline = multilineState;
			}
		}

		/// <summary>
		/// Initializes a new instance of the HmiTextControl class.
		/// </summary>
		public HmiTextControl()
		{
			RefreshAfterLanguageChanged = true;
			this.oldValue = string.Empty;
			this.propertyPage = false;

			InitializeComponent();

			if ((textBox != null) && (!textBox.IsDisposed))
			{
				// Losing focus commits the text, so clicking away behaves like F2.
				textBox.LostFocus += new EventHandler(this.textBox_LostFocus);
			}
		}


		/// <summary>
		/// Releases the resources used by the HmiTextControl.
		/// </summary>
		/// <param name="disposing">True if the user wants to release all resources and listeners, false otherwise.</param>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (textBox != null))
			{
				textBox.LostFocus -= new EventHandler(this.textBox_LostFocus);
				// textBox is set to null after disposal. The handlers and setters check for null,
				// so late events do nothing.
				textBox.Dispose();
				textBox = null;
			}

			base.Dispose(disposing);
		}

		#endregion public methods


		#region properties

		/// <summary>
		/// Indicates whether this control belongs to the property page(in this case false) or is in-place editor.
		/// In HMI solutions space the in-place editors are used only.
		/// </summary>
		public bool PropertyPage
		{
			get
			{
				return this.propertyPage;
			}
			set
			{
				this.propertyPage = value;
			}
		}

		#endregion properties


		#region private methods

		/// <summary>
		/// Initializes all components of this class.
		/// </summary>
		private void InitializeComponent()
		{
			this.textBox = new Siemens.Welrator.Hmi.Utah.Common.UI.Controls.RichTextBox();
			this.SuspendLayout();
			// 
			// textBox
			//
			Rectangle rect = this.ClientRectangle;
			this.textBox.SetBounds(rect.Left + 1, rect.Top + (rect.Height - this.Font.Height) / 2 - 1, rect.Width - 1, rect.Height - 1);
			this.textBox.Name = "textBox";
			this.textBox.TabIndex = 1;
			this.textBox.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.textBox.Font = this.Font;
			this.textBox.Multiline = true;
			this.textBox.WordWrap = false;
			this.textBox.AllowRtf = false;
			this.textBox.ScrollBars = System.Windows.Forms.RichTextBoxScrollBars.Vertical;
			// 
			// HmiTextControl
		    //
			this.Controls.Add(this.textBox);
			this.Name = "HmiTextControl";
			this.BackColor = this.textBox.BackColor;
			this.ResumeLayout(false);
		}

		#region key evaluation

		private void CommitChanges(System.Windows.Forms.Keys keyData)
		{
			if (inCommitChanges)
			{
				return;
			}
			inCommitChanges = true;

			// A string Value is written into the selected IBaseText's Text, or becomes the
			// selected object itself.
			Value = this.textBox.Text;
			if (KeyPressed != null)
			{
				KeyPressed(this, new KeyEventArgs(keyData));
			}

			// The revert point follows the committed text, so Escape returns to the last
			// committed text.
			if (SelectedObject is IBaseText)
			{
				this.oldValue = ((IBaseText)SelectedObject).Text;
			}

			inCommitChanges = false;
		}

		private void UndoChanges(System.Windows.Forms.Keys keyData)
		{
			if (inUndoChanges)
			{
				return;
			}
			inUndoChanges = true;
			
			// Escape reassigns the last committed string through the Value setter, which also
			// refreshes the text box.
			Value = this.oldValue;
			if (KeyPressed != null)
			{
				KeyPressed(this, new KeyEventArgs(keyData));
			}

			inUndoChanges = false;
		}

		/// <summary>
		/// Event handler for changes on the Client area.
		/// </summary>
		/// <param name="args">The event data.</param>
        protected override void OnResize(EventArgs args)
		{
			base.OnResize(args);

			Rectangle rect = this.ClientRectangle;
			// Centres the box vertically. Unlike at creation, the height here is the full client
			// height.
			this.textBox.SetBounds(rect.Left + 1, rect.Top + (rect.Height - this.Font.Height) / 2 - 1, rect.Width - 1, rect.Height);

			// Fix for Top of this.textBox to set the position correctly(Solution Space).
			if (this.textBox.Top > 10)
			{
				this.textBox.Top = 1;
			}
		}

		protected override bool ProcessDialogKey(System.Windows.Forms.Keys keyData)
		{
			if (inProcessDialogKey)
			{
				// A nested call during commit or undo reports the key as not handled.
				return false;
			}
			inProcessDialogKey = true;

			bool handled = false;

			switch (keyData)
			{
				// Matching compares the whole keyData, so a key with modifiers, such as Shift+Tab,
				// goes to the default branch.
				case (System.Windows.Forms.Keys.Return) :
				case (System.Windows.Forms.Keys.F2) :
				case (System.Windows.Forms.Keys.Tab) :
				CommitChanges(keyData);
				handled = true;
				break;

				case(System.Windows.Forms.Keys.Escape):
				UndoChanges(keyData);
				handled = true;
				break;

				// All other keys keep the standard dialog-key handling.
				default :
				handled = base.ProcessDialogKey(keyData);
				break;
			}
			
			inProcessDialogKey = false;
			return handled;
		}

		#endregion key evaluation


		#region events
		/// <summary>
		/// Evaluates the input made by the user.
		/// </summary>
		/// <param name="sender">The object that triggers this event.</param>
		/// <param name="e">The event data.</param>
		private void textBox_LostFocus(object sender, EventArgs e)
		{
			// Commits only if the text differs from the last committed value. F2 is passed as the
			// key to listeners.
			if (this.textBox != null && this.oldValue != this.textBox.Text)
			{
				CommitChanges(System.Windows.Forms.Keys.F2);
			}
		}
        #endregion events
        #endregion private methods

        /// <summary>
        /// Gets or sets the descriptor of the property being edited.
        /// </summary>
        
        public override System.ComponentModel.PropertyDescriptor PropertyDescriptor
        {
            get => propertyDescriptor; set
            {
                propertyDescriptor = value;
                if (value != null)
                {
                    if (textBox != null)
                    {
                        textBox.SetAutotestInfo(CreateAutotestInfo("EDIT_"));
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets the value of this control.
        /// </summary>
        /// <value>The value of this control.</value>
        public override object Value
        {
            get
            {
                return SelectedObject;
            }
            set
            {
                // An empty handle is turned into its converter's string. Since the string branch
                // below is then skipped, the string becomes the SelectedObject further down unless
                // an IBaseText is already selected.
                if (value is HmiObjectHandle)
                {
                    // first handle the empty Handle
                    HmiObjectHandle handle = (HmiObjectHandle)value;
                    if (handle.IsEmpty)
                    {
                        if (typeContext != null)
                        {
                            System.ComponentModel.PropertyDescriptor prop = typeContext.PropertyDescriptor;
                            if (prop != null && prop.Converter != null && prop.Converter.CanConvertTo(typeof(string)))
                            {
                                string propertyValue = prop.Converter.ConvertToString(typeContext, value);
                                if (propertyValue != null)
                                {
                                    // As long as we don't get set the SelectedObject, we are handling the property as HmiObjecthandle.
                                    // Converting to text prevents this, so convert it into text and let the logic take care.
                                    value = propertyValue;
                                }
                            }
                        }
                    }
                    else
                    {
                        // if not null, get the resource and try to convert it
                        IBaseText resource = ((HmiObjectHandle)value).GetHmiObject(context) as IBaseText;
                        // For a non-empty handle whose object is not an IBaseText, SelectedObject
                        // stays unchanged.
                        if (resource != null)
                        {
                            SelectedObject = resource;
                        }
                    }
                }
                else if (value is string)
                {
                    //It is a string. Try to set the Text property to the new value, if the IBaseText type is supported.
                    if (SelectedObject is IBaseText)
                    {
                        ((IBaseText)SelectedObject).Text = (string)value;
                    }
                }

                if (this.textBox != null)
                {
                    // try to cast the SelectedObject (Resource type) into a 
                    // Hmi specific Control
                    string text = string.Empty;
                    // The box is cleared first, so the appended text replaces the old content
                    // rather than adding to it.
                    this.textBox.ResetText();

                    // the easiest thing is to see if the value provides IBaseText.
                    // If so, set the text controls text to the IBaseText.Text.
                    // If not (the value is only a regular string), set the SelectedObject to the value and the control to the text.
                    if (SelectedObject is IBaseText)
                    {
                        text = ((IBaseText)SelectedObject).Text;
                    }
                    else
                    {
                        // For a non-IBaseText value the raw value is stored. The box shows text
                        // only for a string value and stays empty for anything else.
                        SelectedObject = value;
                        if (value is string)
                        {
                            text = value.ToString();
                        }
                    }
                    this.oldValue = text;

                    // Empty text leaves the box cleared.
                    if (text != string.Empty)
                    {
                        // set the singleline string
                        try
                        {
                            this.textBox.AppendText(text);
                        }
                        catch (OutOfMemoryException)
                        {
                            throw;
                        }
                        catch (SystemException ex)
                        {
                            // The failure is logged, then the text is added by assigning Text
                            // instead of calling AppendText.
                            ErrorService.AddMessageToLogFile(this, ex);
                            // this call can get an exception from the AppendText method of the TextBox. This workaround uses simple text append.
                            this.textBox.Text = this.textBox.Text + text;
                        }
                    }
                }
            }
        }

        public override void FocusInternal()
        {
            // Focus is only requested on a live text box; after disposal the call does nothing.
            if ((textBox != null) && (!textBox.IsDisposed))
            {
                textBox.Focus();
            }
        }
    }
}
