/*
 * Exposes whether this adapter's MRP domain is the default domain as a bool property. A write
 * makes the domain the default through the aspect, and validation is delegated to the subnet's
 * domain validator. InitializeInternalObjectState seeds the value. After subscription, each
 * PropertyChanged event re-reads IsDefault and updates the value when it differs.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.OnlineHelp.Utilities;
using Siemens.Welrator.HwConfiguration.CommonInterface;
using Siemens.Welrator.HwConfiguration.PNFunctions.DomainManagement.Aspect._Interface;
using Siemens.Welrator.HwConfiguration.PNFunctions.DomainManagement.Aspect.Container._Interface;
using Siemens.Welrator.HwConfiguration.PNFunctions.Interface;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.CustomControls.Mrp.Adapters
{
	internal class MrpIsDefaultPropertyAdapter : DomainManagementPropertyAdapterBase, IPnCommonCommandPropertyAdapter, System.IDisposable
	{
		public MrpIsDefaultPropertyAdapter(ISubnetCommandTargetBLAspect subnetCommandTargetBLAspect, ISubnetBLAspectContainer subnetBLAspectContainer, IHwcnCommonCommandPropertyContainer owner, string propertyName, ICoreObject hardwareObject)
			: base(subnetCommandTargetBLAspect, subnetBLAspectContainer, owner, propertyName, hardwareObject)
		{
			// Uses the ErrorPossible style, unlike the None style of the name adapter.
			AddStyle(HwcnCommonCommandStyles.ErrorPossible);
			AddValidation(this);
		}

		public override void SetValueWithoutCommand(object value)
		{
			// The incoming value is not read: any write calls SetDefault on the aspect.
			MrpDomainBLAspectContainer.MrpDefaultDomainBLAspect.SetDefault();
		}

		public override bool ValidateValue(object inputValue, ITypeDescriptorContext typeContext, CultureInfo cultureInfo, IErrorInfo errorInfo)
		{
			return SubnetBLAspectContainer.DomainValidatorBLAspect.ValidateIsDefaultDomain(inputValue, typeContext, cultureInfo, errorInfo);
		}

		public void InitializeObjectChangeSubscription()
		{
			base.PropertyChanged += new System.EventHandler<PropertyAdapterUpdateEventArgs>(Adapter_PropertyChanged);
		}

		private void Adapter_PropertyChanged(object sender, PropertyAdapterUpdateEventArgs e)
		{
			if (base.HardwareObject == null)
			{
				return;
			}
			bool isDefault = MrpDomainBLAspectContainer.MrpDefaultDomainBLAspect.IsDefault;
			// The unboxing cast needs PropertyValue to hold a bool, so
			// InitializeInternalObjectState must run before the first change event. A null value
			// would throw here.
			if ((bool)base.PropertyValue != isDefault)
			{
				base.PropertyValue = isDefault;
			}
		}

		public new void Dispose()
		{
			base.PropertyChanged -= new System.EventHandler<PropertyAdapterUpdateEventArgs>(Adapter_PropertyChanged);
		}

		protected internal override void InitializeInternalObjectState()
		{
			PropertyType = typeof(bool);
			// Seeds the value from the aspect; the comparison in Adapter_PropertyChanged relies on
			// this.
			base.PropertyValue = MrpDomainBLAspectContainer.MrpDefaultDomainBLAspect.IsDefault;
			Browsable = true;
			Enable = true;
			ReadOnly = false;
		}
	}
}
