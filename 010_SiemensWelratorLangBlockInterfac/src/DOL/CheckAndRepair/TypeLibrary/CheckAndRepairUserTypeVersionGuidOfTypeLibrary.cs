using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.BlockInterface.DOL.CheckAndRepair.Common;
using Siemens.Welrator.Lang.PLInternal.BlockInterface;
using System;

namespace Siemens.Welrator.Lang.BlockInterface.DOL.CheckAndRepair.TypeLibrary
{
	/// <summary>
	/// Makes the user type version GUID in the XML root part match the version GUID of the library
	/// instance.
	/// </summary>
	internal class CheckAndRepairUserTypeVersionGuidOfTypeLibrary : ICheckAndRepairUserTypeVersionGuidOfTypeLibrary
	{
		private ICheckAndRepairTypeLibraryServiceProvider CheckAndRepairTypeLibraryServiceProvider { get; }

		private IInterfaceObjectWrapper InterfaceObjectWrapper
		{
			get { return CheckAndRepairTypeLibraryServiceProvider.InterfaceObjectWrapper; }
		}

		private ILibraryObjectWrapper LibraryObjectWrapper
		{
			get { return CheckAndRepairTypeLibraryServiceProvider.LibraryObjectWrapper; }
		}

		private ICoreObjectExtensionWrapper CoreObjectExtensionWrapper
		{
			get { return CheckAndRepairTypeLibraryServiceProvider.CoreObjectExtensionWrapper; }
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="CheckAndRepairUserTypeVersionGuidOfTypeLibrary"/> class.
		/// </summary>
		/// <param name="checkAndRepairTypeLibraryServiceProvider">
		/// Service provider
		/// </param>
		internal CheckAndRepairUserTypeVersionGuidOfTypeLibrary(ICheckAndRepairTypeLibraryServiceProvider checkAndRepairTypeLibraryServiceProvider)
		{
			CheckAndRepairTypeLibraryServiceProvider = checkAndRepairTypeLibraryServiceProvider ?? throw new ArgumentNullException("checkAndRepairTypeLibraryServiceProvider");
		}

		#region ICheckAndRepairUserTypeVersionGuidOfTypeLibrary Members

		/// <summary>
		/// Core of checks and repairs the Version GUID of the user type in the XML part if the block is inside the type library.
		/// </summary>
		/// <param name="declaration">The declaration.</param>
		/// <param name="repair">if set to <code>true</code> [repair].</param>
		/// <param name="logger">The logger.</param>
		public void CheckAndRepair(IDeclaration declaration, IConsistencyLogger logger, bool repair)
		{
			var codeObject = declaration.CoreObject;
			var xrpCoreObject = declaration.StorageManager.Root.PartCoreObject;

			// only block inside the type library should save user type version GUID
			if (declaration.IsDB || declaration.IsLibraryBlockOrIDB)
			{
				return;
			}

			if (LibraryObjectWrapper.HasDomainPropertyValue(codeObject, "IsCodedBlockInLibraryContext"))
			{
				return;
			}
			ICoreObject copyVersionElement = InterfaceObjectWrapper.GetReleasedCopyVersionElement(codeObject);
			// Continues only for blocks with a released copy version element or blocks inside the
			// type library.
			if (copyVersionElement == null && !CoreObjectExtensionWrapper.IsInsideTypeLibrary(codeObject))
			{
				return;
			}

			Guid version;
			Guid userTypeVersionGuid;
			Guid nestedTypeId;

			// TryGetTypeAndVersionGuidFromUserLibInstance returns false if
			// * no user defined library was registered (absolutely unlikely) or
			// * the user defined library (PL.lib) is broken
			// otherwise it returns the type guid and version guid of the type
			if (!LibraryObjectWrapper.TryGetTypeAndVersionGuidFromUserLibInstance(codeObject, out nestedTypeId, out version))
			{
				// log this problem
				logger.LogVersionGuidIsNotAvailable(codeObject);
				return;
			}

			userTypeVersionGuid = InterfaceObjectWrapper.GetUserTypeVersionGuid(xrpCoreObject);
			// Only reached after a successful lookup, so a mismatch is logged and repaired against
			// the version GUID of the library instance.
			if (userTypeVersionGuid != version)
			{
				logger.LogUserTypeVersionGuidIsNotEqualToVersionGuidOfTheVersionElement(codeObject, version);
				if (repair)
				{
					RepairUserTypeVersionGuid(xrpCoreObject, version);
				}
			}
		}
		#endregion ICheckAndRepairUserTypeVersionGuidOfTypeLibrary Members

		private void RepairUserTypeVersionGuid(ICoreObject xmlRootPartCoreObject, Guid versionGuid)
		{
			InterfaceObjectWrapper.SetUserTypeVersionGuid(xmlRootPartCoreObject, versionGuid);
		}
	}
}
