using System;
using System.Collections.Generic;
using Siemens.Automation.DomainServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Events;
using Siemens.Welrator.Lang.Online.Adapters.CardReaders.FileSystemWatcher;
using Siemens.Welrator.Lang.Online.DomainModel;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.BlockLogic.Helpers;
using Siemens.Welrator.Lang.Online.RequiredServices;

namespace Siemens.Welrator.Lang.Online.Adapters.CardReaders
{
  using Siemens.Automation.DomainServices;
  using Siemens.Automation.ObjectFrame;
  using Siemens.Automation.ObjectFrame.Events;
  using Siemens.Welrator.Lang.Online.Adapters.CardReaders.FileSystemWatcher;
  using Siemens.Welrator.Lang.Online.DomainModel;
  using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
  using Siemens.Welrator.PlcLanguages.BlockLogic;
  using Siemens.Welrator.PlcLanguages.BlockLogic.Helpers;

  /// <summary>
  /// This class is a proxy for the classic card reader.
  /// </summary>
  internal class ClassicCardReaderProxy : CardReaderProxyBase
  {
    private readonly IBlockEventsLegacy m_offlineBlockService;
    private readonly IBlockFactory m_blockFactory;
    private readonly ICoreObject m_cardReaderCoreObject;

    private Action<IEnumerable<ISoftwareBlock>> m_blockDeletedHandler;

    /// <summary>
    /// This event fires when objects is deleted in the card reader.
    /// </summary>
    /// <remarks>
    /// Required by OpenBlockFromOnlineTargetContextMenuCommand.
    /// </remarks>
    public override event Action<IEnumerable<ISoftwareBlock>> BlockDeleted
    {
      add
      {
        // The service handler is registered only for the first subscriber, so only one
        // registration exists however many listeners attach.
        bool noSubscribers = m_blockDeletedHandler == null;
        m_blockDeletedHandler += value;
        if (noSubscribers)
        {
          m_offlineBlockService.AddBlockDeletedHandler(m_cardReaderCoreObject, BlockClass.All, OnCardReaderObjectDeleted);
        }
      }

      remove
      {
        // Removing the last subscriber unregisters the service handler; removing a handler that
        // was never added leaves the delegate unchanged.
        m_blockDeletedHandler -= value;
        if (m_blockDeletedHandler == null)
        {
          m_offlineBlockService.RemoveBlockDeletedHandler(m_cardReaderCoreObject, BlockClass.All, OnCardReaderObjectDeleted);
        }
      }
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="ClassicCardReaderProxy"/> class.
    /// </summary>
    /// <param name="realCardReaderService">The real card reader service.</param>
    /// <param name="offlineBlockService">Offline block service.</param>
    /// <param name="blockFactory">The block factory.</param>
    /// <param name="cardReaderTarget">Card reader target.</param>
    /// <param name="cardReaderFileWatcher">Card reader file watcher.</param>
    public ClassicCardReaderProxy(ICardReaderService realCardReaderService, IBlockEventsLegacy offlineBlockService, IBlockFactory blockFactory,
      ISwControllerClassicTarget cardReaderTarget, ICardReaderFileWatcher cardReaderFileWatcher)
      : base(realCardReaderService, cardReaderTarget, cardReaderFileWatcher)
    {
      if (offlineBlockService == null)
      {
        throw new ArgumentNullException("offlineBlockService");
      }

      if (blockFactory == null)
      {
        throw new ArgumentNullException("blockFactory");
      }

      if (cardReaderTarget == null)
      {
        throw new ArgumentNullException("cardReaderTarget");
      }

      m_offlineBlockService = offlineBlockService;
      m_blockFactory = blockFactory;
      m_cardReaderCoreObject = ((ICoreObjectConvertible)cardReaderTarget).ToCoreObject();
    }

    private void OnCardReaderObjectDeleted(object sender, CoreObjectCollectionEventArgs args)
    {
      // This event could be fired multiple times. Only a single removal outside of undo is handled.
      if (args.CreatedDuringUndo || args.Count != 1 || args.Reason != CollectionEventReason.Removed)
      {
        return;
      }

      if (m_blockDeletedHandler != null)
      {
        // An online block adapter is created only when someone is listening, so no adapter is
        // built for an unobserved delete.
        ISoftwareBlock block = m_blockFactory.CreateOnlineBlock(args.Object);
        List<ISoftwareBlock> deletedBlocks = new List<ISoftwareBlock>(1) { block };
        m_blockDeletedHandler(deletedBlocks);
      }
    }
  }
}
