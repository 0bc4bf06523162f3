using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Siemens.Welrator.Hmi.Utah.Common.Base;
using Siemens.Welrator.Hmi.Utah.Common.UI.UITypeEditorLibrary;
using Siemens.Welrator.Hmi.Utah.Device;

namespace Siemens.Welrator.Hmi.Utah.Common.UI.UITypeEditorInPlace
{
	/// <summary>
	/// Numeric editor with up and down buttons. ObtainLimits sets its range: limits of its own
	/// (GetSpecialLimits, for derived controls) first, else the limits service's limits of the edited
	/// property, else the service's general limits; without a service the range is open.
	/// </summary>
	public class SpinControl : TemplateUIEditorControl, IInPlaceUICues
	{
		private readonly NumericUpDown upDown;
		private readonly ToolTip invalidReasonTip = new ToolTip();

		public SpinControl(bool isInGrid)
		{
			this.upDown = new NumericUpDown { Dock = DockStyle.Fill };
			if (isInGrid)
			{
				this.upDown.BorderStyle = BorderStyle.None;
			}
			this.upDown.ValueChanged += this.RaiseValueChangedEvent;
			this.Controls.Add(this.upDown);
			this.DisableLimits();
		}

		public decimal Minimum
		{
			get { return this.upDown.Minimum; }
			set { this.upDown.Minimum = value; }
		}

		public decimal Maximum
		{
			get { return this.upDown.Maximum; }
			set { this.upDown.Maximum = value; }
		}

		/// <summary>The number, in the type of the edited property where it is known.</summary>
		public override object Value
		{
			get
			{
				Type propertyType = this.GetPropertyDescriptor()?.PropertyType;
				return propertyType != null && propertyType != typeof(object)
					? Convert.ChangeType(this.upDown.Value, propertyType)
					: (object)this.upDown.Value;
			}
			set
			{
				decimal number = value == null ? 0m : Convert.ToDecimal(value);
				this.upDown.Value = Math.Max(this.Minimum, Math.Min(this.Maximum, number));
			}
		}

		public override Control BaseControl
		{
			get { return this.upDown; }
		}

		public void ObtainLimits()
		{
			if (this.GetSpecialLimits())
			{
				return;
			}
			IServiceProvider provider = (IServiceProvider)this.typeContext ?? this.context;
			IHmiLimitsService limitService = provider?.GetService(typeof(IHmiLimitsService)) as IHmiLimitsService;
			if (limitService == null)
			{
				this.DisableLimits();
				return;
			}
			PropertyDescriptor descriptor = this.GetPropertyDescriptor();
			if (descriptor != null)
			{
				this.SetLimitsFromLimits(limitService, limitService[descriptor]);
			}
			else
			{
				this.SetLimitsFromService(limitService);
			}
			this.upDown.Increment = limitService.Increment > 0 ? limitService.Increment : 1;
		}

		protected virtual PropertyDescriptor GetPropertyDescriptor()
		{
			return this.propertyDescriptor ?? this.typeContext?.PropertyDescriptor;
		}

		protected virtual void SetLimitsFromLimits(IHmiLimitsService limitService, Limits limits)
		{
			this.Minimum = limits.Minimum;
			this.Maximum = limits.Maximum;
		}

		protected virtual void SetLimitsFromService(IHmiLimitsService limitService)
		{
			this.Minimum = limitService.Minimum;
			this.Maximum = limitService.Maximum;
		}

		protected virtual void DisableLimits()
		{
			this.Minimum = int.MinValue;
			this.Maximum = int.MaxValue;
		}

		/// <summary>Sets limits of the control's own; whether it did.</summary>
		protected virtual bool GetSpecialLimits()
		{
			return false;
		}

		Color IInPlaceUICues.PropertyBackColor
		{
			set { this.upDown.BackColor = value; }
		}

		/// <summary>A constraint of a number type narrows the range to its bounds.</summary>
		IUserInputConstraints[] IInPlaceUICues.UserInputConstraints
		{
			set
			{
				if (value == null)
				{
					return;
				}
				foreach (IUserInputConstraints constraints in value)
				{
					object minValue = null, maxValue = null;
					Type type = constraints?.CompatibleType(out minValue, out maxValue);
					if (type != null && type.IsPrimitive && minValue != null && maxValue != null)
					{
						this.Minimum = Convert.ToDecimal(minValue);
						this.Maximum = Convert.ToDecimal(maxValue);
					}
				}
			}
		}

		void IInPlaceUICues.ShowInvalidReason(string invalidReason)
		{
			if (!this.IsDisposed)
			{
				this.invalidReasonTip.Show(invalidReason, this.upDown, 0, this.upDown.Height);
			}
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				this.invalidReasonTip.Dispose();
			}
			base.Dispose(disposing);
		}
	}
}
