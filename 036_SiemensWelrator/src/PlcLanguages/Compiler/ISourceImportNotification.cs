/*
 * Exposes one event that carries source import notification arguments to subscribers.
 */
using System;

namespace Siemens.Welrator.PlcLanguages.Compiler
{
    public interface ISourceImportNotification
    {
        event EventHandler<SourceImportNotificationEventArgs> Notify; 
    }
}
