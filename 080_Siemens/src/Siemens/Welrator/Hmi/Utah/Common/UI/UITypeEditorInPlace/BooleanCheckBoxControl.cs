/*
 * Edits a bool as one check box that fills the control. Value sets Checked from anything
 * Convert.ToBoolean accepts and ignores null. OnCheckedChanged raises the value-changed event for
 * every change except those made while Start runs with startFlag set. No old value is kept, so
 * each toggle raises exactly one event.
 */
namespace Siemens.Welrator.Hmi.Utah.Common.UI.UITypeEditorInPlace
{
	using System;
	using System.ComponentModel;
	using System.Windows.Forms;

	using Siemens.Welrator.Hmi.Utah.Common.Base;
	using Siemens.Welrator.Hmi.Utah.Common.UI.UITypeEditorLibrary;
	using CheckBox = Siemens.Welrator.Hmi.Utah.Common.UI.Controls.CheckBox;

	/// <summary>Editor control of a bool value as one check box (checked for true).</summary>
	public class BooleanCheckBoxControl : TemplateUIEditorControl
	{
		private CheckBox checkBox;
		private bool startFlag;

		public BooleanCheckBoxControl()
		{
			this.checkBox = new CheckBox();
			this.SuspendLayout();
			this.checkBox.Name = "checkBox";
			this.checkBox.Text = string.Empty;
			this.checkBox.Dock = DockStyle.Fill;
			this.checkBox.CheckedChanged += this.OnCheckedChanged;
			this.Controls.Add(this.checkBox);
			this.Name = "BooleanCheckBoxControl";
			this.Size = new System.Drawing.Size(256, 20);
			this.ResumeLayout(false);
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				// The handler is removed before base.Dispose, so disposing the box raises no value
				// change.
				this.checkBox.CheckedChanged -= this.OnCheckedChanged;
			}
			base.Dispose(disposing);
		}

		public override object Value
		{
			get { return this.checkBox.Checked; }
			set
			{
				// With null the box keeps its current check state.
				if (value != null)
				{
					this.checkBox.Checked = Convert.ToBoolean(value);
				}
			}
		}

		public override Control[] BaseControls
		{
			get { return new Control[] { this.checkBox }; }
		}

		public override void Start(ITypeDescriptorContext typeContext, IContext context, object value)
		{
			this.startFlag = true;
			base.Start(typeContext, context, value);
			this.startFlag = false;
		}

		public override PropertyDescriptor PropertyDescriptor
		{
			get { return this.propertyDescriptor; }
			set
			{
				this.propertyDescriptor = value;
				if (value != null)
				{
					this.checkBox.SetAutotestInfo("CHECK_" + value.Name);
				}
			}
		}

		private void OnCheckedChanged(object sender, EventArgs e)
		{
			// Changes made while base.Start loads the starting value are not reported as edits.
			if (!this.startFlag)
			{
				this.RaiseValueChangedEvent(this, EventArgs.Empty);
			}
		}
	}
}
