/*
 * Decides whether the model behind a working context may be written, and whether a global undo is
 * running, by reading the undo manager's current phase.
 */
using Siemens.Automation.Basics;
using Siemens.TechTrace.Editor.Common.Service;
using Siemens.Automation.CommonServices.Undo;

namespace Siemens.TechTrace.Editor.Common._Helper
{
    internal class PersistenceHelper : IPersistenceHelper
    {
        private static IPersistenceHelper s_Instance;

        public static IPersistenceHelper Instance => s_Instance ?? (s_Instance = new PersistenceHelper());


        private PersistenceHelper()
        {
        }

        public bool CanWrite(IWorkingContext workingContext, bool canCreateUndoEntry = false)
        {
            bool canWrite = false;

            // Writing needs a live, writable context whose undo manager is idle; then model
            // changes must be allowed, or the scope must be "OnlineProject", or the caller must
            // accept creating an undo entry.
            if (workingContext != null &&
                !workingContext.IsDetaching &&
                !workingContext.IsDetached &&
                !BusinessLogicHelper.IsCoreContexReadOnly(workingContext) &&
                CheckUndoActionPhase(workingContext, UndoActionPhase.Idle, out IUndoManager undoManager))
            {
                if (undoManager.ModelChangesAllowed)
                {
                    canWrite = true;
                }
                else if (workingContext.Scope == "OnlineProject" || canCreateUndoEntry)
                {
                    canWrite = true;
                }
            }

            return canWrite;
        }

        public bool IsGlobalUndoExecuting(IWorkingContext workingContext)
        {
            return CheckUndoActionPhase(workingContext, UndoActionPhase.GlobalUndoExecuting, out IUndoManager undoManager);
        }

        private bool CheckUndoActionPhase(IWorkingContext workingContext, UndoActionPhase expectedUndoActionPhase, out IUndoManager undoManager)
        {
            // The undo manager is loaded on each call and handed back through the out parameter,
            // so CanWrite can read ModelChangesAllowed.
            undoManager = BusinessLogicHelper.LoadDlc<IUndoManager>(workingContext.DlcManager, DlcServiceId.UndoManager, true);
            return undoManager.UndoActionPhase == expectedUndoActionPhase;
        }
    }
}
