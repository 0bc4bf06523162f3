using Siemens.Automation.FrameApplication.WindowManager;
using Siemens.Automation.UI.Controls.Grid;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.PowerUsageCalculation
{
   /// <summary>
   /// Represents a session state provider for the Grid.
   /// </summary>
   class GridViewSessionStateProvider : IViewSessionState
   {
      private Grid m_Grid;

      #region IViewSessionState Members

      /// <summary>
      /// Get a session state
      /// </summary>
      /// <param name="sessionReason">The reason why the session is created</param>
      object IViewSessionState.GetSession(SessionReason sessionReason)
      {
         // Layout is saved only on a view switch and only when a grid was given. Any other reason
         // returns null, so there is nothing to restore.
         if (sessionReason == SessionReason.ViewSwitch && m_Grid != null)
         {
            return SessionMemoryHelper.CreateLayoutSessionState(m_Grid);
         }
         return null;
      }
      /// <summary>
      /// Restore a session for the given reason
      /// </summary>
      /// <param name="sessionState">The session</param>
      /// <param name="sessionReason">The reason why the session is created</param>
      void IViewSessionState.RestoreSession(object sessionState, SessionReason sessionReason)
      {
         // A null state means nothing was saved, and the current layout is kept. A saved state is
         // applied whatever the reason.
         if (sessionState == null)
            return;
         SessionMemoryHelper.ApplyLayoutSessionState(sessionState, m_Grid);
      }


      #endregion

      /// <summary>
      /// The grid may be null, and then no layout is ever saved.
      /// </summary>
      public GridViewSessionStateProvider(Grid grid)
      {
         m_Grid = grid;
      }
   }
}
