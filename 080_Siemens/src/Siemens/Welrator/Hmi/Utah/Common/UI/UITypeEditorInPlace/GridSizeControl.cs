using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

using Siemens.Welrator.Hmi.Utah.Common.UI.Controls;

namespace Siemens.Welrator.Hmi.Utah.Common.UI.UITypeEditorInPlace
{
	/// <summary>
	/// A control for the native editing of gird size values.
	/// </summary>
	/// <stereotype>gui</stereotype>
	public class GridSizeControl : Siemens.Welrator.Hmi.Utah.Common.UI.UITypeEditorLibrary.TemplateUIEditorControl
	{
		/// <summary>
		/// Characters that are trimmed from the input to detect invalid characters.
		/// </summary>
	    private static char[] nonValidChars = { '1', '2', '3', '4', '5', '6', '7', '8', '9', '0' };

	    /// <summary>
	    /// Textfield for the height value.
	    /// </summary>
	    private Siemens.Welrator.Hmi.Utah.Common.UI.Controls.TextBox textBoxHeight;
		/// <summary>
	    /// Textfield for the width value.
	    /// </summary>
	    private Siemens.Welrator.Hmi.Utah.Common.UI.Controls.TextBox textBoxWidth;
		/// <summary>
		/// Label for the height text field.
		/// </summary>
		private Siemens.Welrator.Hmi.Utah.Common.UI.Controls.Label labelHeight;
        /// <summary>
        /// Label for the width text field.
        /// </summary>
		private Siemens.Welrator.Hmi.Utah.Common.UI.Controls.Label labelWidth;

		/// <summary>
		/// Object which holds the previously selected value.
		/// </summary>
		private object oldSelectedObject = null;

		/// <summary>
		/// The grid size value.
		/// </summary>
	    private Size size;

        #region public methods
        /// <summary>
		/// Initializes a new instance of the GridSizeControl class.
		/// </summary>
		public GridSizeControl()
		{
			// Builds the text boxes and subscribes their LostFocus and KeyUp handlers, so both
			// fields exist before any property is set.
			InitializeComponent();
			autoHeight = true;
		}

		/// <summary>
		/// Gets or sets the value of this control.
		/// </summary>
		public override object SelectedObject
		{
			get
			{
				int width = 0;
				try
				{
					// Convert.ToInt32 throws FormatException or OverflowException for text that is
					// not a number or is out of range. Both derive from SystemException, so the
					// catch below handles them.
					width = Convert.ToInt32(textBoxWidth.Text);
				}
				catch(StackOverflowException)
				{
					// Rethrown so that these fatal exceptions are not swallowed by the general
					// SystemException handler below.
					throw;
				}
				catch(OutOfMemoryException)
				{
					throw;
				}
				catch(SystemException)
				{
					// Invalid or unreadable width becomes 0, and the box is rewritten to "0" as a
					// side effect of reading the value.
					width = 0;
					textBoxWidth.Text = width.ToString();
				}

				int height = 0;
				try
				{
					height = Convert.ToInt32(textBoxHeight.Text);
				}
				catch(StackOverflowException)
				{
					throw;
				}
				catch(OutOfMemoryException)
				{
					throw;
				}
				catch(SystemException)
				{
					height = 0;
					textBoxHeight.Text = height.ToString();
				}

				// The getter always rebuilds the value from the text boxes, so size and
				// selectedObject follow the current input, not the last assigned value.
				size = new Size(width, height);
				selectedObject = size;
				return size;
			}
			
			set
			{
				// oldSelectedObject is the value RaiseEvent restores on invalid input. Only this
				// setter updates it.
				oldSelectedObject = value;
				selectedObject = value;

				if(value != null)
				{
					// Any non-null value must be a Size; any other type throws
					// InvalidCastException here.
					size = (Size)value;

					textBoxWidth.Text = size.Width.ToString();
					textBoxHeight.Text = size.Height.ToString();
					selectedObject = size;
				}
				else
				{
					// With null both boxes are cleared. Because oldSelectedObject is then not a
					// Size, later invalid input is not restored.
					textBoxWidth.Text = "";
					textBoxHeight.Text = "";
				}
			}
		}

		/// <summary>
		/// Gets or sets the value of this control.
		/// </summary>
		/// <value>&gt;The value of this control.</value>
		public override object Value
		{
			get
			{
				return SelectedObject;
			}
			set
			{
				SelectedObject = value;
			}
		}

		/// <summary>
		/// Gets or sets the descriptor of the property being edited.
		/// </summary>
		public override PropertyDescriptor PropertyDescriptor
		{
			get
			{
				return propertyDescriptor;
			}
			set
			{
				propertyDescriptor = value;
				if (value != null)
				{
					if (textBoxWidth != null)
					{
						textBoxWidth.SetAutotestInfo(CreateAutotestInfo("EDIT_", "_Width"));
					}
					if (textBoxHeight != null)
					{
						textBoxHeight.SetAutotestInfo(CreateAutotestInfo("EDIT_", "_Height"));
					}
				}
			}
		}

		#endregion public methods


		#region protected methods

		/// <summary>
		/// Releases the resources used by the GridSizeControl.
		/// </summary>
		/// <param name="disposing">True if the user wants to release all resources and listeners, false otherwise.</param>
		protected override void Dispose(bool disposing)
		{
			// Removing works with new delegates because delegates compare equal by target and
			// method. The width box is assumed to exist whenever the height box does.
			if ((disposing) && (textBoxHeight != null))
			{
				textBoxHeight.LostFocus -= new EventHandler(textBox_LostFocus);
				textBoxHeight.KeyUp -= new KeyEventHandler(textBox_KeyUp);
				textBoxWidth.LostFocus -= new EventHandler(textBox_LostFocus);
				textBoxWidth.KeyUp -= new KeyEventHandler(textBox_KeyUp);
			}
			base.Dispose(disposing);
		}

		#endregion protected methods


		#region private methods

		/// <summary>
		/// Initializes the component with all data.
		/// </summary>
		private void InitializeComponent()
		{
	        this.textBoxHeight = new Siemens.Welrator.Hmi.Utah.Common.UI.Controls.TextBox();
	        this.textBoxWidth = new Siemens.Welrator.Hmi.Utah.Common.UI.Controls.TextBox();
	        this.labelHeight = new Siemens.Welrator.Hmi.Utah.Common.UI.Controls.Label();
	        this.labelWidth = new Siemens.Welrator.Hmi.Utah.Common.UI.Controls.Label();
	        this.SuspendLayout();
			// 
			// textBoxHeight
			// 
			this.textBoxHeight.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.textBoxHeight.FinishProvider = null;
			this.textBoxHeight.Location = new System.Drawing.Point(16, 21);
			this.textBoxHeight.Name = "textBoxHeight";
			this.textBoxHeight.Size = new System.Drawing.Size(48, 13);
			this.textBoxHeight.SolutionProvider = null;
			this.textBoxHeight.TabIndex = 7;
			this.textBoxHeight.Text = "";
			this.textBoxHeight.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			this.textBoxHeight.LostFocus += new EventHandler(this.textBox_LostFocus);
			this.textBoxHeight.KeyUp += new System.Windows.Forms.KeyEventHandler(this.textBox_KeyUp);
			// 
			// textBoxWidth
			// 
			this.textBoxWidth.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.textBoxWidth.FinishProvider = null;
			this.textBoxWidth.Location = new System.Drawing.Point(16, 3);
			this.textBoxWidth.Name = "textBoxWidth";
			this.textBoxWidth.Size = new System.Drawing.Size(48, 13);
			this.textBoxWidth.SolutionProvider = null;
			this.textBoxWidth.TabIndex = 6;
			this.textBoxWidth.Text = "";
			this.textBoxWidth.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			this.textBoxWidth.LostFocus += new EventHandler(this.textBox_LostFocus);
			this.textBoxWidth.KeyUp += new System.Windows.Forms.KeyEventHandler(this.textBox_KeyUp);
			// 
			// labelHeight
			// 
			this.labelHeight.AutoSize = true;
			this.labelHeight.Font = Welrator.Hmi.Utah.Text.FontGenerator.GenerateFont("Tahoma", (float)8.25F);
			this.labelHeight.Image = null;
			this.labelHeight.ImageAlign = System.Drawing.ContentAlignment.MiddleRight;
			this.labelHeight.ImageIndex = 0;
			this.labelHeight.Location = new System.Drawing.Point(1, 19);
			this.labelHeight.Name = "labelHeight";
			this.labelHeight.Size = new System.Drawing.Size(15, 16);
			this.labelHeight.TabIndex = 5;
			this.labelHeight.Text = "y";
			this.labelHeight.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// labelWidth
			// 
			this.labelWidth.AutoSize = true;
			this.labelWidth.Font = Welrator.Hmi.Utah.Text.FontGenerator.GenerateFont("Tahoma", (float)8.25F);
			this.labelWidth.Image = null;
			this.labelWidth.ImageAlign = System.Drawing.ContentAlignment.MiddleRight;
			this.labelWidth.ImageIndex = 0;
			this.labelWidth.Location = new System.Drawing.Point(1, 1);
			this.labelWidth.Name = "labelWidth";
			this.labelWidth.Size = new System.Drawing.Size(15, 16);
			this.labelWidth.TabIndex = 4;
			this.labelWidth.Text = "x";
			this.labelWidth.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// GridSizeControl
			// 
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
			this.textBoxHeight,
			this.textBoxWidth,
			this.labelHeight,
			this.labelWidth});
			this.Name = "GridSizeControl";
			this.Size = new System.Drawing.Size(65, 34);
			this.ResumeLayout(false);
		}


		#region events

		/// <summary>
		/// Checks whether the input is valid and raises the value changed event of the base class 
		/// if everything is alright. Otherwise the previous values are restored.
		/// </summary>
		private void RaiseEvent()
		{
			// Runs on Enter and on focus loss, so one edit can trigger the check and the event
			// twice.
			if (TestFields() == true)
			{
				RaiseValueChangedEvent(this, new EventArgs());
			}
			else if (oldSelectedObject is Size)
			{
				// Invalid input is replaced by the last assigned Size; no value-changed event is
				// raised.
				textBoxWidth.Text = ((Size)oldSelectedObject).Width.ToString();
				textBoxHeight.Text = ((Size)oldSelectedObject).Height.ToString();
			}
		}

		/// <summary>
		/// Tests whether the input is valid.
		/// </summary>
		/// <returns>True if both fields hold a number from 1 to 100, false otherwise.</returns>
		private bool TestFields()
		{
			bool valid = true;

			// More than five characters is rejected at once. Five digits (at most 99999) always
			// fit an int, so int.Parse below cannot overflow.
			if (textBoxWidth.Text.Length > 5 || textBoxHeight.Text.Length > 5)
			{
				valid = false;
			}
			else
			{
				// Trimming digits from both ends leaves text only if a non-digit is present, e.g.
				// "12a4" leaves "a", while "42" leaves "".
				string test = textBoxWidth.Text.Trim(nonValidChars);

				// Short-circuiting means int.Parse runs only on non-empty all-digit text. The
				// accepted range is 1 to 100, so "0" and "101" fail.
				if (test.Length != 0 || (test.Length == 0 && textBoxWidth.Text.Length == 0 ||
					int.Parse(textBoxWidth.Text) <= 0 || int.Parse(textBoxWidth.Text) >= 101))
				{
					valid = false;
				}

				test = textBoxHeight.Text.Trim(nonValidChars);

				// Same rule as for the width: digits only, not empty, 1 to 100.
				if (test.Length != 0 || (test.Length == 0 && textBoxHeight.Text.Length == 0 ||
					int.Parse(textBoxHeight.Text) <= 0 || int.Parse(textBoxHeight.Text) >= 101))
				{
					valid = false;
				}
			}

			return valid;
		}

		/// <summary>
		/// Evaluates the user input in the textbox.
		/// </summary>
		/// <param name="sender">The object that triggers this event.</param>
		/// <param name="e">The event data.</param>
		private void textBox_KeyUp(object sender, KeyEventArgs e)
		{
			// enter
			if (e.KeyData == Keys.Enter)
			{
				RaiseEvent();
			}
		}

		/// <summary>
		/// Evaluates the user input if one of the text fields lost the focus.
		/// </summary>
		/// <param name="sender">The object that triggers this event.</param>
		/// <param name="e">The event data.</param>
		private void textBox_LostFocus(object sender, EventArgs e)
		{
			RaiseEvent();
		}

		#endregion events
		#endregion private methods
	}
}
