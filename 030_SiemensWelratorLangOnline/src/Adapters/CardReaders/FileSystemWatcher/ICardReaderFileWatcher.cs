using System;

namespace Siemens.Welrator.Lang.Online.Adapters.CardReaders.FileSystemWatcher
{
  /// <summary>
  /// This interface is designed to watch the files in a card reader to detected changes. Any listeners can subscribe to be notified about file change events.
  /// </summary>
  internal interface ICardReaderFileWatcher
  {
    /// <summary>
    /// Trys subscribing on file change event.
    /// </summary>
    /// <param name="onFileChangedCallBack">Callback for the changed-event.</param>
    /// <returns>True if subscribing was possible, false otherwise.</returns>
    bool TrySubscribeOnFileChanged(Action onFileChangedCallBack);

    /// <summary>
    /// Unsubscribes file change event.
    /// </summary>
    /// <param name="onFileChangedCallBack">Callback for the changed-event.</param>
    void UnsubscribeOnFileChanged(Action onFileChangedCallBack);
  }
}
