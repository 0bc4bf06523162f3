/*
 * Reports whether the undo manager is currently undoing or redoing. A Dlc proxy loads the platform
 * undo manager and forwards DuringUndo.
 */
using Siemens.Automation.CommonServices.Undo;
using Siemens.Welrator.PlcLanguages.Utilities;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.UndoState
{
  internal class UndoStateService : IUndoState
  {
    public bool DuringUndo
    {
      get
      {
        // Without an undo manager there is never an active undo.
        if (m_UndoManager == null)
        {
          return false;
        }

        var actionPhase = m_UndoManager.UndoActionPhase;
        // Every other phase counts as not during undo.
        if (actionPhase == UndoActionPhase.Undo || actionPhase == UndoActionPhase.Redo)
        {
          return true;
        }
        return false;
      }
    }
    
    public UndoStateService(IUndoManager undoManager)
    {
      m_UndoManager = undoManager;
    }

    private readonly IUndoManager m_UndoManager;

    [DlcBundle(typeof(IUndoState), DlcBundle.Behavior.Exported)]
    private class Dlc : ProxyDlcBase<UndoStateService>, IUndoState
    {
      protected override UndoStateService CreateImplementation()
      {
        // The undo manager is loaded by its platform DLC id when the implementation is created.
        var undoManager = LoadByDlcId<IUndoManager>(DlcIds.Platform.CommonServices.UndoManager);


        return new UndoStateService(undoManager);
      }

      /// <inheritdoc/>
      public bool DuringUndo => Implementation.DuringUndo;
    }
  }
}
