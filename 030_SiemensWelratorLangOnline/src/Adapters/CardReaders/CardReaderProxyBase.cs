using System;
using System.Collections.Generic;
using Siemens.Automation.DomainServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.Online.Adapters.CardReaders.FileSystemWatcher;
using Siemens.Welrator.Lang.Online.DomainModel;
using Siemens.Welrator.Lang.Online.RequiredServices;

namespace Siemens.Welrator.Lang.Online.Adapters.CardReaders
{
  using Siemens.Automation.DomainServices;
  using Siemens.Automation.ObjectFrame;
  using Siemens.Welrator.Lang.Online.Adapters.CardReaders.FileSystemWatcher;
  using Siemens.Welrator.Lang.Online.DomainModel;
  using Siemens.Welrator.Lang.Online.RequiredServices;

  /// <summary>
  /// This abstract class is a base class for card reader proxies. It hides the basic functionality of proxies for classic and plus card readers.
  /// </summary>
  internal abstract class CardReaderProxyBase:Siemens.Welrator.Lang.Online.RequiredServices.ICardReaderService
  {
    private readonly Siemens.Automation.DomainServices.ICardReaderService m_realCardReaderService;
    private readonly ICardReaderFileWatcher m_cardReaderFileWatcher;
    private readonly ICoreObject m_cardReaderCoreObject;

    private Action m_cardReaderContentChanged;

    private bool m_hasSubscribedOnCardReaderContentChanged;

    /// <summary>
    /// This event fires when objects is deleted in the card reader.
    /// </summary>
    /// <remarks>
    /// Required by OpenBlockFromOnlineTargetContextMenuCommand.
    /// </remarks>
    public abstract event Action<IEnumerable<ISoftwareBlock>> BlockDeleted;

    /// <summary>
    /// This event fires when some content on the card is changed. Fires on changes in screen files in Plus case and on DriveFormatted in Classic case.
    /// </summary>
    /// <remarks>
    /// Required by BrowserControl to reload the online view.
    /// </remarks>
    public event Action CardReaderContentChanged
    {
      add
      {
        // A null handler is ignored here; passing it on would make the first-subscriber check
        // subscribe to the source events without anyone to notify.
        if (value == null)
        {
          return;
        }

        bool noSubscribers = m_cardReaderContentChanged == null;
        m_cardReaderContentChanged += value;
        if (noSubscribers)
        {
          m_realCardReaderService.CardReaderDriveFormatted += OnCardReaderDriveFormatted;
          // The file watcher may not be available; the result is remembered so remove only
          // unsubscribes when the subscribe actually succeeded.
          m_hasSubscribedOnCardReaderContentChanged = m_cardReaderFileWatcher.TrySubscribeOnFileChanged(FireCardReaderContentChangedEvent);
        }
      }

      remove
      {
        bool hadSubscriptions = m_cardReaderContentChanged != null;
        m_cardReaderContentChanged -= value;
        bool hasNoSubscriptions = m_cardReaderContentChanged == null;

        // Both checks are needed so that removing a handler when none were attached does not
        // unsubscribe source events that were never subscribed.
        if (hadSubscriptions && hasNoSubscriptions)
        {
          m_realCardReaderService.CardReaderDriveFormatted -= OnCardReaderDriveFormatted;

          if (m_hasSubscribedOnCardReaderContentChanged)
          {
            m_cardReaderFileWatcher.UnsubscribeOnFileChanged(FireCardReaderContentChangedEvent);
          }
        }
      }
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="CardReaderProxyBase"/> class.
    /// </summary>
    /// <param name="realCardReaderService">An instance of the domain card reader service.</param>
    /// <param name="cardReaderTarget">Target of the card reader.</param>
    /// <param name="cardReaderFileWatcher">Watcher to watch changes in the folder of a card reader.</param>
    public CardReaderProxyBase(Siemens.Automation.DomainServices.ICardReaderService realCardReaderService, ISwControllerTarget cardReaderTarget,
      ICardReaderFileWatcher cardReaderFileWatcher)
    {
      if (realCardReaderService == null)
      {
        throw new ArgumentNullException("realCardReaderService");
      }

      if (cardReaderTarget == null)
      {
        throw new ArgumentNullException("cardReaderTarget");
      }

      if (cardReaderFileWatcher == null)
      {
        throw new ArgumentNullException("cardReaderFileWatcher");
      }

      m_realCardReaderService = realCardReaderService;
      m_cardReaderFileWatcher = cardReaderFileWatcher;
      m_cardReaderCoreObject = ((ICoreObjectConvertible)cardReaderTarget).ToCoreObject();
    }

    private void OnCardReaderDriveFormatted(object sender, CardReaderDriveFormattedEventArgs e)
    {
      // The drive-formatted event comes from the shared service for every slot; only the slot
      // matching this reader counts.
      if (e.CardReaderSlot.Id != m_cardReaderCoreObject.Id)
      {
        return;
      }

      FireCardReaderContentChangedEvent();
    }

    private void FireCardReaderContentChangedEvent()
    {
      // No notification is raised while the reader object is being deleted or is already gone, so
      // listeners never reload a vanishing target.
      if (m_cardReaderCoreObject.IsDeleting || m_cardReaderCoreObject.IsDeleted)
      {
        return;
      }

      m_cardReaderContentChanged?.Invoke();
    }
  }
}
