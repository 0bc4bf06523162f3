/*
 * Publishes member-view notifications. Added, Changed and Deleted carry typed event args, while
 * PreDeleted and PostDeleted are plain EventHandler events.
 */
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using System;

namespace Siemens.Welrator.PlcLanguages.InterfaceEditor.InterfaceGrid
{
    public interface IMemberViewEvents
    {
        event EventHandler<AddedEventArgs> Added;
        event EventHandler<ChangedEventArgs> Changed;
        event EventHandler<DeletedEventArgs> Deleted;
        event EventHandler PreDeleted;
        event EventHandler PostDeleted;
    }
}
