/*
 * Rebuilds an identifier for a data block operand read from imported XML. GetRegeneratedIdent
 * sends online-target imports to the owning IdentManagerXml's online regenerator. Otherwise it
 * looks the block up by fully qualified name in the ident manager's external context. A found
 * block yields a type operand bound to that block. If no block is found, the ident is created
 * either by name or by block type and number.
 */
using Siemens.Automation.ObjectFrame.BusinessLogic;
using Siemens.Welrator.Lang.CrossReference.DOL.Regeneration;
using Siemens.Welrator.Lang.CrossReference.DOLExternal;
using Siemens.Welrator.Lang.IdentManager.DOL.Utilities;
using Siemens.Welrator.Lang.IdentManager.DOL.Utilities.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOL.Workflow;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.ExportImport;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;

using Siemens.Welrator.Lang.Platform.DOLExternal.Blocks;

namespace Siemens.Welrator.Lang.IdentManager.DOL.ExportImport;

using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.PLInterface.Internal;


using Siemens.Welrator.Lang.NamedValueTypes.Types.DOL;
using Siemens.Welrator.Lang.NamedValueTypes.Types.DOLExternal;






internal class AufDbRegeneration {

  /// <summary>
  /// Both properties read through IdentManagerXml on every access, so they follow whatever parent
  /// and regenerator it currently holds.
  /// </summary>
  private Workflow.IdentManager IdentManager => IdentManagerXml.ParentIdentManager;

  private OnlineRegenerationFromXml OnlineRegenerationFromXml => IdentManagerXml.OnlineRegenerationFromXml;

  private IdentManagerXml IdentManagerXml { get; }

  internal AufDbRegeneration(IdentManagerXml identManagerXml) {
    IdentManagerXml = identManagerXml;
  }

  internal IIdent GetRegeneratedIdent(IdentXmlType identData, ImportExportFlags flags) {
    // The online-target flag wins over everything else, so FKeepLocalNumbers only affects the
    // offline path.
    if (!IsOnlineRegeneration(flags)) return RegenerateOffline(identData, flags);
    return RegenerateOnline(identData);
  }

  private IIdent RegenerateOffline(IdentXmlType identData, ImportExportFlags flags) {
    var dbBlock = FindDbBlock(identData);
    if (dbBlock == null) return CreateIdentForNonexistentBlock(identData, flags);
    return CreateIdentForExistingBlock(dbBlock, identData);
  }

  private IIdent RegenerateOnline(IdentXmlType identData) {
    return OnlineRegenerationFromXml.RegenerateBlockIdent(identData);
  }

  private static bool IsOnlineRegeneration(ImportExportFlags flags) {
    return flags.HasFlag(ImportExportFlags.FRegenerationContextIsOnlineTarget);
  }

  private ICoreObject? FindDbBlock(IdentXmlType identData) {
    // The lookup combines the XML name with the block type from the access item. If the result has
    // no block, the null-conditional returns null, which sends the caller to the nonexistent-block
    // path.
    var findBlockByFullyQualifiedNameResult = ((IBlockLookup)new BlockLookup(IdentManager.ExternalContext.ContextObject)).FindBlockByFullyQualifiedName(identData.Name, ((TypeOperandXmlType)identData.Access.Item).BlockType);
    return ((IBusinessLogicObject)findBlockByFullyQualifiedNameResult.Block)?.CoreObject;
  }

  private IIdent CreateIdentForNonexistentBlock(IdentXmlType identData, ImportExportFlags flags) {
    // Name-based creation is the default. For example, an empty name with BlockNumber 5 goes by
    // address, as does any block number of -1.
    if (!ForcedToCreateAbsoluteIdent(identData, flags)) {
      return CreateIdentByName(identData);
    }
    return CreateIdentByAddress(identData);
  }

  private static bool ForcedToCreateAbsoluteIdent(IdentXmlType identData, ImportExportFlags flags) {
    return string.IsNullOrEmpty(identData.Name) ||
           ((AufDBBlockXmlType)identData.Access.Item).BlockNumber == -1 ||
           flags.HasFlag(ImportExportFlags.FKeepLocalNumbers);
  }

  private IIdent CreateIdentForExistingBlock(ICoreObject dbBlock, IdentXmlType identData) {
    // Reading XRefLocations[0] requires at least one location, otherwise indexing throws.
    return IdentManager.MyIdentFactory.BlockSubsystem.CreateTypeOperand(identData.XRefLocations[0], dbBlock);
  }

  private IIdent CreateIdentByName(IdentXmlType identData) {
    // The ident carries only the name, with global scope and no access modifier.
    return IdentManager.MyIdentFactory.Impl.CreateIdent(
      identData.XRefLocations[0],
      identData.Name,
      OperandScope.Global,
      AccessModifier.CNone);
  }

  private IIdent CreateIdentByAddress(IdentXmlType identData) {
    var typeOperand = (AufDBBlockXmlType)identData.Access.Item;
    return IdentManager.MyIdentFactory.BlockSubsystem.CreateTypeOperand(
      identData.XRefLocations[0],
      typeOperand.BlockType,
      typeOperand.BlockNumber,
      true,
      false);
  }

}
