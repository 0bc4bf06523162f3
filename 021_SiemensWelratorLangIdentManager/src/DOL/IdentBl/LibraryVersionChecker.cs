/*
 * Maps the result of a library service version check onto IdentStates flags for an instruction or
 * a data block. The static CheckLibraryVersion overloads do the mapping and need no instance; the
 * instance methods pull the target, library object id, version id and temporary ident state from
 * the wrapped instruction. CheckForCompatibleLibraryVersion adds a pass over the instruction's
 * placements to accept an older type version when every placement's implementation is compatible.
 * IncrementOrDecrementSymbolInformationNeeded compares the symbol information requirements of two
 * library versions to choose a counter direction.
 */
using System;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.PLInternal;
using Siemens.Welrator.Lang.CrossReference.DOLExternal;
using Siemens.Welrator.Lang.IdentManager.DOL.IdentBl.Enums;
using Siemens.Welrator.Lang.IdentManager.DOL.IdentBl.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;

namespace Siemens.Welrator.Lang.IdentManager.DOL.IdentBl
{
	internal sealed class LibraryVersionChecker : ILibraryVersionChecker
	{
		readonly IInstructionPrivate m_InstructionIdent;

		internal LibraryVersionChecker(IInstructionPrivate instruction)
		{
			m_InstructionIdent = instruction;
		}

		/// <summary>
		/// A data block without source library info is treated as valid; otherwise its type and
		/// version guids are checked against its controller target.
		/// </summary>
		public static IdentStates CheckLibraryVersion(IDataBlock dataBlock, VELVOTROLibraryServiceInternal libraryService,
			IdentStates identState)
		{
			if (dataBlock == null)
				throw new ArgumentNullException("dataBlock");

			var libInfo = dataBlock.SourceLibraryInfo;
			if (libInfo == null)
				return SetIdentStateValid(identState);

			return CheckLibraryVersion(libraryService, dataBlock.ControllerTarget,
				libInfo.TypeGuid, libInfo.VersionGuid, identState);
		}

		public static IdentStates CheckLibraryVersion(VELVOTROLibraryServiceInternal libraryService, ICoreObject target,
			Guid libraryObjectId, Guid versionId, IdentStates identState)
		{
			// Without a library service or a target nothing can be checked, and the state passes
			// through unchanged.
			if (libraryService == null || target == null)
				return identState;

			// New or changed type library version
			switch (libraryService.CheckElementVersion(target, libraryObjectId, versionId, null))
			{
				// Ok clears both library-resume flags; any result not listed in this switch leaves
				// identState as it came in.
				case LVSDefines.VersionCheckResult.Ok:
					identState = SetIdentStateValid(identState);
					break;

				case LVSDefines.VersionCheckResult.SameTypeOldVersion:
					// Take this by default, because its possible that the existing info can be assumed again, by changing the version by hand
					identState &= ~IdentStates.NotExist;
					identState &= ~IdentStates.ConfirmedResumedWithNewTypeLibrary;
					identState |= IdentStates.UnableToResumeWithBackwardsIncompatibleTypeLibrary;
					break;

				// Mirror of the old-version case: the incompatibility flag is cleared and the
				// resumed-with-new-library flag set, with NotExist cleared in both.
				case LVSDefines.VersionCheckResult.CheckInFromOriginatorLibrary:
					identState &= ~IdentStates.NotExist;
					identState &= ~IdentStates.UnableToResumeWithBackwardsIncompatibleTypeLibrary;
					identState |= IdentStates.ConfirmedResumedWithNewTypeLibrary;
					break;
			}
			return identState;
		}

		/// <summary>
		/// After both library flags are cleared, a state with no flags left becomes Exists; e.g. a
		/// state holding only ConfirmedResumedWithNewTypeLibrary turns into Exists, while NotExist
		/// plus that flag stays NotExist.
		/// </summary>
		static IdentStates SetIdentStateValid(IdentStates identState)
		{
			identState &= ~IdentStates.UnableToResumeWithBackwardsIncompatibleTypeLibrary;
			identState &= ~IdentStates.ConfirmedResumedWithNewTypeLibrary;
			if (identState == 0)
				identState = IdentStates.Exists;
			return identState;
		}

		#region ILibraryVersionChecker implementation

		public IdentStates CheckForCompatibleLibraryVersion()
		{
			var identState = CheckLibraryVersion(m_InstructionIdent.LibElementServices.LibraryService,
				m_InstructionIdent.IdentManager.Target, m_InstructionIdent.LibraryObjectId, m_InstructionIdent.VersionId,
				m_InstructionIdent.TempIdentState);

			// An old library version is still accepted when every placement uses a compatible
			// implementation; the method then returns that single flag in place of the combined
			// state, so any other flags are not passed on.
			if (identState.HasFlag(IdentStates.UnableToResumeWithBackwardsIncompatibleTypeLibrary)
			    && IsCurrentLibraryVersionCompatibleToInstructionVersion())
				return IdentStates.ConfirmedResumedWithCompatibleTypeLibrary;

			return identState;
		}

		/// <summary>
		/// Returns false with Decrement when either guid is missing, when both are equal ignoring
		/// case, or when the modification kind is neither of the two library switches handled
		/// below.
		/// </summary>
		public bool IncrementOrDecrementSymbolInformationNeeded(string oldVersionGuid, string newVersionGuid, IdentModified identModifiedState,
			out BinaryCounter binaryCounter)
		{
			binaryCounter = BinaryCounter.Decrement;

			if(oldVersionGuid.IsNullOrEmpty() || newVersionGuid.IsNullOrEmpty() || oldVersionGuid.Equals(newVersionGuid, StringComparison.InvariantCultureIgnoreCase))
				return false;
			
			var lib = m_InstructionIdent.LibElementServices.LibraryService;
			var target = m_InstructionIdent.IdentManager.Target;
			var oldVersionPartSymbolInfoValues = PLCLibrarySymbolInformation.GetIecplPartSymbolInformationValues(target, lib, oldVersionGuid);
			var newVersionPartSymbolInfoValues = PLCLibrarySymbolInformation.GetIecplPartSymbolInformationValues(target, lib, newVersionGuid);

			// Switching to the offline modifiable library compares the part symbol information
			// requirement, switching to the online one compares the path requirement; only a rise
			// from the old to the new version gives Increment, equal or lower values keep
			// Decrement.
			switch (identModifiedState)
			{
				case IdentModified.TypeInstanceLibraryFromOnlineToOfflineModifiableTypeLibrary: 
				{
					if (oldVersionPartSymbolInfoValues.IecplPartSymbolInformationRequired < newVersionPartSymbolInfoValues.IecplPartSymbolInformationRequired)
						binaryCounter = BinaryCounter.Increment;
					return true;
				}
				case IdentModified.TypeInstanceLibraryFromOflineToOnlineModifiableTypeLibrary: 
				{
					if (oldVersionPartSymbolInfoValues.IecplPartSymbolInformationPathRequired < newVersionPartSymbolInfoValues.IecplPartSymbolInformationPathRequired)
						binaryCounter = BinaryCounter.Increment;
					return true;
				}
				default: return false;
			}
		}
		
		/// <summary>
		/// True for an instruction with no placements; a single incompatible placement is enough
		/// for false.
		/// </summary>
		bool IsCurrentLibraryVersionCompatibleToInstructionVersion()
		{
			foreach (var instructionPlacement in m_InstructionIdent.Locations)
			{
				var implementationDetails = m_InstructionIdent.GetInstructionUsageForLocation(instructionPlacement.NetId, instructionPlacement.UId).InstructionImplementation.GetImplementationDetails();
				if (!IsCompatibleImplementation(implementationDetails))
					return false;
			}

			return true;
		}

		bool IsCompatibleImplementation(IInstructionImplementationDetails implementationDetails)
		{
			// Unknown implementations are never compatible and fallback implementations always
			// are; any other kind is judged by its original part name through the library element
			// services.
			switch (implementationDetails.Implementation)
			{
				case TypeOfInstructionImplementation.Unknown:
					return false;
				case TypeOfInstructionImplementation.Fallback:
					return true;
				default:
					return IsCompatibleInstructionPart(implementationDetails.OriginalPartName);
			}
		}

		bool IsCompatibleInstructionPart(string instructionPartName)
		{
			return m_InstructionIdent.LibElementServices.IsCompatibleInstructionPart(instructionPartName);
		}
		#endregion
	}
}
