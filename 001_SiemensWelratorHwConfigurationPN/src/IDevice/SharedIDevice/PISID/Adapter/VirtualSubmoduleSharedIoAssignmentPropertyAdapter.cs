/*
 * Configures shared IO assignment for a virtual submodule by working on the local submodule of a
 * virtual pair, with the opposite submodule as the sharable device item. Reads, writes and the
 * enable state go through the shared IDevice service's synchronized assignment. Change
 * notifications come from the base registration, or else from the local submodule's
 * VirtualSharedIoAssignment attribute.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Automation.UI.Controls;
using Siemens.Welrator.HwConfiguration.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues;
using Siemens.Welrator.HwConfiguration.PNFunctions.IntegratedSharedDevice.Helpers.PropertyAdapters;
using System;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.IDevice.SharedIDevice.PISID.Adapter
{
	/// <summary>
	/// Special case: On comparable IDevices with virtual submodules we take the virtual submodule as the shared object.
	/// The virtual submodule of the IDevice is ready only and the shared access of a virtual submodule on an IO-Device is configurable.
	/// This adapter impersonates, the shared access on the local virtual submodule.
	/// </summary>
	internal sealed class VirtualSubmoduleSharedIoAssignmentPropertyAdapter : SharedIoAssignmentPropertyAdapter
	{
		/// <summary>
		/// This is set once in the constructor and is never null afterwards, because a missing
		/// opposite throws.
		/// </summary>
		private readonly IVirtualSubmoduleSID m_LocalVirtualSubmoduleSid;
		/// <summary>
		/// This remembers which config object has the attribute handler attached, so unregistering
		/// detaches from the same object. It is null when nothing is attached.
		/// </summary>
		private IConfigBase m_AttachedVirtualSharableDeviceItem;

		public VirtualSubmoduleSharedIoAssignmentPropertyAdapter(ICoreObject virtualSubmodule)
		{
			if (virtualSubmodule == null)
			{
				throw new ArgumentNullException(nameof(virtualSubmodule));
			}

			IVirtualSubmoduleSID virtualSubmoduleSid = DomainObjectFactorySID.FromVirtualSubmodule(virtualSubmodule);

			if (virtualSubmoduleSid == null)
			{
				throw new ArgumentException("VirtualSubmoduleSharedIoAssignmentPropertyAdapter needs a virtual submodule", nameof(virtualSubmodule));
			}

			// Going two parent levels up reaches the interface submodule whose shared-IDevice
			// capability is checked and that is handed to Initialize.
			IInterfaceSubmoduleSID interfaceSubmoduleSid = virtualSubmoduleSid.Parent.Parent.InterfaceSubmodule;

			if (!interfaceSubmoduleSid.IsSharedIDeviceCapable)
			{
				throw new ArgumentException("VirtualSubmoduleSharedIoAssignmentPropertyAdapter needs a virtual submodule than lives on a shared capable IDevice", nameof(virtualSubmodule));
			}

			//if the virtualSubmoduleSid is local we take it; otherwise we configure its partner
			if (virtualSubmoduleSid.VirtualSlave is ILocalVirtualSlaveSID)
			{
				m_LocalVirtualSubmoduleSid = virtualSubmoduleSid;
			}
			else
			{
				// A non-local submodule without an opposite throws here, so the adapter never
				// starts without a local submodule.
				m_LocalVirtualSubmoduleSid = virtualSubmoduleSid.OppositeSubmodule ??
											 throw new NotSupportedException(
												 "VirtualSubmoduleSharedIoAssignmentPropertyAdapter could not find the local partner of the virtual submodule " +
												 virtualSubmodule.GetName());
			}

			this.Initialize(m_LocalVirtualSubmoduleSid.ConfigObject, interfaceSubmoduleSid);
		}

		protected override IConfigObject SharableDeviceItem
		{
			get
			{
				// This is null when the local submodule currently has no opposite.
				return (IConfigObject)m_LocalVirtualSubmoduleSid.OppositeSubmodule?.ConfigObject;
			}
		}

		protected override IIoDeviceConnectorSID AssignedConnector
		{
			get
			{
				return m_LocalVirtualSubmoduleSid.AssignedIoDeviceConnector;
			}
		}

		protected override SharedAccessResult AssignmentValue
		{
			get
			{
				return SharedIDeviceService.GetSynchronizedAssignment(CoreObject);
			}
			set
			{
				SharedIDeviceService.SetSynchronizedAssignment(CoreObject, value);
			}
		}

		public override bool Enable
		{
			get
			{
				return SharedIDeviceService.IsSynchronizedAssignmentEnabled(CoreObject);
			}
		}

		private void OnVirtualAssignmentAttributeChanged(object sender, ConfigObjectEventArgs e)
		{
			// Only VirtualSharedIoAssignment changes raise a property change.
			if (e.Attribute != "VirtualSharedIoAssignment")
			{
				return;
			}

			this.FirePropertyChangedEvent();
		}

		protected override bool RegisterAssignmentChangedEvents()
		{
			if (!base.RegisterAssignmentChangedEvents())
			{
				// This is the fallback when the base registration reports false. It listens on the
				// local submodule instead and keeps that object for unregistering.
				m_AttachedVirtualSharableDeviceItem = m_LocalVirtualSubmoduleSid.ConfigObject;
				m_AttachedVirtualSharableDeviceItem.Events.RegisterAttributeChanged("VirtualSharedIoAssignment", OnVirtualAssignmentAttributeChanged);
			}

			// This reports true in both branches.
			return true;
		}

		protected override void UnregisterAssignmentChangedEvents()
		{
			if (m_AttachedVirtualSharableDeviceItem != null)
			{
				// Clearing the field before unregistering makes a repeated call skip this block.
				IConfigBase configBase = m_AttachedVirtualSharableDeviceItem;
				m_AttachedVirtualSharableDeviceItem = null;
				configBase.Events.UnregisterAttributeChanged("VirtualSharedIoAssignment", OnVirtualAssignmentAttributeChanged);
			}
			base.UnregisterAssignmentChangedEvents();
		}
	}
}
