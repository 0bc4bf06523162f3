using System;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues;
using Siemens.Welrator.HwConfiguration.Model;
using Siemens.Welrator.HwConfiguration.PNFunctions.IntegratedSharedDevice.ActionHandlers.Initialize;
using Siemens.Welrator.HwConfiguration.PNFunctions.IODevice.SharedDevice.PISD.Common;
using Siemens.Welrator.HwConfiguration.PNFunctions.Common;
using ICoreObject = Siemens.Automation.ObjectFrame.ICoreObject;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.PNFunctions.IDevice.SharedIDevice;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.IODevice.SharedDevice.PISD.ActionHandlers.Initialize.Aspect
{
	/// <summary>
	/// Provides access to shared I/O device related properties.
	/// </summary>
	internal class SharedDeviceItemInitializeAspect : ISharedDeviceItemInitializeAspect
	{
		/// <summary>
		/// Represents the module
		/// </summary>
		private readonly IConfigBase m_DeviceItem;

		/// <summary>
		/// SharedAccessInfo representation
		/// </summary>
		private readonly Lazy<ISharedAccessInfo> m_SharedAccessInfo;

		/// <summary>
		/// Headmodule-subslot SharedDeviceItemInitializeAspect instance representation.
		/// </summary>
		private ISharedDeviceItemInitializeAspect m_HeadSubModule;

		/// <summary>
		/// Gets a value indicating whether this device item belongs to a integrated I-/IO-device proxy.
		/// </summary>
		public bool BelongsToIntegratedSharedCapableIODevice
		{
			get { return this.SharedAccessInfo.BelongsToIntegratedSharedCapableIODevice; }
		}

		/// <summary>
		/// Gets the id of the assigned default connector, or <see cref="ObjectId.Null"/> if there is none.
		/// </summary>
		public ObjectId DefaultConnectedIoConnector
		{
			get
			{
				return ProjectIntegratedSharedDeviceService.GetAssignedDefaultConnector(this.m_DeviceItem)?.Id ?? ObjectId.Null;
			}
		}

		/// <summary>
		/// Headmodule-subslot SharedDeviceItemInitializeAspect instance.
		///
		/// If this instance is no module or submodule, the result is null.
		/// </summary>
		public ISharedDeviceItemInitializeAspect HeadSubModule
		{
			get
			{
				// The headmodule's position-0 element is looked up once and cached, but only after
				// a successful lookup; a null result is not cached and is retried on the next
				// read.
				if (m_DeviceItem != null && m_HeadSubModule == null)
				{
					var hs = m_DeviceItem.CoreObject.GetHeadmodule().GetElementByPositionNumber(0);
					if (hs == null) return null;

					// The child aspect wraps the element's config object, so its shared access
					// info is loaded independently and lazily.
					m_HeadSubModule = new SharedDeviceItemInitializeAspect(hs.GetConfigObject());
				}

				return m_HeadSubModule;
			}
		}

		/// <summary>
		/// Indicates whether device item is submodule
		/// </summary>
		public bool IsSubmodule
		{
			get { return DeviceItemType.IsSubModule(m_DeviceItem); }
		}

		/// <summary>
		/// Indicates whether device item is module
		/// </summary>
		public bool IsModule
		{
			get { return DeviceItemType.IsModule(m_DeviceItem); }
		}

		/// <summary>
		/// Indicate wheter device item is port
		/// </summary>
		public bool IsPort
		{
			get { return DeviceItemType.IsPort(m_DeviceItem); }
		}

		/// <summary>
		/// Gets the shared access value based on the AssignedIODeviceConnectorId relation.
		/// </summary>
		public SharedAccessResult? PDevSharedAccessResult
		{
			get
			{
				// The cast assumes the shared device info also implements the internal interface;
				// with no interface submodule there is no PDev result and null is returned.
				var interfaceSubmodule = ((ISharedDeviceInfoInternal)this.SharedAccessInfo.SharedDeviceInfo).InterfaceSubmodule;
				if (interfaceSubmodule == null)
				{
					return null;
				}

				// The access info is derived from the interface submodule, not from this item, so
				// the result reflects the interface's assignment.
				var sharedDeviceInfo = this.SharedAccessInfo.SharedDeviceInfo.CreateSharedAccessInfo(interfaceSubmodule.CoreObject);
				return sharedDeviceInfo.ToSharedAccessResult();
			}
		}

		/// <summary>
		/// Indicate wheter device item has shared i/o assignment attribute
		/// </summary>
		public bool HasSharedIOAssignmentAttribute
		{
			get { return this.SharedAccessInfo.HasSharedAssignmentValue; }
		}

		/// <summary>
		/// Gets or sets shared-I/O-device attribute
		/// </summary>
		public SharedAccessResult SharedAccessor
		{
			get
			{
				return this.SharedAccessInfo.ToSharedAccessResult();
			}

			set
			{
				// Unlike the copy aspect, this uses the item's own facade with no null check.
				SharedDeviceUtility.SetAccessIntegrated(
					          m_DeviceItem.CoreObject,
					          value.AssignmentValue,
					          false,
					          false,
					          m_DeviceItem.HwcnBasicsFacade,
					          value.AssignedIODeviceConnectorId);
			}
		}

		/// <summary>
		/// Gets the SharedAccessInfo representation
		/// </summary>
		private ISharedAccessInfo SharedAccessInfo { get { return this.m_SharedAccessInfo.Value; } }

		/// <summary>
		/// Initializes a new instance of the <see cref="SharedDeviceItemInitializeAspect" /> class.
		/// </summary>
		/// <param name="deviceItem">The device item.</param>
		public SharedDeviceItemInitializeAspect(IConfigBase deviceItem)
		{
			this.m_DeviceItem = deviceItem;
			// Deferred so the shared access info is only resolved when a property first needs it,
			// and then reused for the life of the aspect.
			this.m_SharedAccessInfo = new Lazy<ISharedAccessInfo>(() => IntegratedSharedIAndIoDeviceService.GetSharedAccessInfo(deviceItem.CoreObject));
		}
	}
}
