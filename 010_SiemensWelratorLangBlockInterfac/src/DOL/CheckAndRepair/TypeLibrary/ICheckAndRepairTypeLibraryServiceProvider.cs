/*
 * Supplies type-library checks with their collaborators through read-only properties: five check
 * objects, the copy-version collector, three wrappers and the version-element workflow handler.
 * Only the two factory methods take run-specific arguments. The invalid-dependency collector
 * returns a list of the exact type the invalid-externals pass accepts, so one can feed the other.
 */
using Siemens.Welrator.Lang.BlockInterface.Core.Storage;
using CheckAndRepairCommon = Siemens.Welrator.Lang.BlockInterface.DOL.CheckAndRepair.Common;
using Dependencies = Siemens.Welrator.Lang.BlockInterface.DOL.CheckAndRepair.TypeLibrary.Dependencies;
using ExternalTypes = Siemens.Welrator.Lang.BlockInterface.DOL.CheckAndRepair.TypeLibrary.ExternalTypes;

namespace Siemens.Welrator.Lang.BlockInterface.DOL.CheckAndRepair.TypeLibrary
{
  internal interface ICheckAndRepairTypeLibraryServiceProvider
  {
    ICheckAndRepairDependenciesOfTypeLibrary CheckAndRepairDependenciesOfTypeLibrary { get; }
    ExternalTypes.ICheckExternalTypeIdsAreEqual CheckExternalTypeIdsAreEqual { get; }
    ICheckInterfaceAccessesOfTypeLibraryInDependingBlocks CheckInterfaceAccessesOfTypeLibraryInDependingBlocks { get; }
    ICheckTrackingGuidOfTypeLibrary CheckTrackingGuidOfTypeLibrary { get; }
    ICheckAndRepairUserTypeVersionGuidOfTypeLibrary CheckAndRepairUserTypeVersionGuidOfTypeLibrary { get; }

    Dependencies.ICopyVersionObjectsCollector CopyVersionObjectsCollector { get; }

    ICoreObjectExtensionWrapper CoreObjectExtensionWrapper { get; }
    CheckAndRepairCommon.IInterfaceObjectWrapper InterfaceObjectWrapper { get; }
    CheckAndRepairCommon.ILibraryObjectWrapper LibraryObjectWrapper { get; }
    IVersionElementWorkflowHandler VersionElementWorkflowHandler { get; }

    /// <summary>
    /// Returns a collector configured by isInsideTypeLibrary. The invalid-externals pass instead
    /// takes its insideTypeLibrary flag on each CheckAndRepair call.
    /// </summary>
    Dependencies.IInvalidDependencyCollector CreateInvalidDependencyCollector(bool isInsideTypeLibrary);
    Dependencies.ICheckAndRepairOfInvalidExternals CreateCheckAndRepairOfInvalidExternals(IConsistencyLogger logger, bool repair);
  }
}
