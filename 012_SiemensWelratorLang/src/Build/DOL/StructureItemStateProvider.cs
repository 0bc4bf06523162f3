/*
 * Chooses the state object for a structure item from its root. A root whose core object targets a
 * device proxy gets the default state, and a tag gets the tag state. IECPL system types get the
 * system-block state and unsupported kinds get a not-supported state. The remaining user data
 * types, data blocks and code blocks get the IECPL object state. Each state receives a small
 * services object that wraps what it needs; tags receive a DummyErrorInfo that only stores the
 * values set on it.
 */
using System;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.DomainServices;
using Siemens.Automation.DomainServices.StructureProvider;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.IPI.Core.Model;
using Siemens.Welrator.Lang.Blocks.DOLExternal;
using Siemens.Welrator.Lang.IPI.DOLExternal;
using Siemens.Welrator.Lang.Make.DOL;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Utilities;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;

namespace Siemens.Welrator.Lang.Build.DOL
{
	internal class StructureItemStateProvider : IStructureItemStateProvider
	{
		IStructureItemState IStructureItemStateProvider.GetStructureItemState(IStructureItem structureItem)
		{
			if (structureItem == null)
				throw new ArgumentNullException(nameof(structureItem));

			// An item that is itself a root is used directly; otherwise its Root is used.
			var structureRoot = structureItem as IStructureRoot ?? structureItem.Root;
			// The device proxy check runs before the tag check, so a tag under a device proxy also
			// gets the default state.
			if (structureRoot != null && IsStructureFromFromDeviceProxy(structureRoot.GetService<ICoreObject>()))
				return new DefaultStructureItemState();

			var tag = structureRoot as IBLTag;
			if (tag != null)
			{
				var services = new StructureItemStateForTagServices(tag, new DummyErrorInfo());
				return new StructureItemStateForTag(services);
			}

			var coreObject = structureRoot?.GetService<ICoreObject>();
			// An object with no IECPL object is rejected with InvalidOperationException.
			var iecplObject = coreObject.GetIECPLObject();
			if (iecplObject == null)
				throw new InvalidOperationException("StructureItemState for this object is not supported");

			// System types are tested before the unsupported check, because IsNotSupportedObject
			// would also reject user data types and code blocks of kind System.
			if (IsSystemTypeObject(iecplObject))
			{
				var servicesSystemBlocks = new StructureItemStateForSystemBlocksServices(iecplObject);
				return new StructureItemStateForSystemBlocks(servicesSystemBlocks);
			}

			if (IsNotSupportedObject(iecplObject))
				return new NotSupportedStructureItemState();

			var servicesIecplObjects = new StructureItemStateForIecplObjectsServices(coreObject);
			return new StructureItemStateForIecplObjects(servicesIecplObjects);
		}

		/// <summary>
		/// True for anything other than a user data type, data block or code block, and also for
		/// any of those with kind System.
		/// </summary>
		private static bool IsNotSupportedObject(IIECPLObject iecplObject)
		{
			//	Only a user defined type, a datablock and a code block can be structure item.
			if (!(iecplObject is IUserDataType) && !(iecplObject is IDataBlock) && !(iecplObject is ICodeBlock))
				return true;

			if (iecplObject.Kind == BlockKind.System)
				return true;

			return false;
		}

		/// <summary>
		/// A system data type is always a system item. User data types, code blocks and function
		/// block templates count only when their kind is System, and nothing else counts.
		/// </summary>
		private bool IsSystemTypeObject(IIECPLObject iecplObject)
		{
			if (iecplObject is ISystemDataType)
				return true;

			// A code block or fB-/fC-Template of a system library is a system item
			if (!(iecplObject is IUserDataType) && !(iecplObject is ICodeBlock) && !(iecplObject is IInternalFunctionBlockTemplate))
				return false;

			return iecplObject.Kind == BlockKind.System;
		}

		/// <summary>
		/// True only when the core object has a target whose type is IPIControllerTargetData; a
		/// null core object or target gives false.
		/// </summary>
		private static bool IsStructureFromFromDeviceProxy(ICoreObject structureRootCoreObject)
		{
			// Tags from a plugged in device proxy also adopt this state. Default state is needed for export.
			if (structureRootCoreObject?.GetTarget() == null)
				return false;
			var target = structureRootCoreObject.GetTarget();

			return target != null && target.IsTypeOf(typeof(IPIControllerTargetData));
		}

		/// <summary>
		/// Adapts a core object to the services of StructureItemStateForIecplObjects; only
		/// IsIecplObjectValid checks for a null or deleted object, while the other members read the
		/// core object directly.
		/// </summary>
		internal class StructureItemStateForIecplObjectsServices : StructureItemStateForIecplObjects.IServices
		{
			private readonly ICoreObject m_CoreObject;

			public IWorkingContext WorkingContext
			{
				get { return m_CoreObject.GetWorkingContext(); }
			}

			public bool IsIecplObjectValid
			{
				get { return m_CoreObject != null && !m_CoreObject.IsDeleted; }
			}

			public byte[] ObjectId
			{
				get { return m_CoreObject.Id.ToByteArray(); }
			}

			public StructureItemStateForIecplObjectsServices(ICoreObject coreObject)
			{
				m_CoreObject = coreObject;
			}
		}

		private class StructureItemStateForTagServices : StructureItemStateForTag.IServices
		{
			public IBLTag Tag { get; }
			public IErrorInfo ErrorInfo { get; }
			public StructureItemStateForTagServices(IBLTag tag, IErrorInfo errorInfo)
			{
				Tag = tag;
				ErrorInfo = errorInfo;
			}
		}

		private class StructureItemStateForSystemBlocksServices : StructureItemStateForSystemBlocks.IServices
		{
			public IIECPLObject IecplObject { get; }

			public StructureItemStateForSystemBlocksServices(IIECPLObject iecplObject)
			{
				IecplObject = iecplObject;
			}
		}

		/// <summary>
		/// A plain holder that reports nothing itself, so a validation outcome can only be read
		/// back through ErrorState.
		/// </summary>
		private class DummyErrorInfo : IErrorInfo
		{
			public string ErrorDescription { get; set; }
			public ErrorState ErrorState { get; set; }
		}
	}
}
