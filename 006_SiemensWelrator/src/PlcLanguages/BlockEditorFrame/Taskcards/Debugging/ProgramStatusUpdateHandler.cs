/*
 * Debounces program status changes from an online manager into an on/off activity indicator. Each
 * relevant change sets the attached IProgramStatusUpdate active with new data and restarts a
 * one-shot timer. The indicator is set inactive only when no further change arrives before the
 * timer fires. Attach and Detach manage the manager subscription, and SetProgramStatusUpdate
 * manages the timer subscription, each independently of the other.
 */
using System;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Resources;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.Online;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.Timers;
using Siemens.Welrator.PlcLanguages.Utilities;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Taskcards.Debugging
{
   internal class ProgramStatusUpdateHandler
   {
      private readonly ITimerFactory m_TimerFactory;

      private ITimer m_DelayTimer;

      private IProgramStatusUpdate m_ProgramStatusUpdate;

      private IOnlineManager m_OnlineManager;

      /// <summary>
      /// Delay in milliseconds. It is read only when the timer is first created, so later changes
      /// do not affect a timer that already exists.
      /// </summary>
      private int m_IntervalDelay = 500;

      public int IntervalDelay
      {
         get { return m_IntervalDelay; }
         set { m_IntervalDelay = value; }
      }

      private ITimer DelayTimer
      {
         // The timer is created on demand through CreateTimer, and every use, including
         // unsubscribing, goes through this property.
         get { return LazyValue.Get( ref m_DelayTimer, CreateTimer ); }
      }

      public ProgramStatusUpdateHandler( ITimerFactory timerFactory )
      {
         if (timerFactory == null)
            throw new ArgumentNullException("timerFactory");
         m_TimerFactory = timerFactory;
      }

      public void Attach( IOnlineManager onlineManager )
      {
         // Detaching first prevents a double subscription when Attach is called again. Passing
         // null simply detaches.
         Detach();

         m_OnlineManager = onlineManager;
         if (m_OnlineManager != null)
            m_OnlineManager.ProgramStatusChanged += OnlineManager_ProgramStatusChanged;
      }

      public void Detach()
      {
         if (m_OnlineManager != null)
            m_OnlineManager.ProgramStatusChanged -= OnlineManager_ProgramStatusChanged;

         m_OnlineManager = null;
      }

      public void SetProgramStatusUpdate( IProgramStatusUpdate programStatusUpdate )
      {
         // The timer handler is unhooked and a pending timer is stopped before the target is
         // replaced, so the old target is not switched off later.
         if (m_ProgramStatusUpdate != null)
         {
            DelayTimer.Elapsed -= Timer_Elapsed;
            DelayTimer.Stop();
         }

         m_ProgramStatusUpdate = programStatusUpdate;

         if (m_ProgramStatusUpdate != null)
         {
            DelayTimer.Elapsed += Timer_Elapsed;
         }
      }

      private ITimer CreateTimer()
      {
         return m_TimerFactory.CreateOneShotTimer(TimeSpan.FromMilliseconds(m_IntervalDelay));
      }

      private void OnlineManager_ProgramStatusChanged( object sender, ProgramStatusChangedEventArgs e )
      {
         if (m_ProgramStatusUpdate == null)
            return;
         // View attach and detach notifications do not count as new status data and are ignored.
         if (e.Change != ProgramStatusChange.ViewDetached && e.Change != ProgramStatusChange.ViewAttached && e.Change != ProgramStatusChange.MainViewAttached)
         {
            // Stopping before starting restarts the full delay. Example: with the default of 500,
            // changes at 0 ms and 300 ms leave the indicator active until about 800 ms.
            DelayTimer.Stop();
            DelayTimer.Start();

            // immediate visual feedback (progress indicator)
            m_ProgramStatusUpdate.SetOnlineStateActive(true);
            m_ProgramStatusUpdate.SetOnlineStateNewData();
         }
      }

      /// <summary>
      /// Fires once after the last restart and switches the activity indicator off.
      /// </summary>
      private void Timer_Elapsed( object sender, EventArgs e )
      {
         if (m_ProgramStatusUpdate != null)
            m_ProgramStatusUpdate.SetOnlineStateActive(false); 
      }
   }
}
