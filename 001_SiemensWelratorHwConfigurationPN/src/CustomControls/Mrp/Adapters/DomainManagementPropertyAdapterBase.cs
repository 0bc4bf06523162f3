/*
 * Base class for the property adapters that edit MRP domain settings. It keeps the subnet command
 * target and the subnet aspect container given by the caller, and it builds an MRP domain aspect
 * container for the adapter's hardware object. Subclasses register themselves as their own
 * validator through ValidateValue and set their property metadata in
 * InitializeInternalObjectState.
 */
using System.ComponentModel;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.CommonInterface;
using Siemens.Welrator.HwConfiguration.DataContractUtility.AdapterPropertyBLLayer;
using Siemens.Welrator.HwConfiguration.PNFunctions.CustomControls.Common;
using Siemens.Welrator.HwConfiguration.PNFunctions.CustomControls.Mrp.Containers;
using Siemens.Welrator.HwConfiguration.PNFunctions.DomainManagement.Aspect._Interface;
using Siemens.Welrator.HwConfiguration.PNFunctions.DomainManagement.Aspect.Container._Interface;
using Siemens.Welrator.HwConfiguration.PNFunctions.Interface;
namespace Siemens.Welrator.HwConfiguration.PNFunctions.CustomControls.Mrp.Adapters
{
	internal abstract class DomainManagementPropertyAdapterBase : PnIoCommonCommandBaseAdapter, IPropertyValidateValue
	{
		internal ISubnetCommandTargetBLAspect SubnetCommandTargetBLAspect
		{
			get;
			private set;
		}
		internal ISubnetBLAspectContainer SubnetBLAspectContainer
		{
			get;
			private set;
		}
		internal IMrpDomainBLAspectContainer MrpDomainBLAspectContainer
		{
			get;
			private set;
		}

		/// <summary>
		/// PropertyOwner is cast directly, so reading this throws InvalidCastException unless the
		/// owner is a DomainsContainerPropertyContainer. Subclasses use it to choose between
		/// creating a domain and editing one.
		/// </summary>
		internal bool IsDummy
		{
			get
			{
				return ((DomainsContainerPropertyContainer)(object)PropertyOwner).IsDummy;
			}
		}

		protected DomainManagementPropertyAdapterBase(ISubnetCommandTargetBLAspect subnetCommandTargetBLAspect, ISubnetBLAspectContainer subnetBLAspectContainer, IHwcnCommonCommandPropertyContainer owner, string propertyName, ICoreObject hardwareObject)
			: base(owner, propertyName, hardwareObject)
		{
			SubnetCommandTargetBLAspect = subnetCommandTargetBLAspect;
			SubnetBLAspectContainer = subnetBLAspectContainer;
			// Built from base.HardwareObject, which the base constructor has already received, so
			// a hardware object is needed at construction.
			MrpDomainBLAspectContainer = new DomainManagement.Aspect.Container.MrpDomainBLAspectContainer(base.HardwareObject.GetConfigObject());
		}

		public abstract bool ValidateValue(object inputValue, ITypeDescriptorContext typeContext, System.Globalization.CultureInfo cultureInfo, IErrorInfo errorInfo);

		protected internal abstract void InitializeInternalObjectState();
	}
}
