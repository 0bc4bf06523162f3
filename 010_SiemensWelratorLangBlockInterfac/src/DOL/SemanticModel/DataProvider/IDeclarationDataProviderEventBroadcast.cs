/*
 * Receives block-interface change notifications for one block at a time, either singly as added,
 * deleted and changed events or batched through CollectedEvents. It also exposes HasData and a
 * per-block cache reset.
 */
using Blocklogic = Siemens.Welrator.PlcLanguages.BlockLogic;
using PlLang  = Siemens.Welrator.PlcLanguages;

namespace Siemens.Welrator.Lang.BlockInterface.DOL.SemanticModel.DataProvider
{
  internal interface IDeclarationDataProviderEventBroadcast
  {
    bool HasData { get; }
    void ResetCacheForBlock(Blocklogic.IIECPLObject block);
    void AddedEvent(Blocklogic.IIECPLObject block, PlLang.Public.BlockInterface.AddedEventArgs e);
    void DeletedEvent(Blocklogic.IIECPLObject block, PlLang.Public.BlockInterface.DeletedEventArgs e);
    void ChangedEvent(Blocklogic.IIECPLObject block, PlLang.Public.BlockInterface.ChangedEventArgs e);
    /// <summary>
    /// The batch arrives as three separate sequences, so the arguments do not carry the relative
    /// order of an add, a delete and a change.
    /// </summary>
    void CollectedEvents(Blocklogic.IIECPLObject block,
      System.Collections.Generic.IEnumerable<PlLang.Public.BlockInterface.AddedEventArgs> addedEventArgs,
      System.Collections.Generic.IEnumerable<PlLang.Public.BlockInterface.DeletedEventArgs> deletedEventArgs,
      System.Collections.Generic.IEnumerable<PlLang.Public.BlockInterface.ChangedEventArgs> changedEventArgs);
  }
}
