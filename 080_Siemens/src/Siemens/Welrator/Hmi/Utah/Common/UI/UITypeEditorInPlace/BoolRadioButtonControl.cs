/*
 * Edits a bool as a pair of radio buttons, the upper checked for true and the lower for false.
 * Value reads only the upper button but sets both. Start records the starting value while change
 * events are held back. RaiseEvent compares each CheckedChanged against that recorded value, so
 * one switch raises a single value-changed event. The button texts default to the True and False
 * strings and can be replaced from the collection given to the constructor.
 */
namespace Siemens.Welrator.Hmi.Utah.Common.UI.UITypeEditorInPlace
{
	using System;
	using System.Collections;
	using System.ComponentModel;
	using System.Windows.Forms;

	using Siemens.Welrator.Hmi.Utah.Common.Base;
	using Siemens.Welrator.Hmi.Utah.Common.UI.UITypeEditorLibrary;
	using RadioButton = Siemens.Welrator.Hmi.Utah.Common.UI.Controls.RadioButton;

	/// <summary>
	/// Editor control of a bool value as two radio buttons: the upper one (rbOne) stands for
	/// true, the lower one (rbTwo) for false. Their texts come from the entries named like them
	/// in the collection given (as for DoubleRadioButtonControl).
	/// </summary>
	public class BoolRadioButtonControl : TemplateUIEditorControl
	{
		private RadioButton rbOne;
		private RadioButton rbTwo;
		private bool oldValue;
		private bool startFlag;

		public BoolRadioButtonControl(ICollection buttonInfoCollection)
		{
			this.InitializeComponent();
			if (buttonInfoCollection != null)
			{
				foreach (object entry in buttonInfoCollection)
				{
					Control control = entry as Control;
					if (control == null)
					{
						continue;
					}
					// Any control entry whose name is not rbOne's sets rbTwo's text, so among
					// several such entries the last one wins.
					if (control.Name == this.rbOne.Name)
					{
						this.rbOne.Text = control.Text;
					}
					else
					{
						this.rbTwo.Text = control.Text;
					}
				}
			}
		}

		private void InitializeComponent()
		{
			this.rbOne = new RadioButton();
			this.rbTwo = new RadioButton();
			this.SuspendLayout();
			this.rbOne.Name = "rbOne";
			this.rbOne.Size = new System.Drawing.Size(256, 24);
			this.rbOne.TabIndex = 0;
			this.rbOne.Text = bool.TrueString;
			this.rbOne.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left;
			this.rbOne.CheckedChanged += this.RaiseEvent;
			this.rbTwo.Location = new System.Drawing.Point(0, 24);
			this.rbTwo.Name = "rbTwo";
			this.rbTwo.Size = new System.Drawing.Size(256, 24);
			this.rbTwo.TabIndex = 1;
			this.rbTwo.Text = bool.FalseString;
			this.rbTwo.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left;
			this.rbTwo.CheckedChanged += this.RaiseEvent;
			this.Controls.AddRange(new Control[] { this.rbTwo, this.rbOne });
			this.Name = "BoolRadioButtonControl";
			this.Size = new System.Drawing.Size(256, 48);
			this.ResumeLayout(false);
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				this.rbOne.CheckedChanged -= this.RaiseEvent;
				this.rbTwo.CheckedChanged -= this.RaiseEvent;
			}
			base.Dispose(disposing);
		}

		/// <summary>True while the upper button is checked.</summary>
		public override object Value
		{
			get { return this.rbOne.Checked; }
			set
			{
				// Null leaves both buttons as they are; a value Convert.ToBoolean cannot read
				// (such as the string "abc") throws.
				if (value != null)
				{
					bool on = Convert.ToBoolean(value);
					this.rbOne.Checked = on;
					this.rbTwo.Checked = !on;
				}
			}
		}

		public override Control[] BaseControls
		{
			get { return new Control[] { this.rbOne, this.rbTwo }; }
		}

		public override void Start(ITypeDescriptorContext typeContext, IContext context, object value)
		{
			// The flag keeps RaiseEvent silent while base.Start runs, so loading the starting
			// value raises no change.
			this.startFlag = true;
			base.Start(typeContext, context, value);
			// The state left after base.Start becomes the reference that later switches are
			// compared with.
			this.oldValue = (bool)this.Value;
			this.startFlag = false;
		}

		public override bool NameCanBeOverwrite
		{
			get { return false; }
		}

		public override PropertyDescriptor PropertyDescriptor
		{
			get { return this.propertyDescriptor; }
			set
			{
				this.propertyDescriptor = value;
				if (value != null)
				{
					this.rbOne.SetAutotestInfo("RADIO_" + value.Name + "_1");
					this.rbTwo.SetAutotestInfo("RADIO_" + value.Name + "_2");
				}
			}
		}

		// Switching fires CheckedChanged for both buttons; the value change is raised once.
		private void RaiseEvent(object sender, EventArgs e)
		{
			if (!this.startFlag && this.oldValue != (bool)this.Value)
			{
				this.oldValue = (bool)this.Value;
				this.RaiseValueChangedEvent(this, EventArgs.Empty);
			}
		}
	}
}
