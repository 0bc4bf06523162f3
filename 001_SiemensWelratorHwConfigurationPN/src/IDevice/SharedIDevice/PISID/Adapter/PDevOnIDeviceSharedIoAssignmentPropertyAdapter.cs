using System;

using Siemens.Automation.ObjectFrame;
using Siemens.Automation.UI.Controls;
using Siemens.Welrator.HwConfiguration.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.PNFunctions.IntegratedSharedDevice.Helpers.PropertyAdapters;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.IDevice.SharedIDevice.PISID.Adapter
{
	/// <summary>
	/// Special case: The shared access of a PDev on an IDevice is located at the IDevice, but have to be configured at the PDev interface submodule.
	/// So this class is needed, that is located at the interface submodule to configure the shared access directly there.
	/// </summary>
	internal sealed class PDevOnIDeviceSharedIoAssignmentPropertyAdapter : SharedIoAssignmentPropertyAdapter
	{
		public PDevOnIDeviceSharedIoAssignmentPropertyAdapter(ICoreObject interfaceSubmodule)
		{
			if (interfaceSubmodule == null)
			{
				throw new ArgumentNullException(nameof(interfaceSubmodule));
			}

			// The factory returns null for objects that are not interface submodules, which is
			// rejected below rather than passed on to Initialize.
			IInterfaceSubmoduleSID interfaceSubmoduleSid = DomainObjectFactorySID.FromInterfaceSubmodule(interfaceSubmodule);

			if (interfaceSubmoduleSid == null)
			{
				throw new ArgumentException("PDevOnIDeviceSharedIoAssignmentPropertyAdapter needs an interface submodule", nameof(interfaceSubmodule));
			}

			// Only an interface submodule on a shared-capable IDevice carries the shared access
			// this adapter configures.
			if (!interfaceSubmoduleSid.IsSharedIDeviceCapable)
			{
				throw new ArgumentException("PDevOnIDeviceSharedIoAssignmentPropertyAdapter needs an interface submodule than lives on a shared capable IDevice", nameof(interfaceSubmodule));
			}

			// The interface submodule is both the configured object and the interface, so reads
			// and writes land on the PDev submodule itself.
			this.Initialize(interfaceSubmoduleSid.ConfigObject, interfaceSubmoduleSid);
		}

		/// <summary>
		/// The adapter is enabled only while the PDev is parametrized decentrally; the attribute
		/// defaults to false when absent.
		/// </summary>
		public override bool Enable
		{
			get
			{
				return this.CoreObject.GetConfigObject().AttributeAccess.GetAnyAttribute<bool>("PnPdevParametrizationDecentral", new AttributeAccessCode(), false);
			}
		}
	}
}
