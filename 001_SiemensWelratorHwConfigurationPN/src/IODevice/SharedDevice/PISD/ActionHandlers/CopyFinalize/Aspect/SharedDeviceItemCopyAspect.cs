using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues;
using Siemens.Welrator.HwConfiguration.Interpreter.Platform.Compiler;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Model;
using Siemens.Welrator.HwConfiguration.PNFunctions.IntegratedSharedDevice.ActionHandlers.CopyFinalize.Aspects;
using Siemens.Welrator.HwConfiguration.PNFunctions.Common;
using ICoreObject = Siemens.Automation.ObjectFrame.ICoreObject;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.PNFunctions.IDevice.SharedIDevice;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.IODevice.SharedDevice.PISD.ActionHandlers.CopyFinalize.Aspect
{
	/// <summary>
	/// Provides access to shared-IO-device attributes, with copy-finalize-specific defaults.
	/// </summary>
	internal class SharedDeviceItemCopyAspect : SharedModuleCopyAspect, ISharedDeviceItemCopyAspect
	{
		/// <summary>
		/// Represents the device item
		/// </summary>
		private readonly ICoreObject m_DeviceItem;

		/// <summary>
		/// Source of copy operation
		/// </summary>
		private readonly ICoreObject m_SourceItem;

		/// <summary>
		/// Indicates whether device item is module
		/// </summary>
		public bool IsModule
		{
			get { return DeviceItemType.IsModule(m_DeviceItem); }
		}

		/// <summary>
		/// Indicates whether device item is submodule
		/// </summary>
		public bool IsSubmodule
		{
			get { return DeviceItemType.IsSubModule(m_DeviceItem); }
		}

		/// <summary>
		/// Indicate wheter device item has shared i/o assignment attribute
		/// </summary>
		public bool HasSharedIOAssignmentAttribute
		{
			get { return SharedDeviceUtility.HasSharedIOAssignmentAttribute(m_DeviceItem); }
		}

		/// <summary>
		/// Headmodule of D/IDevice item
		/// </summary>
		public IHeadmoduleCopyAspect Headmodule
		{
			get
			{
				// Returns null when the item has no headmodule, so callers must check before using
				// the aspect.
				var headmodule = m_DeviceItem.GetHeadmodule();
				if (headmodule == null)
				{
					return null;
				}

				return new HeadmoduleCopyAspect(headmodule);
			}
		}

		/// <summary>
		/// Indicates whether SharedModuleCopyAspect has a IO Connector with corresponding ID
		/// </summary>
		/// <returns>True, when SharedModuleCopyAspect has a interface submodule wieh correspondig IO Connector</returns>
		public bool ParentHasConnector(ObjectId connectorId)
		{
			// Unlike Headmodule, this does not guard against a missing headmodule, so it must only
			// be called on items that have one.
			var interfacesubmodules = m_DeviceItem.GetHeadmodule().GetInterfaceSubmodules();
			foreach (var interfacesubmodule in interfacesubmodules)
			{
				var ioconnectors = ((ICoreObject)interfacesubmodule).GetIOConnectors();
				foreach (var ioconnector in ioconnectors)
				{
					// Returns on the first match across all interface submodules; a connector id
					// that occurs nowhere yields false.
					if (ioconnector.Id == connectorId)
						return true;

				}
			}
			return false;
		}

		/// <summary>
		/// Gets Source Item
		/// </summary>
		public ISharedModuleCopyAspect SourceItem
		{
			get
			{
				// A null source means there is no copy origin, as opposed to the item being its
				// own source.
				if (m_SourceItem == null)
				{
					return null;
				}
				// A new aspect is built on every read, so each access sees the source's current
				// assignment.
				return new SharedModuleCopyAspect(m_SourceItem);
			}
		}

		/// <summary>
		/// Indicates whether is Move or Copy Operation
		/// </summary>
		public bool IsMoveOperation
		{
			get;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="SharedDeviceItemCopyAspect"/> class
		/// </summary>
		/// <param name="deviceItem">DeviceItem</param>
		/// <param name="source">DeviceItem's source of copy operation</param>
		/// <param name="isMoveOperation">Indicates whether is Move or Copy Operation</param>
		public SharedDeviceItemCopyAspect(ICoreObject deviceItem, ICoreObject source, bool isMoveOperation)
			: base(deviceItem)
		{
			// The same object is also held by the base class as the module; both refer to one
			// device item.
			m_DeviceItem = deviceItem;
			m_SourceItem = source;
			IsMoveOperation = isMoveOperation;
		}
	}
}
