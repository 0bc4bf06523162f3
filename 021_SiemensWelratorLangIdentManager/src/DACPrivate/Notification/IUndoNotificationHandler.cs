/*
 * Declares a handler that receives undo changes for one ident container, named by
 * IdentContainerId, and reports whether its context is valid.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.IdentManager.DAC.Storage.Notification;

namespace Siemens.Welrator.Lang.IdentManager.DACPrivate.Notification {
    internal interface IUndoNotificationHandler {
        void OnUndo(UndoChangesForIdentContainer changes);
        bool HasValidContext();
        ObjectId IdentContainerId { get; }
    }
}
