using System;
using Siemens.Automation.CommonServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Events;
using Siemens.Automation.ObjectFrame.Notification;
using Siemens.Automation.ObjectFrame.Persistence.Datastreams;
using Siemens.Welrator.HwConfiguration.Online.Model;
using Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.Internal;
using Siemens.Welrator.Safety.Interface.KnowHow;
using Siemens.Welrator.Safety.ReleaseCompanion.RelVersionHandler;

namespace Siemens.Welrator.Safety.Tia.DebugService
{
  /// <summary>
  /// Proxy for IDebugFailsafeService, that acts as a facade for disposal of the core IDebugFailsafeService instance
  /// when the corresponding CPU object is deleted.
  /// </summary>
  internal sealed class FailsafeDebugServiceProxy : IDebugFailsafeService, IDisposable, IFailsafeDebugServiceEvents
  {
    /// <summary>
    /// Source of every subscription. Its type decides whether the F-INFO deletion is watched.
    /// </summary>
    private readonly ICoreObject m_Cpu;

    // The IDebugKnowHow for the CPU.
    private readonly IDebugKnowHow m_DebugKnowHow;

    // Lazy-loaded core IDebugFailsafeService object.
    private readonly Lazy<IDebugFailsafeService> m_LazyDebugService;

    // Notification service of the workingcontext of this.m_Cpu
    private readonly INotificationService m_NotificationService;

    // FailsafeObjectFactory of the workingcontext of this.m_Cpu
    private readonly IFailsafeObjectFactory m_FailsafeObjectFactory;

    // NotificationId for deletion of F-INFO.
    private NotificationId m_DeleteNotificationId;

    private bool m_Disposed;

    // Returns the core IDebugFailsafeService objectusing lazy instantiation.
    private IDebugFailsafeService DebugService
    {
      get
      {
        // The first read creates the core service. All forwarding members except CanJob and
        // JobStateChanged create it on first use.
        return m_LazyDebugService.Value;
      }
    }

    // Determines if this Proxy has been created as an online proxy or, alternatively, as a offline proxy.
    private bool IsOnlineProxy
    {
      get
      {
        // Online or offline is decided only by the runtime type of the CPU object.
        return m_Cpu.IsTypeOf(typeof(S7ControllerOnlineTargetData));
      }
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="FailsafeDebugServiceProxy"/> class.
    /// </summary>
    /// <param name="cpu">The CPU.</param>
    /// <param name="debugKnowHow">The debug know how.</param>
    /// <param name="lazyCreateDebugService">The lazy create debug service core object.</param>
    /// <param name="notificationService">The notification service.</param>
    /// <param name="failsafeObjectFactory">The failsafe object factory.</param>
    public FailsafeDebugServiceProxy(ICoreObject cpu, IDebugKnowHow debugKnowHow,  Lazy<IDebugFailsafeService> lazyCreateDebugService, INotificationService notificationService, IFailsafeObjectFactory failsafeObjectFactory)
    {
      m_Cpu = cpu;
      m_DebugKnowHow = debugKnowHow;
      m_LazyDebugService = lazyCreateDebugService;
      m_NotificationService = notificationService;
      m_FailsafeObjectFactory = failsafeObjectFactory;

      RegisterForWorkingContextClosing();

      // Only an offline proxy watches the F-INFO deletion. The F-INFO is looked up through the
      // failsafe object factory when the proxy is created.
      if (!IsOnlineProxy)
      {
        RegisterFInfoDeleted();
      }

      RegisterForCpuDeleted();
    }

    #region IDebugFailsafeService

      /// <summary>
      /// Determines whether the specified address is f.
      /// </summary>
      /// <param name="address">The address.</param>
      /// <returns>
      ///         <c>true</c> if the specified address is f; otherwise, <c>false</c>.
      /// </returns>
      public bool IsF(Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IOperand address)
    {
      return DebugService.IsF(address);
    }

    /// <summary>
    /// Determines whether [is fit for job] [the specified address].
    /// </summary>
    /// <param name="address">The address.</param>
    /// <param name="type">The type.</param>
    /// <returns>
    ///         <c>true</c> if [is fit for job] [the specified address]; otherwise, <c>false</c>.
    /// </returns>
    public IMessageCell IsFitForJob(Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IOperand address, JobType type)
    {
      return DebugService.IsFitForJob(address, type);
    }

    /// <summary>
    /// Modifies the debug entry.
    /// </summary>
    /// <param name="triggerEvent">The trigger event.</param>
    /// <param name="triggerMode">The trigger mode.</param>
    /// <param name="entry">The entry.</param>
    /// <returns></returns>
    public IMessageCell ModifyDebugEntry(TriggerEvent triggerEvent, TriggerMode triggerMode, IFailsafeEntry entry)
    {
      return DebugService.ModifyDebugEntry(triggerEvent, triggerMode, entry);
    }

    /// <summary>
    /// Determines whether this instance [can job] the specified type.
    /// </summary>
    /// <param name="type">The type.</param>
    /// <returns>
    ///         <c>true</c> if this instance [can job] the specified type; otherwise, <c>false</c>.
    /// </returns>
    public CanJobResult CanJob(JobType type)
    {
      // For downward compatibility a know how for each job is required.
      if (m_DebugKnowHow.CheckIfJobTypeIsPossible(type) == CanJobResult.Impossible)
      {
        // The know-how check comes first. A job it rules out returns Impossible without creating
        // the core service.
        return CanJobResult.Impossible;
      }

      return DebugService.CanJob(type);
    }

    /// <summary>
    /// Does the precheck and returns the message cells which you've to confirm before switching to online mode.
    /// </summary>
    /// <param name="jobId">Job id</param>
    /// <param name="type">Type of the job.</param>
    /// <param name="triggerEvent">The trigger event.</param>
    /// <param name="triggerMode">The trigger mode.</param>
    /// <param name="entryList">The entry list.</param>
    /// <param name="protectionLevel">The neededprotection level.</param>
    /// <returns>IMessageCell</returns>
    public IMessageCell PreInstall(int jobId, JobType type, TriggerEvent triggerEvent, TriggerMode triggerMode, IFailsafeEntry[] entryList, Siemens.Automation.DomainServices.NeededProtectionLevel protectionLevel)
    {
      return DebugService.PreInstall(jobId, type, triggerEvent, triggerMode, entryList, protectionLevel);
    }

    /// <summary>
    /// Informs that a job has changed its state.
    /// </summary>
    /// <param name="jobId">The job id.</param>
    /// <param name="type">Type of the job.</param>
    /// <param name="triggerEvent">The trigger event.</param>
    /// <param name="triggerMode">The trigger mode.</param>
    /// <param name="state">The state.</param>
    /// <param name="entryList">The entry list.</param>
    /// <returns>IMessageCell</returns>
    public IMessageCell JobStateChanged(int jobId, JobType type, TriggerEvent triggerEvent, TriggerMode triggerMode, JobState state, IFailsafeEntry[] entryList)
    {
      // Only failed uninstall jobs with a repeating trigger reach the core service, meaning every
      // bit of JobState.Notok is set and the mode is neither Once nor OnceOnTrigger. Every other
      // state change returns null and does not create the core service.
      if (type != JobType.Uninstall || (state & JobState.Notok) != JobState.Notok || triggerMode == TriggerMode.Once || triggerMode == TriggerMode.OnceOnTrigger)
      {
        return null;
      }
      return DebugService.JobStateChanged(jobId, type, triggerEvent, triggerMode, state, entryList);
    }

    #endregion

    #region IDisposable

    /// <summary>
    /// Tries to dispose the core IDebugFailsafeService instance.
    /// </summary>
    public void Dispose()
    {
      Dispose(true);
      GC.SuppressFinalize(this);
    }

    private void Dispose(bool disposing)
    {
      // Repeated Dispose calls do nothing, so each handler is removed and the core service is
      // disposed at most once.
      if (disposing && !m_Disposed)
      {
        UnRegisterForWorkingContextClosing();

        // This must mirror the constructor. An online proxy never subscribed to the F-INFO
        // deletion, so it has nothing to unsubscribe. Because m_Cpu is readonly, both checks
        // always agree.
        if (!IsOnlineProxy)
        {
          UnRegisterFInfoDeleted();
        }

        UnRegisterForCpuDeleted();

        // Reading Value would create the core service just to dispose it, so it is disposed only
        // if it already exists. The core object must implement IDisposable, or this cast throws.
        if (m_LazyDebugService.IsValueCreated)
        {
          ((IDisposable)m_LazyDebugService.Value).Dispose();
        }
        m_Disposed = true;
      }
    }

    #endregion

    #region Eventhandling

    // Registration of events
    private void RegisterForCpuDeleted()
    {
      ((ICoreObjectEvents)m_Cpu).ObjectDeletedEvent += OnCpuDeleted;
    }

    private void RegisterForWorkingContextClosing()
    {
      m_Cpu.GetWorkingContext().WorkingContextClosingEvent += OnWorkingContextClosing;
    }

    // Unregistration of events
    private void UnRegisterForCpuDeleted()
    {
      ((ICoreObjectEvents)m_Cpu).ObjectDeletedEvent -= OnCpuDeleted;
    }

    // Notification event registration and unregistration for deletion of F-INFO
    private void RegisterFInfoDeleted()
    {
      var fInfo = m_FailsafeObjectFactory.Create<IUnspecificCpu>(m_Cpu).CpuModel.FailsafeInfoCore;
      // The returned id is the only handle for unsubscribing later. The callback ignores its
      // arguments and only raises FailsafeDebugserviceCanBeDisposed.
      m_DeleteNotificationId = m_NotificationService.SubscribeNotification(NotificationType.Model, ModelChangeTypes.Deleted, fInfo, (a, b, c) => FireFailsafeDebugserviceCanBeDisposed());
    }

    private void UnRegisterFInfoDeleted()
    {
      m_NotificationService.UnsubscribeNotification(m_DeleteNotificationId);
      // After unsubscribing, the id is reset to InvalidId so it no longer refers to the old
      // subscription.
      m_DeleteNotificationId = NotificationId.InvalidId;
    }

    private void UnRegisterForWorkingContextClosing()
    {
      m_Cpu.GetWorkingContext().WorkingContextClosingEvent -= OnWorkingContextClosing;
    }

    /// <summary>
    /// Event which signals that the Failsafe Debugservice can be disposed
    /// </summary>
    public event EventHandler<EventArgs> FailsafeDebugserviceCanBeDisposed;

    private void OnCpuDeleted(object sender, CoreObjectEventArgs e)
    {
      FireFailsafeDebugserviceCanBeDisposed();
    }

    private void OnWorkingContextClosing(object sender, EventArgs e)
    {
      FireFailsafeDebugserviceCanBeDisposed();
    }

    private void FireFailsafeDebugserviceCanBeDisposed()
    {
      // With no subscriber, nothing happens. The proxy only reports that it can be disposed; the
      // subscriber must call Dispose.
      FailsafeDebugserviceCanBeDisposed?.Invoke(this, new EventArgs());
    }

    #endregion
  }
}
