/*
 * Supplies snapshot check-and-repair with its collaborators. One factory builds the
 * missing-offset-provider check from a logger, a repair flag and a declaration. Five parameterless
 * factories build sub-checks, each pairing a bool Check with a void Repair. Three properties
 * expose shared wrappers and the version-element workflow handler.
 */
using CheckAndRepairCommon = Siemens.Welrator.Lang.BlockInterface.DOL.CheckAndRepair.Common;
using Storage = Siemens.Welrator.Lang.BlockInterface.Core.Storage;

namespace Siemens.Welrator.Lang.BlockInterface.DOL.CheckAndRepair.Snapshot
{
  internal interface ICheckAndRepairSnapshotServiceProvider
  {
    ICheckAndRepairMissingOffsetProvider CreateCheckAndRepairMissingOffsetProvider(IConsistencyLogger logger, bool repair, IDeclaration declaration);
    ISubCheckSourceBlockOfInstanceDb CreateSubCheckSourceBlockOfInstanceDb();
    ISubCheckOffsetProviderLinks CreateSubCheckOffsetProviderLinks();
    ISubCheckStructureModifiedEquals CreateSubCheckStructureModifiedEquals();
    ISubCheckOffsetProviderOffsets CreateSubCheckOffsetProviderOffsets();
    ISubCheckOffsetProviderInSameTarget CreateSubCheckOffsetProviderInSameTarget();

    ICoreObjectExtensionWrapper CoreObjectExtensionWrapper { get; }
    CheckAndRepairCommon.ISnapshotObjectExtensionWrapper SnapshotObjectExtensionWrapper { get; }
    Storage.IVersionElementWorkflowHandler VersionElementWorkflowHandler { get; }
  }
}
