/*
 * Hooks failsafe event handling into the DLC lifecycle. On attach it registers the event-handling
 * factory and core persistence and, only for a writable project, creates and starts the CPU
 * listener manager. On detach it stops, disposes and clears that manager under the same read-only
 * check.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.AopsBootstrapper;
using Siemens.Welrator.Safety.Tia.Common.EventHandling;

namespace Siemens.Welrator.Safety.Tia.Common
{
  /// <summary>
  /// DLC-based implementation of the project-loaded service.
  /// </summary>
  public class FProjectLoadedService : AbstractDlc
  {
    private FProjectLoadedService()
    {
    }

    #region Properties

    internal IFailsafeCpuListenerManager CpuListenerManager { get; private set; }

    #endregion Properties

    #region Methods (overriding DLC-related methods)

    protected override void OnPostAttach()
    {
      Register<IEventHandlingFactory, EventHandlingFactory>();

      Register<ICorePersistence>(Dlcs.CorePersistence);

      if (!Resolve<ICorePersistence>().IsReadOnly)
      {
        // Failsafe CPU Listener Manager starten
        CpuListenerManager = Resolve<IEventHandlingFactory>().CreateFailsafeCpuListenerManager();
        CpuListenerManager.StartListening();
      }
    }

    protected override void OnPreDetach()
    {
      // The manager exists only if the project was writable at attach, so this check must give the
      // same answer here as it did in OnPostAttach.
      if (!Resolve<ICorePersistence>().IsReadOnly)
      {
        CpuListenerManager.StopListening();
        CpuListenerManager.Dispose();
        CpuListenerManager = null;
      }
    }

    #endregion Methods (overriding DLC-related methods)
  }
}
