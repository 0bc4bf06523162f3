/*
 * Disposable source of undo stack change events, plus delegate types for reading a timestamp and
 * for updating consistency.
 */
using System;

namespace Siemens.Welrator.PlcLanguages
{
    public interface IUndoStackAdapter : IDisposable
    {
        event EventHandler<UndoStackChangedEventArgs> UndoStackChanged;
    }

    public delegate void ReadCurrentObjectTimestamp(object sender, CurrentTimeStampEventArgs e);

    public delegate void UpdateBusinessLogicConsistency(object sender, EventArgs e);
}
