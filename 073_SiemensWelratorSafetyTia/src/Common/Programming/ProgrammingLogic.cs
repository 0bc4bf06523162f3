using System;
using Siemens.Automation.CommonServices.ClipboardService;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;
using FBlockExtensions = global::Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;

namespace Siemens.Welrator.Safety.Tia.Common.Programming
{
  /// <summary>
  /// Abstract class to offer common functionality needed by copy and paste logic.
  /// </summary>
  internal abstract class ProgrammingLogic
  {
    #region Constructors

    protected ProgrammingLogic(IFailsafeObjectFactory failsafeObjectFactory, IFailsafeDevSetting failsafeDevSetting, IPlainCodedLinkLogic plainCodedLinkLogic, ICodedCorrectionLinkLogic codedCorrectionLinkLogic)
    {
      if (failsafeObjectFactory == null) { throw new ArgumentNullException(nameof(failsafeObjectFactory)); }
      if (failsafeDevSetting == null) { throw new ArgumentNullException(nameof(failsafeDevSetting)); }
      if (plainCodedLinkLogic == null) { throw new ArgumentNullException(nameof(plainCodedLinkLogic)); }
      if (codedCorrectionLinkLogic == null) { throw new ArgumentNullException(nameof(codedCorrectionLinkLogic)); }

      FailsafeObjectFactory = failsafeObjectFactory;
      FailsafeDevSetting = failsafeDevSetting;
      PlainCodedLinkLogic = plainCodedLinkLogic;
      CodedCorrectionLinkLogic = codedCorrectionLinkLogic;
    }

    #endregion Constructors

    #region Methods

    #region Object logic

    /// <summary>
    /// Is often overridden in more specialized sub class.
    /// </summary>
    protected virtual bool IsRelevantBlock(IOfflineBlockBase block)
    {
      if (block == null) { return false; }

      // Instance DBs of failsafe library blocks count as relevant even when the developer setting
      // is on or off, and before any folder check.
      if (IsIdbOfFLibBlock(block))
      {
        return true;
      }

      // With this developer setting active, system-folder blocks and FCFld or FCFldCoded blocks
      // are no longer excluded.
      var status = FailsafeDevSetting.IsDeveloperSettingActive(DevelopmentSettings.FailsafeDevEnableAttachCodedBlockLogic);
      if (!status)
      {
        // Failsafe system blocks should be ignored
        if (block.Folder.IsOfType(FailsafeProgramFolderType.SystemFolder))
        {
          return false;
        }

        // Don't execute attach coded block logic with fld or fsm blocks
        if (block is IFBlock fBlock && fBlock.FBlockExtension != null)
        {
          // Both the plain and coded variants are excluded, so neither side of such a pair gets
          // coded blocks attached.
          if (fBlock.FBlockExtension.BlockName == FBlockExtensions.BlockName.FCFld ||
              fBlock.FBlockExtension.BlockName == FBlockExtensions.BlockName.FCFldCoded)
          {
            return false;
          }
        }
      }
      return true;
    }

    /// <summary>
    /// IDBs of FLibaries must be respected for pasting attached blocks
    /// </summary>
    protected bool IsIdbOfFLibBlock(IOfflineBlockBase block)
    {
      return block is IFInstanceDataBlock fIdbBlock &&
             fIdbBlock.HasBlockExtension &&
             fIdbBlock.FBlockExtension.Origin == FBlockExtensions.BlockOrigin.Library &&
             fIdbBlock.FBlockExtension.Group == FBlockExtensions.BlockGroup.FbOperatingSystem &&
             fIdbBlock.FBlockExtension.Role == FBlockExtensions.BlockMainRole.Failsafe;
    }

    protected bool CheckForAttachedBlocks(IFBlock fBlock)
    {
      return PlainCodedLinkLogic.HasAlwaysCopyLinkToCodedBlock(fBlock);
    }

    protected bool CheckForAttachedBlocks(IOfflineBlockBase offlineBlockBase)
    {
      // False for any block that is not an IFBlock, including null.
      return offlineBlockBase is IFBlock fBlock && CheckForAttachedBlocks(fBlock);
    }

    protected void AttachCodedBlock(IFormatterCache formatterCache, IFBlock fBlock)
    {
      IFBlock linkedCodedBlock;

      // Does nothing unless the block has an always-copy link and the linked coded block can be
      // resolved.
      if (!PlainCodedLinkLogic.HasAlwaysCopyLinkToCodedBlock(fBlock) ||
          !PlainCodedLinkLogic.TryGetLinkedCodedBlock(fBlock, out linkedCodedBlock))
      {
        return;
      }

      UpdateFomatter(formatterCache, linkedCodedBlock);

      // Correction elements are added only when the coded block is an IFCodeBlock and the link
      // lookup succeeds.
      if (linkedCodedBlock is IFCodeBlock linkedInterconnectBlock &&
          CodedCorrectionLinkLogic.TryGetLinkedCorrectionElements(linkedInterconnectBlock, out var linkedCorrectionElements))
      {
        foreach (var linkedCorrectionElement in linkedCorrectionElements)
        {
          UpdateFomatter(formatterCache, linkedCorrectionElement);
        }
      }
    }

    /// <summary>
    /// Blocks that are not IFBlock are ignored without error.
    /// </summary>
    protected void AttachCodedBlock(IFormatterCache formatterCache, IOfflineBlockBase offlineBlock)
    {
      if (offlineBlock is IFBlock fBlock)
      {
        AttachCodedBlock(formatterCache, fBlock);
      }
    }

    #endregion Object logic

    #region Utils

    private void UpdateFomatter(IFormatterCache formatterCache, IFBlock fBlock)
    {
      // When the cache yields no writable independent formatter, nothing is added and no error is
      // raised.
      if (formatterCache.GetWritableFormatter(typeof(IIndependentFormatter)) is IIndependentFormatter
        independentFormatter)
      {
        // only adding the contained core object may result in a double occurrence when its embedding block is also added.
        // The clipboard's mechanism for identifying an object which shall be added a second time is complex.
        // (Originally only copy/copy/paste/past has been possible which identifies objects to be added a second time by their addition order.
        // Now also copy/cut/paste/paste has to be possible resulting in a more complex mechanism.)
        // Adding the CoreObject of failsafe objects therefore has been removed because embedding blocks are always added.
        independentFormatter.Add(fBlock.ExtractEncapsulatedCoreObject());
      }
    }

    #endregion Utils

    #endregion Methods

    #region Properties

    protected IFailsafeObjectFactory FailsafeObjectFactory { get; }
    protected IFailsafeDevSetting FailsafeDevSetting { get; }
    protected IPlainCodedLinkLogic PlainCodedLinkLogic { get; }
    protected ICodedCorrectionLinkLogic CodedCorrectionLinkLogic { get; }

    #endregion Properties
  }
}
