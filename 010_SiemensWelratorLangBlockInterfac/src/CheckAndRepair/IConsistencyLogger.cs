using Automation = Siemens.Automation;
using BIdent = Siemens.Welrator.Lang.BlockInterface.Common;
using Model = Siemens.Welrator.Lang.Model;
using PB = Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using System;

namespace Siemens.Welrator.Lang.BlockInterface.CheckAndRepair
{
    /// <summary>
    /// The consistency logger interface.
    /// </summary>
    internal interface IConsistencyLogger
    {
        /// <summary>
        /// Logs a structured constant with duplicated uIds inside its usages.
        /// </summary>
        /// <param name="invalidAttr">The invalid attribute.</param>
        /// <param name="display">The display.</param>
        /// <param name="uid">The uID.</param>
        /// <param name="repairSupported">if set to <c>true</c> [repair supported].</param>
        void LogStructConstantWithDuplicatedUIdsInUsages(string invalidAttr, string display, int uid, bool repairSupported);

        /// <summary>
        /// Logs a struct constant that is inconsistent with the ident.
        /// </summary>
        /// <param name="invalidAttr">The invalid attribute.</param>
        /// <param name="display">The display.</param>
        /// <param name="refId">The reference identifier.</param>
        /// <param name="storedValue">The stored value.</param>
        /// <param name="valueFromIdent">The value from ident.</param>
        /// <param name="repairSupported">if set to <c>true</c> [repair supported].</param>
        void LogStructConstantInconsistentWithIdent(string invalidAttr, string display, int refId, object storedValue, object valueFromIdent, bool repairSupported);

        /// <summary>
        /// Logs a member in constant section that is inconsistent with the ident.
        /// </summary>
        /// <param name="invalidAttr">The invalid attribute.</param>
        /// <param name="display">The display.</param>
        /// <param name="storedValue">The stored value.</param>
        /// <param name="valueFromIdent">The value from ident.</param>
        /// <param name="repairSupported">if set to <c>true</c> [repair supported].</param>
        void LogMemberInConstantSectionInconsistentWithIdent(string invalidAttr, string display, object storedValue, object valueFromIdent, bool repairSupported);

        /// <summary>
        /// Logs a missing ident.
        /// </summary>
        /// <param name="data">The data.</param>
        /// <param name="refId">The reference identifier.</param>
        void LogMissingIdent(string data, int refId);

        /// <summary>
        ///  Logs an incorrect Idents HighestUId in XmlPartRoot.
        /// </summary>
        /// <param name="expected">The expected value.</param>
        /// <param name="actual">The actual value.</param>
        void LogIncorrectHighestIdentUid(int expected, int actual);

        /// <summary>
        /// Logs a missing XRefLocation in Xref.
        /// </summary>
        /// <param name="data">The data.</param>
        /// <param name="refId">The reference id.</param>
        /// <param name="uid">the uid.</param>
        /// <param name="path">The path.</param>
        /// <param name="repairSupported">if set to <c>true</c> [repair supported].</param>
        void LogMissingXRefLocation(string data, int refId, int uid, string path, bool repairSupported);

        /// <summary>
        /// Logs a wrong XRef access kind in Xref.
        /// </summary>
        /// <param name="data">The data.</param>
        /// <param name="refId">The reference id.</param>
        /// <param name="uid">the uid.</param>
        /// <param name="path">The path.</param>
        /// <param name="repairSupported">if set to <c>true</c> [repair supported].</param>
        void LogWrongXRefAccessKind(string data, int refId, int uid, string path, bool repairSupported);

        /// <summary>
        /// Logs instance data block snapshot that has no valid block connection. (Error - not repaired).
        /// </summary>
        void LogSnapshotOffsetProviderWithoutBlock();

        /// <summary>
        /// Logs an instance data blocks snapshot without offset provider that is out of date.
        /// </summary>
        void LogSnapshotWithoutOffsetProviderOutOfDate();

        /// <summary>
        /// Logs an instance data blocks snapshot without offset provider that is up to date.
        /// </summary>
        void LogSnapshotWithoutOffsetProviderUpToDate();

        /// <summary>
        /// Logs an instance data blocks snapshot offset provider that is out of date with different structure modified.
        /// </summary>
        void LogSnapshotOffsetProviderStructureModifiedDiffers();

        /// <summary>
        /// Logs an instance data blocks snapshot offset provider that has no offsets.
        /// </summary>
        void LogSnapshotOffsetProviderHasNoOffsets();

        /// <summary>
        /// Logs an instance data blocks snapshot offset provider that is present in the wrong target.
        /// </summary>
        void LogSnapshotOffsetProviderInDifferentTarget();

        /// <summary>
        /// Logs an instance db that has no valid source block.
        /// </summary>
        void LogSnapshotOfInstanceDBWithoutSourceBlock();

        /// <summary>
        /// Logs wrong code access at depending block.
        /// </summary>
        /// <param name="block">The block.</param>
        void LogWrongCodeAccessDependingBlock(Automation::ObjectFrame.ICoreObject block);

        /// <summary>
        /// Logs wrong code access at actual block.
        /// </summary>
        /// <param name="block">The block.</param>
        void LogWrongCodeActualBlock(Automation::ObjectFrame.ICoreObject block);

        /// <summary>
        /// Logs a type library element's non visible part.
        /// </summary>
        /// <param name="copyVersionElement">The copy version element.</param>
        void LogTypeLibElementNonVisiblePart(Automation::ObjectFrame.ICoreObject copyVersionElement);

        /// <summary>
        /// Logs the type lib invalid dependency.
        /// </summary>
        /// <param name="copyVersionElement">The copy version element.</param>
        /// <param name="depCopyVersionElement">The dep copy version element.</param>
        void LogTypeLibInvalidDependency(Automation::ObjectFrame.ICoreObject copyVersionElement, Automation::ObjectFrame.ICoreObject depCopyVersionElement);

        /// <summary>
        /// Logs the type lib missing dependency.
        /// </summary>
        /// <param name="copyVersionElement">The copy version element.</param>
        /// <param name="name">The name.</param>
        /// <param name="subPartName">Name of the sub part.</param>
        void LogTypeLibMissingDependency(Automation::ObjectFrame.ICoreObject copyVersionElement, string name, string subPartName);

        /// <summary>
        /// Logs the type lib wrong dependent root.
        /// </summary>
        /// <param name="copyVersionElement">The copy version element.</param>
        /// <param name="depVersionElement">The dep version element.</param>
        /// <param name="depRoot">The dep root.</param>
        /// <param name="prevRoot">The previous root.</param>
        void LogTypeLibWrongDependentRoot(
            Automation::ObjectFrame.ICoreObject copyVersionElement,
            Automation::ObjectFrame.ICoreObject depVersionElement,
            Automation::ObjectFrame.ICoreObject depRoot,
            Automation::ObjectFrame.ICoreObject prevRoot);

        /// <summary>
        /// Logs the invalid interface state.
        /// </summary>
        /// <param name="state">The state.</param>
        /// <param name="shouldBeSet">if set to <c>true</c> the state should be set.</param>
        void LogInvalidInterfaceState(Model.Structures.MakeLevel state, bool shouldBeSet);

        /// <summary>
        /// Logs an invalid tracking guid in type lib instance container.
        /// </summary>
        void LogTypeLibInvalidTrackingGuid();

        /// <summary>
        /// Logs that a customer type has a version guid not available.
        /// </summary>
        /// <param name="checkObject">The customer type object to be checked.</param>
        void LogVersionGuidIsNotAvailable(Automation::ObjectFrame.ICoreObject checkObject);

        /// <summary>
        /// Logs that user Type version guid is not equal to version guid of version element.
        /// </summary>
        /// <param name="checkObject">The customer type object to be checked.</param>
        /// <param name="versionGuid">The version guid.</param>
        void LogUserTypeVersionGuidIsNotEqualToVersionGuidOfTheVersionElement(Automation::ObjectFrame.ICoreObject checkObject, Guid versionGuid);

        /// <summary>
        /// Logs the check error invalid external type instance.
        /// </summary>
        /// <param name="line">The external type line.</param>
        void LogCheckErrorInvalidExternalTypeInstance(Core.Storage.IExternalType line);

        /// <summary>
        /// Logs the repair success invalid external type instance.
        /// </summary>
        /// <param name="line">The external type line.</param>
        void LogRepairSuccessInvalidExternalTypeInstance(Core.Storage.IExternalType line);

        /// <summary>
        /// Logs the missing xml part.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <param name="displayName">The display name.</param>
        /// <param name="repair">if set to <c>true</c> [repair].</param>
        void LogMissingXmlPart(string name, string displayName, bool repair);

        /// <summary>
        /// Logs the invalid member count.
        /// </summary>
        /// <param name="part">The part.</param>
        /// <param name="name">The name.</param>
        /// <param name="count">The count.</param>
        void LogInvalidMemberCount(Core.Storage.IXmlStructuralPartBase part, string name, int count);

        /// <summary>
        /// Logs the redundant no copy flag.
        /// </summary>
        /// <param name="partId">The part identifier.</param>
        /// <param name="kind">The kind.</param>
        void LogRedundantNoCopyFlag(object partId, Model.Structures.InterfacePartKind kind);

        /// <summary>
        /// Logs the missing no copy flag.
        /// </summary>
        /// <param name="partId">The part identifier.</param>
        /// <param name="kind">The kind.</param>
        void LogMissingNoCopyFlag(object partId, Model.Structures.InterfacePartKind kind);

        /// <summary>
        /// Logs the redundant XML part.
        /// </summary>
        /// <param name="partId">The part identifier.</param>
        /// <param name="partKind">Kind of the part.</param>
        void LogRedundantXmlPart(Automation.ObjectFrame.ObjectId partId, Model.Structures.InterfacePartKind partKind);

        /// <summary>
        /// Logs the invalid section ID in a line.
        /// </summary>
        /// <param name="line">The line.</param>
        void LogInvalidSectionID(ILine line);

        /// <summary>
        /// Logs the highest internal ID.
        /// </summary>
        /// <param name="part">The part.</param>
        /// <param name="actual">The actual.</param>
        /// <param name="expected">The expected.</param>
        void LogHighestInternalID(Core.Storage.IXmlStructuralPartBase part, uint actual, uint expected);

        /// <summary>
        /// Logs the source part check.
        /// </summary>
        void LogSourcePart();

        /// <summary>
        /// Logs the coded failsafe block inside the type library.
        /// </summary>
        /// <param name="block">The block.</param>
        void CodedFailsafeBlockInTypeLibrary(Automation::ObjectFrame.ICoreObject block);

        /// <summary>
        /// Logs that an (formerly) external IDB was initialized as a local block.
        /// </summary>
        /// <param name="sourceBlockName">the name of the source block.</param>
        void LogInitializedIdbBlock(string sourceBlockName);

        /// <summary>
        /// Logs that an (formerly) external IDB was not able to be initialized as a local block due to missing source block.
        /// </summary>
        void LogInvalidIdbBlock();
    }
}
