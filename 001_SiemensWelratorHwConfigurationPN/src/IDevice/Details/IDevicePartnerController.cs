/*
 * Shows the partner of an I-Device transfer area: for a Local name the container of the interface
 * submodule, otherwise the container of the device's controller. When the interface submodule is
 * shared I-Device capable, GetHandler first looks up the virtual submodule at the position number
 * and returns null or a placeholder when it is missing, not shared, or its access is unknown or
 * outside the project. For Remote names on a hosting, shared-capable interface the getter obtains
 * a shared-access adapter through a named method call and caches it, falling back to the base
 * adapter on failure.
 */
using System;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using System.Linq;
using Siemens.Welrator.HwConfiguration.Basics.Utilities.AddressMapping;
using Siemens.Welrator.HwConfiguration.PNFunctions.Common;
using Siemens.Welrator.HwConfiguration.PNFunctions.IntegratedSharedDevice.Helpers.PropertyAdapters;
using Siemens.Welrator.HwConfiguration.PNFunctions.IDevice.SharedIDevice;
using Siemens.Welrator.HwConfiguration.PNFunctions.IntegratedSharedDevice.Helpers;
using Siemens.Welrator.HwConfiguration.Basics.Basics;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.IDevice.Details
{
	class IDevicePartnerController : PartnerController
	{
		/// <summary>
		/// The property adapter used for shared access
		/// </summary>
		private IPropertyAdapter m_SharedAccessPropertyAdapter;

		/// <summary>
		/// Initializes a new instance of the <see cref="IDevicePartnerController"/> class.
		/// </summary>
		/// <param name="prefix">The prefix.</param>
		/// <param name="suffix">The suffix.</param>
		/// <param name="detailsController">The details controller.</param>
		internal IDevicePartnerController(string prefix, string suffix, IDetailsControllerBase detailsController)
			: base(prefix, suffix, detailsController)
		{
		}

		/// <summary>
		/// Collects all local and remote partners of the virtual module
		/// </summary>
		protected override object GetHandler(PropertyAdapterBase adapter)
		{
			// Set by the local and remote branches only; the shared I-Device branch returns
			// directly.
			IConfigBase refConfigBase;

			// for local partner target is positioned inside the controller
			if (this.Name.Contains("Local"))
			{
				// Any name containing Local takes this branch before the shared I-Device test is
				// reached.
				refConfigBase = this.DetailsController.InterfaceSubmodule.GetContainer();
			}
			else if (SharedIDeviceService.IsSharedIDeviceCapable(this.DetailsController.InterfaceSubmodule.CoreObject))
			{
				IConfigBase virtualIDevice = this.DetailsController.InterfaceSubmodule.GetVirtualIDevice(true);
				// A missing virtual I-Device and a missing submodule at this position number both
				// end in null below.
				IConfigObject virtualSubmodule = virtualIDevice != null ? virtualIDevice.GetVirtualSubmodule(this.DetailsController.PositionNumber) : null;
				if (virtualSubmodule == null)
				{
					return null;
				}

				IVirtualSubmoduleSID virtualSubmoduleSid = DomainObjectFactorySID.FromVirtualSubmodule(virtualSubmodule.ConfigObject);
				// Only submodules belonging to a shared I-Device show a partner here; others yield
				// null.
				if (!virtualSubmoduleSid.BelongsToSharedIDevice)
				{
					return null;
				}

				var sharedAccess = virtualSubmoduleSid.SharedAccess;
				// Unknown is tested before outside-of-project, so a state reporting both shows
				// AccessUnknown.
				if (sharedAccess.IsUnknown)
				{
					return SharedDevicePropertyAdapterHelper.AccessUnknown;
				}

				if (sharedAccess.IsOutsideOfProject)
				{
					return SharedDevicePropertyAdapterHelper.AccessOutsideOfProject;
				}

				// Same target as the remote branch, reached only after the shared-access checks
				// pass.
				return this.DetailsController.InterfaceSubmodule.GetControllerOfDevice().GetContainer().GetName();
			}
			else
			{
				// for remote partner, target is positioned besides of controller
				refConfigBase = this.DetailsController.InterfaceSubmodule.GetControllerOfDevice().GetContainer();
			}
			return refConfigBase.GetName();
		}

		protected override IPropertyAdapter PropertyAdapterInternal
		{
			get
			{
				// Local names and interfaces that are not hosting, shared-capable I-Devices use
				// the base adapter unchanged.
				if (!this.Name.Contains("Remote") || !this.IsIDeviceSharedAccessCapable)
				{
					return base.PropertyAdapterInternal;
				}

				if (m_SharedAccessPropertyAdapter != null)
				{
					return m_SharedAccessPropertyAdapter;
				}

				// A failed creation is not cached, so each later access retries the method call.
				IPropertyAdapter newSharedAccessPropertyAdapter = this.GetPropertyAdapterInternal();
				if (newSharedAccessPropertyAdapter == null)
				{
					return base.PropertyAdapterInternal;
				}

				m_SharedAccessPropertyAdapter = newSharedAccessPropertyAdapter;
				return m_SharedAccessPropertyAdapter;
			}
		}

		/// <summary>
		/// Also false when the factory returns null, since a property pattern does not match null.
		/// </summary>
		private bool IsIDeviceSharedAccessCapable => DomainObjectFactorySID.FromInterfaceSubmodule(this.DetailsController.InterfaceSubmodule) is
		{
			IsHostingIDevice: true, IsSharedIDeviceCapable: true
		};

		private IPropertyAdapter GetPropertyAdapterInternal()
		{
			var iDeviceCoreInterfaceSubmodule = SharedIDeviceService.GetLocalVirtualModuleCoreObjectFromInterfaceSubmodule(
				this.DetailsController.InterfaceSubmodule, this.DetailsController.PositionNumber);
			if (iDeviceCoreInterfaceSubmodule == null)
			{
				return null;
			}

			// SharedObject carries the local virtual module into the named method and
			// PropertyAdapter carries the created adapter back out.
			var method = this.DetailsController.InterfaceSubmodule.HwcnBasicsFacade.CreateMethodData();
			method.Name = "CreateSharedIoAssignmentForVirtualSubmodulePropertyAdapter";
			method.Arguments["SharedObject"] = iDeviceCoreInterfaceSubmodule;
			// A failed call, or a result that is not an IPropertyAdapter, yields null and the
			// getter falls back to the base adapter.
			if (!this.DetailsController.InterfaceSubmodule.BaseActions.CallMethod(method))
			{
				return null;
			}

			var retVal = method.Arguments["PropertyAdapter"];
			if (retVal is IPropertyAdapter propertyAdapter)
			{
				return propertyAdapter;
			}

			return null;
		}
	}
}
