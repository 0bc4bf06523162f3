using System;

namespace Siemens.Welrator.Lang.BlockInterface.DOL.CheckAndRepair.TypeLibrary
{
	/// <summary>
	/// Checks and repairs the type library relationships with dependent elements.
	/// </summary>
	internal class CheckAndRepairTypeLibrary : Common.ICheckAndRepair
	{
		private IDeclaration Declaration { get; }

		private IConsistencyLogger Logger { get; }

		private bool Repair { get; }

		private static bool IsProjectConvertActive
		{
			get { return BlockInterfaceContext.IsProjectConvertActive; }
		}

		private ICheckAndRepairTypeLibraryServiceProvider CheckAndRepairTypeLibraryServiceProvider { get; }

		private ICheckTrackingGuidOfTypeLibrary CheckTrackingGuidOfTypeLibrary
		{
			get { return CheckAndRepairTypeLibraryServiceProvider.CheckTrackingGuidOfTypeLibrary; }
		}

		private ICheckAndRepairUserTypeVersionGuidOfTypeLibrary CheckAndRepairUserTypeVersionGuidOfTypeLibrary
		{
			get { return CheckAndRepairTypeLibraryServiceProvider.CheckAndRepairUserTypeVersionGuidOfTypeLibrary; }
		}

		private ICheckInterfaceAccessesOfTypeLibraryInDependingBlocks CheckInterfaceAccessesOfTypeLibraryInDependingBlocks
		{
			get { return CheckAndRepairTypeLibraryServiceProvider.CheckInterfaceAccessesOfTypeLibraryInDependingBlocks; }
		}

		private ICheckAndRepairDependenciesOfTypeLibrary CheckAndRepairDependenciesOfTypeLibrary
		{
			get { return CheckAndRepairTypeLibraryServiceProvider.CheckAndRepairDependenciesOfTypeLibrary; }
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="CheckAndRepairTypeLibrary"/> class.
		/// </summary>
		/// <param name="declaration">The declaration.</param>
		/// <param name="repair">if set to <c>true</c> [repair].</param>
		/// <param name="logger">The logger.</param>
		/// <param name="checkAndRepairTypeLibraryServiceProvider">Service provider.</param>
		/// <exception cref="System.ArgumentNullException"><c>declaration</c> is a null reference (Nothing in Visual Basic).</exception>
		internal CheckAndRepairTypeLibrary(IDeclaration declaration, bool repair, IConsistencyLogger logger, ICheckAndRepairTypeLibraryServiceProvider checkAndRepairTypeLibraryServiceProvider)
		{
			Declaration = declaration ?? throw new ArgumentNullException("declaration");
			Logger = logger ?? throw new ArgumentNullException("logger");
			CheckAndRepairTypeLibraryServiceProvider = checkAndRepairTypeLibraryServiceProvider ?? throw new ArgumentNullException("checkAndRepairTypeLibraryServiceProvider");

			Repair = repair;
		}
		#region ICheckAndRepair Members

		/// <summary>
		/// Core of checks and repairs the type library relationships with dependent elements.
		/// </summary>
		/// <returns>
		///	True, if tracking GUIDs are equal. Otherwise the tracking GUIDs are unequal and false is returned.
		/// </returns>
		public bool CheckAndRepair()
		{
			// check and repair invalid usages of library blocks in type library block
			CheckAndRepairDependenciesOfTypeLibrary.CheckAndRepair(Declaration, Logger, Repair);

			// The dependency repair runs first, so the tracking GUID is checked on the state it
			// leaves behind.
			bool isValidTrackingGuid = CheckTrackingGuidOfTypeLibrary.Check(Declaration);
			if (!isValidTrackingGuid)
			{
				Logger.LogTypeLibInvalidTrackingGuid();
				// Interface accesses of depending blocks are checked only for an invalid tracking
				// GUID and never while a project conversion is active.
				if (!IsProjectConvertActive)
				{
					CheckInterfaceAccessesOfTypeLibraryInDependingBlocks.Check(Declaration, Logger);
				}
			}

			// The user type version GUID check runs whatever the tracking GUID result was; only
			// that result is returned.
			CheckAndRepairUserTypeVersionGuidOfTypeLibrary.CheckAndRepair(Declaration, Logger, Repair);

			return isValidTrackingGuid;
		}

		#endregion ICheckAndRepair Members
	}
}
