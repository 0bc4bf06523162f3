using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.PlcLanguages.Consistency;
using System;

namespace Siemens.Welrator.Lang.ProDiagSv.DOLInternal.Consistency
{
  /// <summary>
  /// Provides consistency check and repair methods for ProDiag Elements
  /// </summary>
  public interface IProDiagCheckAndRepair
  {
    /// <summary>
    /// Performs a check of the supervision container on "own" struct names.
    /// </summary>
    /// <param name="supervisionContainerCoreObject">SupervisionContainer core object</param>
    /// <returns>Is the container consistent?</returns>
    bool CheckStructNamesInSupContainerXml(ICoreObject supervisionContainerCoreObject);

    /// <summary>
    /// Performs a consistency check or even a repair adding missing entries,
    /// for all block type supervisions in the block type supervision container.
    /// </summary>
    /// <param name="containerCoreObject">Block type supervision container core object</param>
    /// <param name="repairByResetingStoredBlockModifiedTS">Dummy parameter, not used</param>
    /// <returns>Is the container consistent?</returns>
    bool CheckIfAllBlockTypeSupervisionsHaveTextlistEntries(
      ICoreObject containerCoreObject,
      bool repairByResetingStoredBlockModifiedTS);

    /// <summary>
    /// Performs a consistency and repair on texts in a supervision container.
    /// </summary>
    /// <param name="supervisionContainerCoreObject">The supervision container to repair or check</param>
    /// <param name="repair"><c>true</c>: do a repair, <c>false</c>: do a consistency check</param>
    /// <returns><c>true</c> supervision container ok, <c>false</c> supervision container was not valid</returns>
    bool CheckUnusedSpecificTextFieldCoreTexts(ICoreObject supervisionContainerCoreObject, bool repair);

    /// <summary>
    /// Checks and repairs duplicate UIds in supervision container
    /// </summary>
    /// <param name="supervisionContainerCoreObject">The supervision container to repair or check</param>
    /// <param name="repair"><c>true</c>: do a repair, <c>false</c>: do a consistency check</param>
    /// <returns><c>true</c> supervision container ok, <c>false</c> supervision container was not valid</returns>
    bool CheckAndRepairContainerUIdDuplicates(ICoreObject supervisionContainerCoreObject, bool repair);

    /// <summary>
    /// Performs a check for orphaned SpecificTextIds. This can happen if a deletion is not correctly broadcasted and the textlists, which contain
    /// the references to orphaned SpecificTextIds, do not get updated.
    /// </summary>
    /// <param name="supervisionContainerCoreObject">The supervision container to repair or check</param>
    /// <param name="logCallback">Logging activities go here</param>
    /// <param name="repair"><c>true</c>: do a repair, <c>false</c>: do a consistency check</param>
    void CheckAndRepairOrphanedSpecificTextIds(ICoreObject supervisionContainerCoreObject, Action<string> logCallback, bool repair);

    /// <summary>
    /// Performs an automatic repair, adding the missing optional idents which
    /// are required by certain supervisions.
    /// </summary>
    /// <param name="containerCoreObject">The supervision container</param>
    /// <param name="repair">Do repair? If false just perform a check, log only</param>
    void CheckAndRepairMissingOptionalIdents(ICoreObject containerCoreObject, bool repair);

    /// <summary>
    /// Check if the interface of the assigned block violate against the ProDiag specification.
    /// If nessecary it replaces the assigned block with a valid one a writes it into the given repair folder.
    /// </summary>
    /// <param name="instanceSupervisionContainerCoreObject">The supervision container</param>
    /// <param name="logCallback">Called when there is any issue to solve. First parameter is true if 
    /// there was not found any issue, false othewise. Second parameter is a message with relevant informations.
    /// Might be null.</param>
    /// <param name="repair">Do repair? If false just perform a check, log only</param>
    void CheckAndRepairAssignedProDiagFbIdentOfInstanceSupervisionContainer(
      ICoreObject instanceSupervisionContainerCoreObject,
      Action<bool, string> logCallback,
      bool repair);

    /// <summary>
    /// The check if supervision container core object is on supported target
    /// </summary>
    /// <param name = "supervisionContainerCoreObject">The supervision container core object.</param>
    /// <param name = "logCallback">The log callback.</param>
    /// <param name="deleteIfUnsupported">Deletes the block if unsupported a target is detected</param>
    /// <returns>If core object target is supported<c>false</c> otherwise <c>true</c>.</returns>
    bool CheckIfSupervisionContainerIsOnSupportedTarget(
      ICoreObject supervisionContainerCoreObject,
      Action<bool> logCallback,
      bool deleteIfUnsupported
      );

    /// <summary>
    /// Checks and repairs for missing CompilerIdent XRefs
    /// </summary>
    /// <param name="supervisionContainerCoreObject">The supervision container which will be checked</param>
    /// <param name="logCallback">The callback for posting error messages</param>
    /// <param name="repair">The flag that is identifying whether a repair will be performed</param>
    /// <returns>True if everything is  'ok'. False otherwise</returns>
    bool CheckAndRepairMissingIdentXRefs(ICoreObject supervisionContainerCoreObject, Action logCallback, bool repair);

    /// <summary>
    /// This method checks and repairs ProDiag block names if they contain illegal characters.
    /// </summary>
    /// <param name="supervisionContainerCoreObject">The supervision container which will be checked</param>
    void CheckAndRepairProDiagFbAlarmNames(ICoreObject supervisionContainerCoreObject);

    /// <summary>
    /// This method checks consistency and repair the links to tag table and its index external reference usage
    /// </summary>
    /// <param name="supervisionContainerCoreObject">Supervision Container CoreObject</param>
    bool CheckContainerAndRootLinksToTagTable(ICoreObject supervisionContainerCoreObject,
      Action<string> logCallback);
  }
}
