/*
 * Sets the Minimum and Maximum of a SpinControl by overriding its limit hooks. Limits come from a
 * limits service or Limits object, from the device proxy's range values for the edited property,
 * or from a RangeAttribute. When they are disabled, the near-full Int32 range is used.
 */
using System;
using System.ComponentModel;
using Siemens.Welrator.Hmi.Utah.Common.Base;
using Siemens.Welrator.Hmi.Utah.Device;

namespace Siemens.Welrator.Hmi.Utah.Common.UI.UITypeEditorInPlace
{
	/// <summary>
	/// Spin control that takes its limits from the device proxy or range attribute.
	/// </summary>
	public class SpinControlPrxLimit : SpinControl
	{
		public SpinControlPrxLimit(bool isInGrid) : base(isInGrid)
		{}

		/// <summary>
		/// Limitに使用するPropertyを取得する
		/// </summary>
		/// <returns></returns>
		protected override PropertyDescriptor GetPropertyDescriptor()
		{
			// An explicitly assigned descriptor takes precedence over the one in typeContext.
			PropertyDescriptor descriptor = this.propertyDescriptor;

			if (descriptor == null)
			{
				// Get propertyDescriptor from typeContext.
				descriptor = this.typeContext.PropertyDescriptor;
			}

			return descriptor;
		}

		/// <summary>
		///  Limitサービスか取得した制限値からLimitコントロールの制限値を変更する
		/// </summary>
		/// <param name="limitService"></param>
		/// <param name="limits"></param>
		protected override void SetLimitsFromLimits(IHmiLimitsService limitService, Limits limits)
		{
			this.Minimum = (decimal)limits.Minimum;
			this.Maximum = (decimal)limits.Maximum;
		}

		/// <summary>
		/// LimitサービスからLimitを取得する
		/// </summary>
		/// <param name="limitService"></param>
		protected override void SetLimitsFromService(IHmiLimitsService limitService)
		{
			this.Minimum = (decimal)limitService.Minimum;
			this.Maximum =(decimal)limitService.Maximum;
		}

		/// <summary>
		/// limit を unconstrainするケースに
		/// </summary>
		protected override void DisableLimits()
		{
			// Each bound sits one inside the Int32 extreme.
			this.Minimum = Int32.MinValue + 1;
			this.Maximum = Int32.MaxValue - 1;
		}

		/// <summary>
		///  個別にLimitを取得する
		///  RangeAttributeからLimitを取得します
		/// </summary>
		/// <returns></returns>
		protected override bool GetSpecialLimits()
		{
			Siemens.Welrator.Hmi.Utah.Device.IHmiDeviceProxy proxy = null;
			// Without a context there is nothing to resolve, so false is returned.
			if (this.typeContext == null)
			{
				return false;
			}

			// A component reaches its proxy through its site's HmiObject; a non-component
			// IHmiObject instance is itself cast to the proxy.
			IComponent comp = this.typeContext.Instance as IComponent;
			if (comp != null)
			{
				IUtahSite site = comp.Site as IUtahSite;
				if (site != null)
				{
					IHmiObject hmiObject = site.HmiObject;
					if (hmiObject != null)
					{
						proxy = hmiObject.Proxy as IHmiDeviceProxy;
					}
				}
			}
			else if (this.typeContext.Instance is IHmiObject) 
			{
				proxy = this.typeContext.Instance as IHmiDeviceProxy;
			}

			if (proxy != null)
			{
				object maxValue = null;
				object minValue = null;

				if (typeContext.PropertyDescriptor != null)
				{
					// Range values are looked up by the edited property's name; with no
					// descriptor, both bounds stay null.
					maxValue = proxy.GetRangeValues(typeContext.PropertyDescriptor.Name).MaxValue;
					minValue = proxy.GetRangeValues(typeContext.PropertyDescriptor.Name).MinValue;
				}

				// Missing bounds fall back to the same values DisableLimits uses: Int32.MaxValue -
				// 1 and Int32.MinValue + 1.
				if (maxValue == null)
				{
					maxValue = 2147483646;
				}

				if (minValue == null)
				{
					minValue = -2147483647;
				}

				this.Maximum = Convert.ToDecimal(maxValue);			
				this.Minimum = Convert.ToDecimal(minValue);
				return true;
			}
			else if (typeContext != null && typeContext.Instance is IComponent && typeContext.PropertyDescriptor != null)
			{
				// The descriptor is fetched again from the instance's own properties, so any
				// RangeAttribute on that property is found.
				PropertyDescriptor descriptor = TypeDescriptor.GetProperties(typeContext.Instance)[typeContext.PropertyDescriptor.Name];
				if (descriptor != null)
				{
					RangeAttribute rangeAttribute =  descriptor.Attributes[typeof(RangeAttribute)] as RangeAttribute;
					if (rangeAttribute != null)
					{
						this.Maximum = Convert.ToDecimal(rangeAttribute.MaxValue);
						this.Minimum = Convert.ToDecimal(rangeAttribute.MinValue);
						return true;
					}
				}
			}

			// False means neither a proxy nor a RangeAttribute supplied limits.
			return false;
		}
	}
}
