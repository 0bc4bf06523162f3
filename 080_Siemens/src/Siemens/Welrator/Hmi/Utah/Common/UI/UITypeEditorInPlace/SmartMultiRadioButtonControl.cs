using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing.Design;
using System.Reflection;
using Siemens.Welrator.Hmi.Utah.Common.Base;
using Siemens.Welrator.Hmi.Utah.Common.UI.UITypeEditorLibrary;
using Siemens.Welrator.Hmi.Utah.Common.UI.UIHelpers;
using Siemens.Welrator.Hmi.Utah.Common.UI.Controls;
using Control = System.Windows.Forms.Control;

namespace Siemens.Welrator.Hmi.Utah.Common.UI.UITypeEditorInPlace
{
	/// <summary>
	/// In-place editor that shows one radio button per value.
	/// </summary>
	public class SmartMultiRadioButtonControl : TemplateUIEditorControl
	{
		private ICollection buttonInfoCollection;
		private bool startFlag;
		/// <summary>
		/// This holds a zero-based button index, not the enum or int value itself.
		/// </summary>
		protected int checkedValue;
		private System.ComponentModel.Container components;
		protected List<System.Windows.Forms.RadioButton> radioButtonControls;

		protected ICollection ButtonInfoCollection
		{
			get
			{
				return this.buttonInfoCollection;
			}
		}

		protected virtual object CheckedValue
		{
			get
			{
				return checkedValue;
			}
			set
			{
				// Setting this converts the value to an index through GetEnumValue, so value 1
				// becomes index 0.
				checkedValue = GetEnumValue(value);
			}
		}

		/// <summary>
		///  The constructor
		/// </summary>
		/// <param name="buttonInfoCollection">the button collection information</param>
		public SmartMultiRadioButtonControl(ICollection buttonInfoCollection)
		{
			// A null collection skips InitializeComponent, which leaves radioButtonControls null.
			if (buttonInfoCollection != null)
			{
				this.buttonInfoCollection = buttonInfoCollection;

				// Required designer support
				InitializeComponent();			
			}
		}

		#region Component Designer generated code
		/// <summary>
		///		Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				foreach(Control control in this.Controls)
				{
					if (control is RadioButton)
					{
						((RadioButton)control).CheckedChanged -= new EventHandler(RaiseEvent);
					}
				}

				if( components != null )
					components.Dispose();
			}
			base.Dispose( disposing );
		}

		/// <summary>
		///		Required method for Designer support
		/// </summary>
		private void InitializeComponent()
		{
			radioButtonControls = new List<System.Windows.Forms.RadioButton>(buttonInfoCollection.Count);
			this.SuspendLayout();
			
			try
			{
				foreach (Control buttonInfo in buttonInfoCollection)
				{
					RadioButton radioButton = new RadioButton();

					if (radioButtonControls.Count > 0)
					{
						// Place below the previous button.
						if (radioButtonControls[radioButtonControls.Count-1].Visible)
						{
							// 余白も考慮し25ずらす
							radioButton.Location = new System.Drawing.Point(
								radioButtonControls[radioButtonControls.Count-1].Location.X,
								radioButtonControls[radioButtonControls.Count-1].Location.Y + 25);
						}
						else
						{
							radioButton.Location = new System.Drawing.Point(
								radioButtonControls[radioButtonControls.Count-1].Location.X,
								radioButtonControls[radioButtonControls.Count-1].Location.Y);
						}
					}
					else
					{
						radioButton.Location = buttonInfo.Location;
					}

					radioButton.Visible = buttonInfo.Visible;
					radioButton.Enabled = buttonInfo.Enabled;
					radioButton.Name = buttonInfo.Name;
					radioButton.Text = buttonInfo.Text;

					radioButton.Size = new System.Drawing.Size(256, 24);

					radioButton.CheckedChanged += new EventHandler(RaiseEvent);

					this.Controls.Add(radioButton);
					radioButtonControls.Add(radioButton);
				}

				this.Name = "MultiRadioButtonControl";
				this.Size = new System.Drawing.Size(256, 48);
			}
			finally
			{
				this.ResumeLayout(false);
			}
		}

		#endregion
		#region TemplateUIEditorControl Member
		/// <summary>
		///		Gets or sets the currently checked value.
		///		For enum properties the matching enum value is returned.
		/// </summary>
		public override object Value
		{
			get
			{
				if (typeContext.PropertyDescriptor.PropertyType.IsEnum)
				{
					Array enumValues = typeContext.PropertyDescriptor.PropertyType.GetEnumValues();
					// The stored index is turned back into an enum member by its position in
					// GetEnumValues. Indices outside that range are returned as the int value.
					if (this.CheckedValue is int && (int)this.CheckedValue >= 0 && (int)this.CheckedValue < enumValues.Length)
					{
						return enumValues.GetValue((int)this.CheckedValue);
					}
				}
				return this.CheckedValue is int ? (object)((int)this.CheckedValue + 1) : this.CheckedValue;
			}
			set
			{
				int checkedIndex = GetEnumValue(value);
				// Out-of-range indices, including -1 for values that are not int or enum, leave
				// the current check unchanged.
				if (checkedIndex >= 0 && checkedIndex < radioButtonControls.Count)
				{
					radioButtonControls[checkedIndex].Checked = true;
				}
			}
		}

		/// <summary>
		///  Start Editor.
		/// </summary>
		/// <param name="typeContext">the ITypeDescriptorContext value</param>
		/// <param name="context">Editor context</param>
		/// <param name="value">the value</param>
		public override void Start(ITypeDescriptorContext typeContext, IContext context, object value)
		{
			DoStart(typeContext, context, value);
		}
		#endregion

		#region IPropertyGridEditorCore Member

		/// <summary>
		/// DoStart
		/// </summary>
		/// <param name="typeContext">the ITypeDescriptorContext value</param>
		/// <param name="context">Editor context</param>
		/// <param name="value">the value</param>
		protected virtual void DoStart(ITypeDescriptorContext typeContext, IContext context, object value)
		{
			// startFlag keeps the CheckedChanged events raised during setup from being reported as
			// user edits.
			startFlag = true;
			//Changed style of "value".
			if (value != null)
			{
				// The index is stored before InitValue so that InitValue checks the matching
				// button.
				this.CheckedValue = value;
				// explicit clean up RadioButtons.
				this.InitValue();
			}

			// The base start runs after the value is applied and before typeContext is read below.
			base.Start (typeContext, context, value);

			Type type = typeContext.PropertyDescriptor.PropertyType;

			if (type.IsEnum)
			{
				// Retrieves ValueType Enum Value.
				object editor = typeContext.PropertyDescriptor.GetEditor(typeof(UITypeEditor));
				if (editor.GetType().IsSubclassOf(typeof(UIEnumComboEditor)))
				{
					// Construct a reference to the IsEnumValueAllowed method using reflection.
					System.Reflection.FieldInfo field =
						editor.GetType().GetField("typeContext", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic);
					if (field != null)
					{
						// The context is written into the editor's private typeContext field so
						// that IsEnumValueAllowed can judge in the context of this property.
						field.SetValue(editor, typeContext);
					}

					MethodInfo method = editor.GetType().GetMethod("IsEnumValueAllowed", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic);
					if (method != null)
					{
						// Invoke IsEnumValueAllowed method using reflection to ask for whether and what enumnerations are allowed.
						Array enumNames = type.GetEnumValues();
						// Enum positions are matched to buttons by index. This assumes one button
						// per enum member, in declaration order.
						for (int i = 0; i < enumNames.Length; i++)
						{
							object allowed = method.Invoke(editor, new object[]{enumNames.GetValue(i)});
							// A null result leaves that button's enabled state as InitValue set
							// it.
							if (allowed != null)
							{
								radioButtonControls[i].Enabled = (bool)allowed;
							}
						}
					}
				}
			}

			startFlag = false;
		}

		/// <summary>
		/// Init to all radio value.
		/// </summary>
		private void InitValue()
		{
			// Enable all controls.
			foreach(System.Windows.Forms.RadioButton radioButton in this.radioButtonControls)
			{
				// Every button is enabled again first, so restrictions from a previous start do
				// not carry over.
				radioButton.Enabled = true;
			}

			if (checkedValue >= 0 && checkedValue < radioButtonControls.Count)
			{
				radioButtonControls[checkedValue].Checked = true;
			}
		}

		/// <summary>
		///  Raise Event.
		/// </summary>
		private void RaiseEvent(object sender, EventArgs e)
		{
			System.Windows.Forms.RadioButton radioButton = sender as System.Windows.Forms.RadioButton;
			if (!startFlag && radioButton != null && radioButton.Checked)
			{
				// The button's position in the list becomes the new index. Only the button that
				// becomes checked reports, and the button that becomes unchecked is ignored.
				checkedValue = radioButtonControls.IndexOf(radioButton);
				RaiseValueChangedEvent(this, new EventArgs());
			}

		}

		#endregion

		#region IInputSelectionHandler Overrides
		/// <summary>
		/// Gets all controls in collection as an array
		/// </summary>
		/// <returns>Controls array</returns>
		public override System.Windows.Forms.Control[] BaseControls
		{
			get
			{
				System.Windows.Forms.Control[] confirmControls = null;
				// With no buttons, the control itself is returned so the array is never empty.
				if (this.Controls.Count > 0)
				{
					confirmControls = new Control[this.Controls.Count];
					this.Controls.CopyTo(confirmControls, 0);
				}
				else
				{
					confirmControls = new Control[1];
					confirmControls[0] = this;
				}
				return confirmControls;
			}
		}

		/// <summary>
		/// This unset this because this is not user input filed.
		/// </summary>
		public override bool NameCanBeOverwrite
		{
			get
			{
				return false;
			}
		}

		/// <summary>
		/// set propertyDescriptor Property.
		/// </summary>
		public override PropertyDescriptor PropertyDescriptor
		{
			get
			{
				return this.propertyDescriptor;
			}
			set
			{
				// Update Propert Descriptor.
				this.propertyDescriptor = value;

				// Set Autortest
				if (value != null)
				{
					foreach (RadioButton radioButton in radioButtonControls)
					{
						// Test ids are "RADIO_" plus the property name plus the button index, for
						// example "RADIO_Mode0".
						radioButton.SetAutotestInfo("RADIO_" + propertyDescriptor.Name + radioButtonControls.IndexOf(radioButton).ToString());
					}
				}
			}
		}
		#endregion

		/// <summary>
		/// value conver to int enum type.
		/// </summary>
		/// <param name="value"></param>
		/// <returns></returns>
		private int GetEnumValue(object value)
		{
			int tmpCheckValue = -1;
			// Ints and enums map to index value - 1, so 1 becomes 0 and 3 becomes 2. Any other
			// type gives -1.
			if(value is int || value.GetType().IsEnum)
			{
				tmpCheckValue = (int)value - 1;
			}

			return tmpCheckValue;
		}
	}
}
