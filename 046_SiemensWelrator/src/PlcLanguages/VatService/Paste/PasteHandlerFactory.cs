/*
 * Builds paste handlers that write into a target variable table. For clipboard object lists it
 * picks one of three assemblies by source operation. Copy gets working handlers for tag core
 * objects, CfTag, CfText and CfVat data, while Cut and Move keep only the CfVat path and fill the
 * other slots with handlers that refuse everything. CfVat data is turned into new lines by
 * StorageListCopyPasteHandler for Copy and Cut, and by StorageListMovePasteHandler for Move. Only
 * the move handler also receives the command processor and the source table. The table's line
 * collection must implement IPasteTargetCollection, since every builder casts it.
 */
using ICommandProcessor = Siemens.Automation.CommonServices.ICommandProcessor;
namespace Siemens.Welrator.PlcLanguages.VatService.Paste
{
  using System;
  using Siemens.Automation.DomainModel;
  using Siemens.Automation.ObjectFrame;
  using Siemens.Welrator.Lang.VatService.Businesslogic.Formatting;
  using Siemens.Welrator.PlcLanguages.VatService.Businesslogic;
using ClipboardService = Siemens.Automation.CommonServices.ClipboardService;


  /// <summary>
  /// Factory for paste handlers.
  /// </summary>
  internal class PasteHandlerFactory : IPasteHandlerFactory
  {
    /// <summary>
    /// Within this factory the command processor reaches only the move sub handler.
    /// </summary>
    private ICommandProcessor m_commandProcessor;
    /// <summary>
    /// Handed to every storage-list sub handler, which uses it to format values of the inserted
    /// lines.
    /// </summary>
    private IValueFormatProvider m_formatProvider;


    /// <summary>
    /// Initializes a new instance of the <see cref="PasteHandlerFactory"/> class.
    /// </summary>
    /// <param name="commandProcessor">the command processor used for the pasting</param>
    /// <param name="formatProvider">The provider to format values used for serialization.</param>
    public PasteHandlerFactory(ICommandProcessor commandProcessor, IValueFormatProvider formatProvider)
    {
      if (commandProcessor == null)
      {
        throw new ArgumentNullException("commandProcessor");
      }
      if(formatProvider == null)
      {
        throw new ArgumentNullException("formatProvider");
      }
      m_commandProcessor = commandProcessor;
      m_formatProvider = formatProvider;
    }



    /// <inheritdoc/>
    public IPasteHandler<string> CreateCfVatCopyHandler(IVarTableInternal targetTable)
    {
      // The cast throws InvalidCastException if the table's line collection does not implement
      // IPasteTargetCollection. This method also does no null check on targetTable, unlike
      // CreateClipboardObjectsPasteHandler.
      var targetCollection = (IPasteTargetCollection)targetTable.VarLineCollection;
      var subHandler = new StorageListCopyPasteHandler(targetCollection, targetTable, m_formatProvider);
      return new CfVatCopyPasteHandler(targetTable.Storage, subHandler);
    }

    /// <inheritdoc/>
    public IPasteHandler<ITargetClipboardObjectList> CreateClipboardObjectsPasteHandler(ClipboardService.Operation sourceOperation, IVarTableInternal targetTable, IVarTableInternal sourceTable)
    {
      if (targetTable == null)
      {
        throw new ArgumentNullException("targetTable");
      }
      // Example: Operation.Move selects the move handler, which is the only one that uses
      // sourceTable. sourceTable is not null-checked here. Any enum value other than Copy, Cut or
      // Move throws ArgumentException.
      switch (sourceOperation)
      {
        case ClipboardService.Operation.Copy:
          return CreateClipboardObjectsCopyHandler(targetTable);
        case ClipboardService.Operation.Cut:
          return CreateClipboardObjectsCutHandler(targetTable);
        case ClipboardService.Operation.Move:
          return CreateClipboardObjectsMoveHandler(targetTable, sourceTable);
        default:
          throw new ArgumentException("unknown source operation : " + sourceOperation.ToString(), "sourceOperation");
      }
    }

    private IPasteHandler<ITargetClipboardObjectList> CreateClipboardObjectsCopyHandler(IVarTableInternal targetTable)
    {
      var targetCollection = (IPasteTargetCollection)targetTable.VarLineCollection;

      // Copy is the only operation where tag core objects, CfTag and CfText data are pasted; all
      // four sub handlers insert into the same target collection.
      var eamtzTagCopyHandler = new EAMTZTagCopyPasteHandler(targetCollection);
      var cfTextCopyHandler = new CfTextCopyPasteHandler(targetCollection);
      var cfTagCopyHandler = new CfTagCopyPasteHandler(targetCollection, targetTable.IdentAccess);
      var subHandler = new StorageListCopyPasteHandler(targetCollection, targetTable, m_formatProvider);
      var cfvatCopyHandler = new CfVatCopyPasteHandler(targetTable.Storage, subHandler);

      // The arguments are positional: tag-object handler, CfTag handler, CfText handler, CfVat
      // handler, then the collection. The cut and move builders keep the same order.
      return new ClipboardObjectListPasteHandler(
        eamtzTagCopyHandler,
        cfTagCopyHandler,
        cfTextCopyHandler,
        cfvatCopyHandler,
        targetCollection);
    }

    private IPasteHandler<ITargetClipboardObjectList> CreateClipboardObjectsCutHandler(IVarTableInternal targetTable)
    {
      // Not Supported as pasting an object to a different position is logically a move operation and not a cut/paste combination.
      IPasteHandler<ICoreObject> eamtzTagCopyHandler = new NotSupportedPasteHandler<ICoreObject>();

      // Not Supported as pasting a text is automatically converted to CfVat.
      IPasteHandler<string> cftextCopyHandler = new NotSupportedPasteHandler<string>();
      // One refusing instance serves both the CfText and the CfTag slot; the cast only recovers
      // its concrete type for that reuse.
      var notSupportedHandler = (NotSupportedPasteHandler<string>)cftextCopyHandler;

      // Not Supported as pasting a text is automatically converted to CfVat.
      IPasteHandler<string> cfTagCopyHandler = notSupportedHandler;

      var targetCollection = (IPasteTargetCollection)targetTable.VarLineCollection;
      var subHandler = new StorageListCopyPasteHandler(targetCollection, targetTable, m_formatProvider);
      var cfvatCopyHandler = new CfVatCopyPasteHandler(targetTable.Storage, subHandler);

      return new ClipboardObjectListPasteHandler(
        eamtzTagCopyHandler,
        cfTagCopyHandler,
        cftextCopyHandler,
        cfvatCopyHandler,
        targetCollection);
    }

    private IPasteHandler<ITargetClipboardObjectList> CreateClipboardObjectsMoveHandler(IVarTableInternal targetTable, IVarTableInternal sourceTable)
    {
      IPasteHandler<ICoreObject> eamtzTagCopyHandler = new NotSupportedPasteHandler<ICoreObject>();

      // not supported as extending with text is automatically done by the CtTextCopyHandler
      IPasteHandler<string> cftextCopyHandler = new NotSupportedPasteHandler<string>();
      // As in the cut builder, one refusing instance fills both string slots.
      var notSupportedHandler = (NotSupportedPasteHandler<string>)cftextCopyHandler;

      // not supported as extending with tags is automatically done by the CfTextCopyHandler
      IPasteHandler<string> cfTagCopyHandler = notSupportedHandler;

      var targetCollection = (IPasteTargetCollection)targetTable.VarLineCollection;
      // This is the only difference from the cut assembly: the CfVat path gets a move sub handler,
      // which receives the command processor and the source table.
      var subHandler = new StorageListMovePasteHandler(m_commandProcessor, targetCollection, targetTable, m_formatProvider, sourceTable);
      var cfvatCopyHandler = new CfVatCopyPasteHandler(targetTable.Storage, subHandler);

      return new ClipboardObjectListPasteHandler(
        eamtzTagCopyHandler,
        cfTagCopyHandler,
        cftextCopyHandler,
        cfvatCopyHandler,
        targetCollection);
    }
  }
}
