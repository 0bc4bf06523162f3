/*
 * Declares the internal make contract on top of IMake, covering block-to-type dependencies,
 * dependency sorting and resequencing, marking dependents for make, and per-PLC checks for library
 * changes, duplicates before download and block numbers.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.CommonServices;
using Siemens.Welrator.Lang.Build.DOLExternal.OFGMF;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Automation.DomainServices.Util.Abstractions;
using Siemens.Welrator.Lang.Build.DOLExternal;
using System.Collections.Generic;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;

namespace Siemens.Welrator.Lang.Make
{
	public interface IMakeInternal : IMake
	{
		void AddDependency(ICoreObject block, ICoreObject externalType);

		void ResortIntoSequence(ICoreObject block, List<int> proposedSeqIDs);

		void MarkDependentBlocksForMake(ICoreObject block);

		ICollection<ICoreObject> SortBlocksByDependency(IList<ICoreObject> scopeObjects);

		bool HasLibChangedSinceLastCompile(VELVOTROInfo plc);

		IInterfaceDependencies GetInterfaceDependencies(VELVOTROInfo plc);

		IDuplicateResolverBeforeDownload GetDuplicateResolverForCheckBeforeDownload(VELVOTROInfo plc, int blockCount);

		BlockNumberError IsBlockNumberCausingError(VELVOTROInfo plc, BlockClass blockClass, int numValue, bool blockAlreadyCreated);
	}
	/// <summary>
	/// The first five members take the implicit values 0 to 4, so the explicit numbering picks up
	/// at 5 with no gap and runs to Unknown at 21; PLC and Plc are distinct members, with values 13
	/// and 14.
	/// </summary>
	public enum ScopeIdentifier
	{
		None,
		CompletePLC,
		AllSoftwareUnits,
		ProgramBlocksFolder,
		SomeUnits,
		// Members the PLC languages name that this copy lacked (values follow the last one).
		AllProjectObjects = 5,
		Complete = 6,
		DynamicSection = 7,
		IncrementalWithExistingPlcUnits = 8,
		IncrementalWithoutPlcUnits = 9,
		Invalid = 10,
		LibraryProject = 11,
		LibraryStandard = 12,
		PLC = 13,
		Plc = 14,
		PlcDataTypes = 15,
		ProgramBlocks = 16,
		ScopeOfDependentProjectObjects = 17,
		TestEnvironmentResource = 18,
		Unit = 19,
		Units = 20,
		Unknown = 21,
	}
}
