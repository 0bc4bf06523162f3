/*
 * Wraps the file system watcher that the domain card reader service supplies for one slot and
 * turns its Changed, Deleted, Created and Renamed events into one parameterless notification for
 * the registered callbacks. TrySubscribeOnFileChanged asks the domain service for the watcher on
 * every call, attaches to its events when needed and adds the callback. UnsubscribeOnFileChanged
 * detaches once the last callback is gone. The event handler and the delegate queued through the
 * synchronize context share m_InvokePending, so a burst of events is folded into one queued
 * callback round. When the watcher reports its own disposal, the reference is dropped.
 */
using System;
using Siemens.Automation.DomainServices;
using Siemens.Welrator.Lang.Online.RequiredServices;

namespace Siemens.Welrator.Lang.Online.Adapters.CardReaders.FileSystemWatcher
{
  using Siemens.Automation.DomainServices;
  using Siemens.Welrator.Lang.Online.RequiredServices;

  /// <inheritdoc cref="ICardReaderFileWatcher"/>
  internal class CardReaderFileWatcher : ICardReaderFileWatcher
  {
    private readonly Siemens.Automation.DomainServices.ICardReaderService m_DomainCardReaderService;

    private readonly ISynchronizeContext m_SynchronizeContext;

    private ICardReaderFileSystemWatcher m_CardReaderFileSystemWatcher;
    private readonly ICardReaderSlotInfo m_SlotInfo;

    private Action m_FilesChangedEventHandler;

    /// <summary>
    /// Set while a queued invocation has not run yet. For example, three Changed events arriving
    /// before it runs queue only one round of callbacks.
    /// </summary>
    private bool m_InvokePending;

    /// <summary>
    /// Initializes a new instance of the <see cref="CardReaderFileWatcher"/> class.
    /// </summary>
    /// <param name="domainCardReaderService">Instance of the domain card reader service.</param>
    /// <param name="slotInfo">Instance of the <see cref="ICardReaderSlotInfo"/>.</param>
    /// <param name="synchronizeContext">Synchronize context.</param>
    /// <exception cref="ArgumentNullException"></exception>
    public CardReaderFileWatcher(Siemens.Automation.DomainServices.ICardReaderService domainCardReaderService, ICardReaderSlotInfo slotInfo,
      ISynchronizeContext synchronizeContext)
    {
      if (domainCardReaderService == null)
      {
        throw new ArgumentNullException("domainCardReaderService");
      }

      if (slotInfo == null)
      {
        throw new ArgumentNullException("slotInfo");
      }

      if (synchronizeContext == null)
      {
        throw new ArgumentNullException("synchronizeContext");
      }

      this.m_SlotInfo = slotInfo;
      this.m_SynchronizeContext = synchronizeContext;
      this.m_DomainCardReaderService = domainCardReaderService;
    }

    /// <inheritdoc cref="ICardReaderFileWatcher.TrySubscribeOnFileChanged"/>
    public bool TrySubscribeOnFileChanged(Action onFileChangedCallBack)
    {
      if (onFileChangedCallBack == null)
      {
        throw new ArgumentNullException("onFileChangedCallBack");
      }

      // The old reference is kept to detect whether the domain service now hands out a different
      // watcher instance.
      var previousWatcher = m_CardReaderFileSystemWatcher;
      m_CardReaderFileSystemWatcher = m_DomainCardReaderService.GetCardReaderFileSystemWatcher(m_SlotInfo);

      // With no watcher the callback is not added and false is returned. The field now holds null
      // instead of the earlier watcher.
      if (m_CardReaderFileSystemWatcher == null)
      {
        return false;
      }

      // Watcher events are wired only when no callback is registered yet or the watcher has been
      // replaced, so each file event reaches OnFileChanged once.
      if (m_FilesChangedEventHandler == null || !ReferenceEquals(previousWatcher, m_CardReaderFileSystemWatcher))
      {
        m_CardReaderFileSystemWatcher.Changed += OnFileChanged;
        m_CardReaderFileSystemWatcher.Deleted += OnFileChanged;
        m_CardReaderFileSystemWatcher.Created += OnFileChanged;
        m_CardReaderFileSystemWatcher.Renamed += OnFileChanged;
        m_CardReaderFileSystemWatcher.Disposed += OnFileSystemWatcherDispose;
      }

      // The callback is added only after the wiring check, so that check sees the state before
      // this subscription.
      m_FilesChangedEventHandler += onFileChangedCallBack;

      return true;
    }

    /// <inheritdoc cref="ICardReaderFileWatcher.UnsubscribeOnFileChanged"/>
    public void UnsubscribeOnFileChanged(Action onFileChangedCallBack)
    {
      if (onFileChangedCallBack == null)
      {
        throw new ArgumentNullException("onFileChangedCallBack");
      }

      m_FilesChangedEventHandler -= onFileChangedCallBack;

      // The watcher events are detached only when this was the last remaining callback.
      if (m_FilesChangedEventHandler == null)
      {
        UnsubscribeFromFileSystemWatcherEvents();
      }
    }

    private void OnFileChanged(object sender, CardReaderFileSystemWatcherEventArgs e)
    {
      // Events that arrive while no callback is registered are ignored.
      if (m_FilesChangedEventHandler != null)
      {
        if (m_InvokePending)
        {
          return;
        }

        m_InvokePending = true;
        m_SynchronizeContext.InvokeAsync(() =>
        {
          // The flag is cleared before the callbacks run, so an event raised during them queues a
          // new round. The handler field is read at run time, so callbacks removed in the meantime
          // are not called.
          m_InvokePending = false;
          m_FilesChangedEventHandler?.Invoke();
        });
      }
    }

    /// <summary>
    /// After detaching, the reference is cleared so that the next subscription fetches a fresh
    /// watcher from the domain service.
    /// </summary>
    private void OnFileSystemWatcherDispose(object sender, CardReaderFileSystemWatcherEventArgs e)
    {
      UnsubscribeFromFileSystemWatcherEvents();
      m_CardReaderFileSystemWatcher = null;
    }

    private void UnsubscribeFromFileSystemWatcherEvents()
    {
      // A null or already disposed watcher is not detached from, and in that case the registered
      // callbacks are kept.
      if (m_CardReaderFileSystemWatcher != null && !m_CardReaderFileSystemWatcher.IsDisposed)
      {
        m_CardReaderFileSystemWatcher.Changed -= OnFileChanged;
        m_CardReaderFileSystemWatcher.Deleted -= OnFileChanged;
        m_CardReaderFileSystemWatcher.Created -= OnFileChanged;
        m_CardReaderFileSystemWatcher.Renamed -= OnFileChanged;
        m_CardReaderFileSystemWatcher.Disposed -= OnFileSystemWatcherDispose;

        m_FilesChangedEventHandler = null;
      }

      // The pending flag is reset in every case, so a later event can queue a round again.
      m_InvokePending = false;
    }
  }
}
