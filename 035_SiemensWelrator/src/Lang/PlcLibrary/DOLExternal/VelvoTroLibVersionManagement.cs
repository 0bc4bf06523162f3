using Siemens.Automation.Basics;
using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;

namespace Siemens.Welrator.Lang.PlcLibrary.DOLExternal
{
    /// <summary>
    /// Version management for a single plc library element.
    /// </summary>
    [PublicUse]
    public interface VelvoTroLibVersionManagement
    {
        /// <summary>
        /// Check if the given part is valid.
        /// </summary>
        ValidationResult IsValid(PlcLibElementVersionId versionId, string partName);

        /// <summary>
        /// Sets the version to be used by Lookup and CopyToPlc functions for a plc library element.
        /// </summary>
        /// <param name="libElement">Only the VersionId is used.</param>
        /// <param name="useTypeId">Switch versions between different VersionIds.</param>
        void Set(VelvoTroLibElement libElement, LibElementVersion toVersion, bool useTypeId = false);

        /// <summary>
        /// Sets the version to be used.
        /// </summary>
        void Set(PlcLibraryId instructionGroupId, LibElementVersion toVersion);

        /// <summary>
        /// Returns the version to be used by Lookup and CopyToPlc functions for a plc library element.
        /// </summary>
        LibElementVersion Get(PlcLibraryId instructionGroupId);

        /// <summary>
        /// Resets all selected versions to the default behavior.
        /// </summary>
        /// <param name="removeAllLibElements">Remove plc library elements from _PlcLib namespace?</param>
        /// <param name="notifyClients">Notify change if changed behavior?</param>
        /// <returns>If any version change.</returns>
        bool ResetAll(bool removeAllLibElements = true, bool notifyClients = true);

        /// <summary>
        /// Specifies whether a node that is identified by its versionGuid is visible in the Lib/Intr-Profile.
        /// </summary>
        bool IsNodeVisibleInInstructionProfile(PlcLibElementVersionId versionGuid);
    }
}
