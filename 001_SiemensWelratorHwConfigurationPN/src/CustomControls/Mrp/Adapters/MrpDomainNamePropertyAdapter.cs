/*
 * Exposes an MRP domain name as an editable string property. A write goes to CreateDomainCommand
 * when the owning container is a dummy, and to the name aspect's set handler otherwise. Validation
 * is delegated to the subnet's domain validator. After InitializeObjectChangeSubscription, each
 * PropertyChanged event re-reads the name from the aspect and keeps PropertyValue in step with it.
 * Dispose detaches that handler again.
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
	internal class MrpDomainNamePropertyAdapter : DomainManagementPropertyAdapterBase, IPnCommonCommandPropertyAdapter, System.IDisposable
	{
		public MrpDomainNamePropertyAdapter(ISubnetCommandTargetBLAspect subnetCommandTargetBLAspect, ISubnetBLAspectContainer subnetBLAspectContainer, IHwcnCommonCommandPropertyContainer owner, string propertyName, ICoreObject hardwareObject, string name)
			: base(subnetCommandTargetBLAspect, subnetBLAspectContainer, owner, propertyName, hardwareObject)
		{
			// The change handler calls ToString on this value, so name should not be null.
			base.PropertyValue = name;
			AddStyle(HwcnCommonCommandStyles.None);
			AddValidation(this);
		}

		public override void SetValueWithoutCommand(object value)
		{
			// A value that is not a string becomes null here and is passed on as null.
			string text = value as string;
			if (IsDummy)
			{
				SubnetCommandTargetBLAspect.CreateDomainCommand(text);
			}
			else
			{
				MrpDomainBLAspectContainer.MrpDomainNameBLAspect.SetHandler(this, text);
			}
		}

		public override bool ValidateValue(object inputValue, ITypeDescriptorContext typeContext, CultureInfo cultureInfo, IErrorInfo errorInfo)
		{
			return SubnetBLAspectContainer.DomainValidatorBLAspect.ValidateMrpDomainName(inputValue, typeContext, cultureInfo, errorInfo);
		}

		public void InitializeObjectChangeSubscription()
		{
			base.PropertyChanged += new System.EventHandler<PropertyAdapterUpdateEventArgs>(MrpDomainNamePropertyAdapter_PropertyChanged);
		}

		private void MrpDomainNamePropertyAdapter_PropertyChanged(object sender, PropertyAdapterUpdateEventArgs e)
		{
			if (base.HardwareObject == null)
			{
				return;
			}
			string text = MrpDomainBLAspectContainer.MrpDomainNameBLAspect.GetHandler(this) as string;
			// The name is assigned only when it differs, so an unchanged name is not written back.
			if (text != base.PropertyValue.ToString())
			{
				base.PropertyValue = text;
			}
		}

		/// <summary>
		/// Hides the base Dispose. Because the class lists IDisposable again, calls through the
		/// interface reach this method. A fresh delegate removes the handler because delegates with
		/// the same target and method compare equal.
		/// </summary>
		public new void Dispose()
		{
			base.PropertyChanged -= new System.EventHandler<PropertyAdapterUpdateEventArgs>(MrpDomainNamePropertyAdapter_PropertyChanged);
		}

		protected internal override void InitializeInternalObjectState()
		{
			PropertyType = typeof(string);
			Browsable = true;
			Enable = true;
			ReadOnly = false;
		}
	}
}
