/*
 * Declares how an offline and an online PLC entity are compared for SW units. Analyses take both
 * VelvoTroEntityInfo objects and return a bool with name sets as out parameters, readers pull
 * single properties from an entity, and two methods build the entity to download from the online
 * one. Several analyses take a unitsToBeDownloaded set as input, so the caller has to work out
 * that set before calling them.
 */
using Siemens.Automation.DomainModel;
using Siemens.Automation.ObjectFrame.BusinessLogic;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Welrator.Lang.Loader.PlcContent.DOLExternal;
using Siemens.Welrator.Lang.Loader.PlcContent.DOLInternal;
using Siemens.Welrator.Lang.ProgUnit.DOLExternal;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using System;
using System.Collections.Generic;
using System.Globalization;
using SwUnitReferenceTargetType = Siemens.Welrator.Lang.ProgUnit.DOLExternal.SwUnitReferenceTargetType;

namespace Siemens.Welrator.Lang.ProgUnit.DOLInternal
{
	/// <summary>
	/// Also extends IServiceProvider, so callers can request further services from an instance
	/// through GetService.
	/// </summary>
	public interface ISplSwUnitPlcEntityAccess : ISwUnitBase, IBusinessLogicObject, IServiceProvider
	{
		/// <summary>
		/// Both entity infos are settable and can be kept between calls, yet most methods still
		/// receive the entities as arguments.
		/// </summary>
		VelvoTroEntityInfo OfflinePlcEntityInfo { get; set; }

		VelvoTroEntityInfo OnlinePlcEntityInfo { get; set; }


		/// <summary>
		/// As C# out parameters, all five sets are assigned whenever the method returns, including
		/// when it returns false.
		/// </summary>
		bool AnalyseOnlineOfflineUnitEntity(
			VelvoTroEntityInfo offlinePlcEntity,
			VelvoTroEntityInfo onlinePlcEntity,
			out HashSet<string> sameUnits,
			out HashSet<string> changedUnits,
			out HashSet<string> conflictsUnits,
			out HashSet<string> offlineOnlyUnits,
			out HashSet<string> onlineOnlyUnits);

		/// <summary>
		/// Compares one named unit, and only in the comment cultures listed in
		/// commentCulturesToCompare.
		/// </summary>
		bool IsEqualForDownload(
			string unitName,
			VelvoTroEntityInfo offlinePlcEntity,
			VelvoTroEntityInfo onlinePlcEntity,
			IList<CultureInfo> commentCulturesToCompare);

		/// <summary>
		/// unitsToBeDownloaded is only an input here; any further units to download come back in a
		/// separate out set.
		/// </summary>
		bool AnalyseOnlineOfflineSystemBlockEntity(
			VelvoTroEntityInfo offlineTargetEntityInfo,
			VelvoTroEntityInfo onlineTargetEntityInfo,
			HashSet<string> unitsToBeDownloaded,
			out HashSet<string> usedSystemBlocks,
			out HashSet<string> conflictsSystemBlocks,
			out HashSet<string> deleteSystemBlocks,
			out HashSet<string> unitsToBeDownloadedToResolveSystemBlockHashSetConflicts);

		/// <summary>
		/// Besides the two sets, a single flag reports whether the PLC content itself needs a
		/// download.
		/// </summary>
		bool AnalyseOnlineOfflineSystemNamedValueTypeEntity(
			VelvoTroEntityInfo offlinePlcEntity,
			VelvoTroEntityInfo onlinePlcEntity,
			HashSet<string> unitsToBeDownloaded,
			out HashSet<string> conflictsSystemNvts,
			out HashSet<string> unitsToBeDownloadedToResolveSystemNvtConflicts,
			out bool plcContentNeedsDownload);

		/// <summary>
		/// Has no out parameters, so the bool is everything it reports.
		/// </summary>
		bool FindConflictsInOnlineOfflineSystemConstantEntity(
			VelvoTroEntityInfo offlinePlcEntity,
			VelvoTroEntityInfo onlinePlcEntity,
			HashSet<string> unitsToBeDownloaded);

		bool AnalyseOnlineOfflinePLCRelationEntity(
			VelvoTroEntityInfo offlineTargetEntityInfo,
			VelvoTroEntityInfo onlineTargetEntityInfo,
			HashSet<string> unitsToBeDownloaded,
			out IReadOnlyDictionary<string, IList<string>> plcObjectReferencingUnitsMap);

		/// <summary>
		/// Names come back in a HashSet, so each name appears once.
		/// </summary>
		bool GetUnitNamesFromEntity(VelvoTroEntityInfo plcEntity, out HashSet<string> unitNames);

		IReadOnlyDictionary<string, int> GetAllUnitOnlineIDs(VelvoTroEntityInfo plcEntity);

		bool GetUnitOBCardinality(
			List<string> units,
			VelvoTroEntityInfo plcEntity,
			out Dictionary<string, int> obCardinality);

		/// <summary>
		/// Works on a VelvoTroContentInfo, not an entity info, and also returns a maximum number
		/// for each BlockClass.
		/// </summary>
		bool GetBlocksForRenumbering(List<ISplSwUnit> unitsToDownload, VelvoTroContentInfo onlinePlcContentInfo, out List<IIECPLObject> objectsToRenumber, out Dictionary<Types.DOLExternal.TypeSystem.BlockClass, int> maxNumber);

		bool ReadBlockEntityProperties(
			VelvoTroEntityInfo blockEntity,
			out string unitName,
			out UnitElementAccess unitAccess,
			out string typeGUID);

		bool ReadEventEntityProperties(
			VelvoTroEntityInfo onlineBlockEntity,
			out bool isPLCEvent,
			out List<string> unitNames);

		/// <summary>
		/// Same signature as the offline reader, with tuples for both the unit's references and the
		/// units referencing it.
		/// </summary>
		bool ReadOnlineUnitEntity(
			string unitName,
			out List<(string unitName,
			SwUnitReferenceTargetType referenceTargetType,
			IEnumerable<int> referenceTargetStatements)> unitReferences,
			out List<(string unitName, IEnumerable<int> statements)> unitsReferencingMe);

		bool ReadOfflineUnitEntity(
			string unitName,
			out List<(string unitName,
			SwUnitReferenceTargetType referenceTargetType,
			IEnumerable<int> referenceTargetStatements)> unitReferences,
			out List<(string unitName, IEnumerable<int> statements)> unitsReferencingMe);

		/// <summary>
		/// Takes the online entity first and the offline one second, the reverse of the analyses,
		/// so argument order matters.
		/// </summary>
		VelvoTroEntityInfo MergeOfflineToOnlineTargetEntity(
			VelvoTroEntityInfo onlineTargetEntity,
			VelvoTroEntityInfo offlineTargetEntity,
			List<ISplSwUnit> unitsToDownload);

		/// <summary>
		/// Takes the online-only names as a List, while the unit analysis returns them as a
		/// HashSet, so callers have to convert.
		/// </summary>
		void RemoveOnlineOnlyUnitFromTargetEntity(VelvoTroEntityInfo onlineTargetEntity, List<string> onlineOnlyUnits);

		// UnitFingerprint Options
		UnitInterfaceCompareResult IsInterfaceFingerprintOfflineOnlineEqual(
			string unitName,
			VelvoTroEntityInfo offlineTargetEntityInfo,
			VelvoTroEntityInfo onlineTargetEntityInfo);

		/// <summary>
		/// Returns one compare result per int key, beside the single result of the fingerprint
		/// equality check.
		/// </summary>
		IDictionary<int, UnitInterfaceCompareResult> GetUnitInterfaceFingerprintFragments(
			string unitName,
			VelvoTroEntityInfo offlineTargetEntityInfo,
			VelvoTroEntityInfo onlineTargetEntityInfo);
	}
}
