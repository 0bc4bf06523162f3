/*
 * Declares two loggers for consistency findings. IConsistencyLogger has one method per kind of
 * problem. These include structural constants and constant-section members that disagree with
 * their idents, missing idents and cross-reference locations, and snapshot offset providers. They
 * also include code access, type library dependencies and tracking guids, interface states,
 * external type instances, xml parts and no-copy flags, member and id counts, and instance DB
 * blocks. IPartConsistencyLogger covers single interface parts found in a container. A repair or
 * repairSupported argument passes on whether the finding can be or is being repaired.
 */
using System;

using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.BlockInterface.Core.Storage;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Lang.Model.Structures;
using Siemens.Welrator.Lang.BlockInterface.DOL;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.BlockInterface;
using Siemens.Welrator.PlcLanguages.BlockInterface.Common.Consistency;


namespace Siemens.Welrator.Lang.BlockInterface.DOL.CheckAndRepair
{
    internal interface IConsistencyLogger
    {
        /// <summary>
        /// Receives the failing attribute, the constant's display and reference id, and both the
        /// stored value and the ident's value.
        /// </summary>
        void LogStructConstantInconsistentWithIdent(string invalidAttr, string display, int refId, object storedValue, object valueFromIdent, bool repairSupported);
        void LogMemberInConstantSectionInconsistentWithIdent(string invalidAttr, string display, object storedValue, object valueFromIdent, bool repairSupported);
        void LogMissingIdent(string data, int refId);
        /// <summary>
        /// Both the expected and the actual highest ident uid are given.
        /// </summary>
        void LogIncorrectHighestIdentUId(
            int/*!*/ expected,
            int actual);

        void LogDuplicatedUIdsInInterface();

        /// <summary>
        /// The cross-reference is identified by data, reference id, uid and member path.
        /// </summary>
        void LogMissingXRefLocation(string/*!*/ data, int refId, int uid, string path, bool repairSupported);

        void LogWrongXRefAccessKind(string/*!*/ data, int refId, int uid, string path, bool repairSupported);

        void LogSnapshotOffsetProviderWithoutBlock();

        void LogSnapshotWithoutOffsetProviderOutOfDate();

        void LogSnapshotWithoutOffsetProviderUpToDate();

        void LogSnapshotOffsetProviderStructureModifiedDiffers();

        void LogSnapshotOffsetProviderHasNoOffsets();

        void LogSnapshotOffsetProviderInDifferentTarget();

        void LogSnapshotOfInstanceDbWithoutSourceBlock();

        void LogWrongCodeAccessDependingBlock(ICoreObject block);

        void LogWrongCodeActualBlock(ICoreObject block);

        void LogTypeLibElementNonVisiblePart(ICoreObject copyVersionElement);

        void LogTypeLibInvalidDependency(ICoreObject copyVersionElement, ICoreObject depCopyVersionElement);

        void LogTypeLibMissingDependency(ICoreObject copyVersionElement, string name, string subPartName);

        void LogTypeLibWrongDependentRoot(ICoreObject copyVersionElement,
            ICoreObject depVersionElement,
            ICoreObject depRoot,
            ICoreObject prevRoot);

        /// <summary>
        /// Gets the interface state and whether it should be set.
        /// </summary>
        void LogInvalidInterfaceState(MakeLevel state, bool shouldBeSet);

        void LogTypeLibInvalidTrackingGuid();

        void LogVersionGuidIsNotAvailable(ICoreObject checkObject);

        void LogUserTypeVersionGuidIsNotEqualToVersionGuidOfTheVersionElement(ICoreObject checkObject, Guid versionGuid);

        /// <summary>
        /// Check failures and repair successes for external type instances have separate methods.
        /// </summary>
        void LogCheckErrorInvalidExternalTypeInstance(IExternalType line);

        void LogRepairSuccessInvalidExternalTypeInstance(IExternalType line);

        void LogMissingXmlPart(string name, string displayName, bool repair);

        void LogInvalidMemberCount(IXmlStructuralPartBase part, string name, int count);

        void LogRedundantNoCopyFlag(object partId, InterfacePartKind kind);

        void LogMissingNoCopyFlag(object partId, InterfacePartKind kind);

        void LogRedundantXmlPart(ObjectId partId, InterfacePartKind partKind);

        void LogInvalidSectionId(ILine line);

        /// <summary>
        /// Gives a part's actual and expected highest internal id.
        /// </summary>
        void LogHighestInternalId(IXmlStructuralPartBase part, uint actual, uint expected);

        void LogSourcePart();

        void CodedFailsafeBlockInTypeLibrary(ICoreObject block);

        void LogInitializedIdbBlock(string sourceBlockName);
        void LogInvalidIdbBlock();
    }

    internal interface IPartConsistencyLogger
    {
        void LogUnusedPartInContainer(ICoreObject interfacePart);

        void LogDuplicateLibPartInContainer(ICoreObject interfacePart, bool repair);

        /// <summary>
        /// The repair flag defaults to false here.
        /// </summary>
        void LogLinkInsideTargetContainer(ICoreObject interfacePart, string linkVersionElementToBlock, bool repair = false);

        void LogRootLinksDifferentBlocks(
            ICoreObject interfacePart,
            ICoreObject usingBlock,
            ICoreObject toBlock);
    }
}
