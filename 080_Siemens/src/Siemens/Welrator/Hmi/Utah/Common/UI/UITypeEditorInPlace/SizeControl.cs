/*
 * Edits a Size as two integer text boxes, one for width and one for height. Start, or the
 * IInPlaceUICues constraint setter, loads a Size-typed min/max range and gives each box its own
 * int range. The boxes are read back into a Size through SelectedObject and Value. Pressing Enter
 * or leaving a box calls RaiseEvent, which fires the value-changed event only when the parsed Size
 * differs from the one recorded at the previous raise. Every key-up and every back-colour
 * assignment recolours the boxes against the stored range.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Siemens.Welrator.Hmi.Utah.Common.Base;
using Siemens.Welrator.Hmi.Utah.Common.UI.UITypeEditorLibrary;
using Siemens.Welrator.Hmi.Utah.Common.UI.UIHelpers;
using Siemens.Welrator.Hmi.Utah.Common.UI.Controls;
using Siemens.Welrator.Hmi.Utah.Common.UI.Theme;
using Siemens.Welrator.Hmi.Utah.Device;
using Siemens.Welrator.Hmi.Utah.SystemDiagnosis;
using IPropertyValid = Siemens.Welrator.Hmi.Utah.Common.Base.IPropertyValid;
using Label = Siemens.Welrator.Hmi.Utah.Common.UI.Controls.Label;
using TextBox = Siemens.Welrator.Hmi.Utah.Common.UI.Controls.TextBox;

namespace Siemens.Welrator.Hmi.Utah.Common.UI.UITypeEditorInPlace
{
	/// <summary>
	///		In-place editor for a Size value.
	/// </summary>
	public class SizeControl : TemplateUIEditorControl, IInPlaceUICues
	{
		// UI target
		Label   labelWidth;
		Label   labelHeight;
		TextBox textBoxWidth;
		TextBox textBoxHeight;

		// Required desinger variable.
		private System.ComponentModel.Container components = null;

		/// <summary>
		/// Last Size parsed from the boxes or assigned through SelectedObject.
		/// </summary>
		private Size size;
		/// <summary>
		/// When minValue and maxValue are equal on an axis, that axis is treated as unbounded. Both
		/// start as Size.Empty, so there is no range until constraints arrive.
		/// </summary>
		private Size minValue;
		private Size maxValue;

		/// <summary>
		/// Value recorded at the last RaiseEvent; it stays null until the first commit.
		/// </summary>
		private Object oldSelectedObject;

		/// <summary>
		///		Constructor.
		/// </summary>
		public SizeControl()
		{
			// Required designer support.
			InitializeComponent();

			// Initialise as resizable.
			this.autoHeight = true;
		}

		/// <summary>
		///		Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if( components != null )
					components.Dispose();
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code
		/// <summary>
		///		Required method for Designer support - do not modify
		///		the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.labelWidth = new Siemens.Welrator.Hmi.Utah.Common.UI.Controls.Label();
			this.labelHeight = new Siemens.Welrator.Hmi.Utah.Common.UI.Controls.Label();
			this.textBoxWidth = new Siemens.Welrator.Hmi.Utah.Common.UI.Controls.TextBox();
			this.textBoxHeight = new Siemens.Welrator.Hmi.Utah.Common.UI.Controls.TextBox();
			this.SuspendLayout();
			// 
			// labelWidth
			// 
			this.labelWidth.Name = "labelWidth";
			this.labelWidth.Size = new System.Drawing.Size(15, 16);
			this.labelWidth.TabIndex = 0;
			this.labelWidth.Text = "x";
			// 
			// labelHeight
			// 
			this.labelHeight.Location = new System.Drawing.Point(0, 16);
			this.labelHeight.Name = "labelHeight";
			this.labelHeight.Size = new System.Drawing.Size(15, 16);
			this.labelHeight.TabIndex = 1;
			this.labelHeight.Text = "y";
			// 
			// textBoxWidth
			// 
			this.textBoxWidth.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.textBoxWidth.Location = new System.Drawing.Point(15, 2);
			this.textBoxWidth.Name = "textBoxWidth";
			this.textBoxWidth.Size = new System.Drawing.Size(48, 13);
			this.textBoxWidth.TabIndex = 2;
			this.textBoxWidth.Text = "";
			this.textBoxWidth.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			this.textBoxWidth.LostFocus += new System.EventHandler(this.textBox_LostFocus);
			this.textBoxWidth.KeyUp += new System.Windows.Forms.KeyEventHandler(this.textBox_KeyUp);
			// 
			// textBoxHeight
			// 
			this.textBoxHeight.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.textBoxHeight.Location = new System.Drawing.Point(15, 18);
			this.textBoxHeight.Name = "textBoxHeight";
			this.textBoxHeight.Size = new System.Drawing.Size(48, 13);
			this.textBoxHeight.TabIndex = 3;
			this.textBoxHeight.Text = "";
			this.textBoxHeight.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			this.textBoxHeight.LostFocus += new System.EventHandler(this.textBox_LostFocus);
			this.textBoxHeight.KeyUp += new System.Windows.Forms.KeyEventHandler(this.textBox_KeyUp);
			// 
			// SizeControl
			// 
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
                                                                          this.textBoxHeight,
                                                                          this.textBoxWidth,
                                                                          this.labelHeight,
                                                                          this.labelWidth});
			this.Name = "SizeControl";
			this.Size = new System.Drawing.Size(65, 34);
			this.ResumeLayout(false);

		}
		#endregion

		#region Properties / Methods

		/// <summary>
		///		Gets or sets the object
		/// </summary>
		public object SelectedObject
		{
			get
			{
				// Reading this getter has side effects. Text that does not parse becomes 0 and is
				// written back into its box, so "abc" and "12" give Size(0, 12) and the width box
				// then shows "0".
				int x,y;

				try
				{
					x = Convert.ToInt32(textBoxWidth.Text);
				}
				catch
				{
					x = 0;
					textBoxWidth.Text = x.ToString();
				}

				try
				{
					y = Convert.ToInt32(textBoxHeight.Text);
				}
				catch
				{
					y = 0;
					textBoxHeight.Text = y.ToString();
				}

				size = new Size(x, y);

				// Keeps selectedObject in step with the boxes so that SetFocus and the base class
				// see the latest parse.
				this.selectedObject = size;
				return size;
			}
			set
			{
				selectedObject = value;
				if (value != null)
				{
					// A non-null value must be a Size, otherwise the cast throws.
					size = (Size) value;
					
					textBoxWidth.Text = size.Width.ToString();
					textBoxHeight.Text = size.Height.ToString();

					selectedObject = size;
				}
				else
				{
					// Null clears both boxes; size keeps its previous value.
					textBoxWidth.Text = "";
					textBoxHeight.Text = "";
				}
			}
		}


		/// <summary>
		///		Gets or sets the currently edited size.
		/// </summary>
		public override object Value
		{
			get
			{
				return this.SelectedObject;
			}
			set
			{
				this.SelectedObject = value;
			}
		}

		/// <summary>
		///		focus to the textbox with wrong input.
		/// </summary>
		private void SetFocus()
		{
			// With no value, focus goes to the width box.
			if (selectedObject == null)
			{
				textBoxWidth.Focus();
				return;
			}

			// Before any commit, focus goes to whichever axis is non-zero. Height wins when both
			// are, and focus is unchanged when both are zero.
			if (oldSelectedObject == null)
			{
				if (size.Width != 0)
				{
					textBoxWidth.Focus();
				}
				if (size.Height != 0)
				{
					textBoxHeight.Focus();
				}
				return;
			}

			Size oldSize = (Size)oldSelectedObject;
			if (oldSelectedObject != selectedObject)
			{
				// Both checks run, so when both axes changed the height box ends up focused.
				if (oldSize.Width != size.Width)
				{
					textBoxWidth.Focus();
				}
				if (oldSize.Height != size.Height)
				{
					textBoxHeight.Focus();
				}
				return;
			}

		}
		#endregion

		#region ISmartEditor Member
		/// <summary>
		/// get the property name which this control represent;
		/// </summary>
		/// <param name="typeContext"> the context that contains Property name. This property is the property 
		/// for which this editor got started.</param>
		/// <returns></returns>
		private string GetPropertyName(ITypeDescriptorContext typeContext)
		{
			// A null result makes Start skip the constraint lookup.
			if (typeContext != null && typeContext.PropertyDescriptor != null)
			{
				return typeContext.PropertyDescriptor.Name;
			}
			return null;
		}

		/// <summary>
		/// Get current object.
		/// </summary>
		/// <param name="typeContext"></param>
		/// <returns></returns>
		private HmiObject GetHmiObject(ITypeDescriptorContext typeContext)
		{
			// Falls back to the proxy's BaseHmiObject when the instance is not an HmiObject
			// itself, and returns null when neither matches.
			HmiObject hmiObject = this.typeContext.Instance as HmiObject;
			if (hmiObject == null)
			{
				IHmiDeviceProxy proxy = this.typeContext.Instance as IHmiDeviceProxy;
				if (proxy != null)
				{
					hmiObject = proxy.BaseHmiObject as HmiObject;
				}
			}
			return hmiObject;
		}
		
		/// <summary>
		/// Start this editor.
		/// </summary>
		public override void Start(ITypeDescriptorContext typeContext, IContext context, object value)
		{
			// The base class runs first, then the range is loaded.
			base.Start (typeContext, context, value);

			// Get PropertyName.
			string propertyName = GetPropertyName(typeContext);

			// Gets the constraints
			HmiObject hmiObject = GetHmiObject(typeContext);

			if (propertyName != null && hmiObject != null)
			{
				IPropertyValid propertyValid = hmiObject as IPropertyValid;
				if (propertyValid != null)
				{
					IUserInputConstraints constraints = propertyValid.GetUserInputConstraints(propertyName);
					object minValue, maxValue;
					// The range is applied only when the constraint's compatible type is Size; its
					// min and max objects are then cast to Size.
					if (constraints != null && constraints.CompatibleType(out minValue, out maxValue) == typeof(Size))
					{
						this.minValue = ((Size)minValue);
						this.maxValue = ((Size)maxValue);

						textBoxWidth.UserInputConstraints = 
                            new IUserInputConstraints[]
							{ new BasicUserInputConstraints(typeof(int), this.minValue.Width, this.maxValue.Width) };
						textBoxHeight.UserInputConstraints = 
                            new IUserInputConstraints[]
							{new BasicUserInputConstraints(typeof(int), this.minValue.Height, this.maxValue.Height) };
					}
				}
			}

			// This also runs when no constraint was found. minValue and maxValue are never reset,
			// so a range from an earlier Start or setter call stays in force; equal bounds leave
			// the box with an unbounded int constraint.
			if (minValue.Width == maxValue.Width)
			{
				textBoxWidth.UserInputConstraints = 
                    new IUserInputConstraints[]
					{ new BasicUserInputConstraints(typeof(int)) };
			}

			if (minValue.Height == maxValue.Height)
			{
				textBoxHeight.UserInputConstraints = 
                    new IUserInputConstraints[]
					{ new BasicUserInputConstraints(typeof(int)) };
			}
		}
		#endregion
		#region Base-Class Event Handlers
		/// <summary>
		/// To raise the event to the parent.
		/// </summary>
		private void RaiseEvent()
		{
			// Object.Equals compares the boxed Sizes by value. The first commit always fires
			// because oldSelectedObject is still null. SystemExceptions thrown by handlers are
			// logged rather than propagated, and the old value is recorded either way.
			try
			{
				// If change .
				if (!Object.Equals(this.oldSelectedObject, this.Value))
				{
					RaiseValueChangedEvent(this, new EventArgs());
				}
			}
			catch (System.SystemException ex)
			{
				ErrorService.AddMessageToLogFile(this, ex);
			}

			//record to old selectedobject.
			this.oldSelectedObject = this.Value;
		}

		/// <summary>
		///  Check and update internal state when properties where changed.
		/// </summary>
		private void UpdateTextboxColors()
		{
			// Check each textbox only when a range is set.
			if (minValue.Width != maxValue.Width)
			{
				// Colours are checked only on bounded axes, matching the unbounded case in Start.
				CheckTextbox(textBoxWidth, minValue.Width, maxValue.Width);
			}
			if (minValue.Height != maxValue.Height)
			{
				CheckTextbox(textBoxHeight, minValue.Height, maxValue.Height);
			}
		}

		/// <summary>
		///		The used key is up, if its enter then its real
		///		modified.
		/// </summary>
		private void textBox_KeyUp(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			// Only Enter commits; any other key only recolours.
			if (e.KeyData == Keys.Enter)
			{
				RaiseEvent();
			}

			UpdateTextboxColors();
		}

		/// <summary>
		///		Checks the inputs from the user in the textfield and
		///		changes the color according to the value.
		///		Red = Value out of Range
		/// </summary>
		/// <param name="box">TextBox in wich the input will be checked</param>
		/// <param name="min">Minimum value for box</param>
		/// <param name="max">Maximum value for box</param>
		private void CheckTextbox(TextBox box, int min, int max)
		{
			// Unparsable text counts as 0, so it shows as valid only when 0 lies in range. For
			// example, with range 10..100, "abc" gives 0 and turns the box invalid.
			int inputValue = 0;
			try
			{
				inputValue = Convert.ToInt32(box.Text);
			}
			catch(OutOfMemoryException)
			{
				throw;
			}
			catch(StackOverflowException)
			{
				throw;
			}
			catch(Exception)
			{
			}

			if (inputValue >= min && inputValue <= max)
			{
				box.BackColor = Colors.InputFieldValidBackground;
			}
			else
			{
				// A read-only box never shows the invalid colour.
				if (!box.ReadOnly)
				{
					box.BackColor = Colors.InputFieldInvalidBackground;
				}
				else
				{
					box.BackColor = Colors.InputFieldValidBackground;
				}
			}
		}
		/// <summary>
		/// Textbox lost focus event.
		/// </summary>
		private void textBox_LostFocus(object sender, EventArgs e)
		{
			// Leaving either box commits the value, just as Enter does.
			RaiseEvent();
		}

		#endregion

		#region IUICues Member

		Color IInPlaceUICues.PropertyBackColor
		{
			set //textBox BackColorの設定
			{
				// The assigned colour itself is ignored; assigning one only triggers a recolour
				// against the range.
				UpdateTextboxColors();
			}
		}

		IUserInputConstraints[] IInPlaceUICues.UserInputConstraints
		{
			set
			{
				IUserInputConstraints[] constraints = value;
				if (constraints != null && constraints.Length != 0)
				{
					// The first constraint whose compatible type is Size wins. Others are skipped,
					// and if none match, the previous range is kept.
					foreach (IUserInputConstraints constraint in constraints)
					{
						object minValue, maxValue;
						if(constraint != null && constraint.CompatibleType(out minValue, out maxValue) == typeof(Size))
						{
							this.minValue = (Size)minValue;
							this.maxValue = (Size)maxValue;

							textBoxWidth.UserInputConstraints = 
                                new IUserInputConstraints[]
								{ new BasicUserInputConstraints(typeof(int), this.minValue.Width, this.maxValue.Width) };
							textBoxHeight.UserInputConstraints = 
                                new IUserInputConstraints[]
								{new BasicUserInputConstraints(typeof(int), this.minValue.Height, this.maxValue.Height) };

							break;
						}
					}
				}

				// Equal bounds mean unbounded, the same rule as in Start.
				if (minValue.Width == maxValue.Width)
				{
					textBoxWidth.UserInputConstraints = 
                        new IUserInputConstraints[]
						{ new BasicUserInputConstraints(typeof(int)) };
				}

				if (minValue.Height == maxValue.Height)
				{
					textBoxHeight.UserInputConstraints = 
                        new IUserInputConstraints[]
						{ new BasicUserInputConstraints(typeof(int)) };
				}

				// Recolours at once so that existing text is judged against the new range.
				UpdateTextboxColors();
			}
		}

		/// <summary>
		///  Show BalloonTip as invalidReason.
		/// </summary>
		void IInPlaceUICues.ShowInvalidReason(string invalidReason)
		{
			if (!IsDisposed && textBoxWidth != null)
			{
				// Balloons always appear on the width box, whichever axis is invalid.
				textBoxWidth.ShowBalloon(invalidReason);
			}
		}
		#endregion
		
		#region IInputSelectionHandler Member

		/// <summary>
		///		Gets or Sets the property descriptor
		/// </summary>
		public override PropertyDescriptor PropertyDescriptor
		{
			get
			{
				return this.propertyDescriptor;
			}
			set
			{
				propertyDescriptor = value;

				if (value != null)
				{
					if (textBoxWidth != null)
					{
						// Autotest ids use the "EDIT_" prefix and the "_Width" or "_Height"
						// suffix, and are set only for a non-null descriptor.
						textBoxWidth.SetAutotestInfo(CreateAutotestInfo("EDIT_", "_Width"));
					}

					if (textBoxHeight != null)
					{
						textBoxHeight.SetAutotestInfo(CreateAutotestInfo("EDIT_", "_Height"));
					}
				}
			}
		}
		#endregion
	}
}
