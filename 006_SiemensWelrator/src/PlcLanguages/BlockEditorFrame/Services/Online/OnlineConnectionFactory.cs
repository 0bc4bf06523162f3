/*
 * Hands out online devices for blocks, each wrapped in a disposable cookie. Create takes the
 * block's controller target and gets the device from the base factory's GetOrCreate, keyed by the
 * target's Id. CreateInstance builds a device by mapping an online target to its offline
 * counterpart and asking the debug service for a debug device. Disposing a cookie calls Release
 * for its device, and ReleaseInstance disposes the instances it is given. The nested Dlc exposes
 * the factory as a service.
 */
using System;
using Siemens.Automation.Basics;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Online;
using Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;
using Siemens.Welrator.PlcLanguages.Utilities;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.Online
{
   internal class OnlineConnectionFactory : ObjectSpecificServiceFactory<IOnlineDevice, ICoreObject>, IOnlineConnectionFactory
   {
      private class Dlc : ProxyDlcBase<OnlineConnectionFactory>, IOnlineConnectionFactory
      {
         IOnlineDevice IOnlineConnectionFactory.Create(IBlock block)
         {
            if (block == null)
               throw new ArgumentNullException("block");

            return Implementation.Create(block);
         }

         /// <summary>
         /// Each implementation is built on the working context the proxy is attached to.
         /// </summary>
         protected override OnlineConnectionFactory CreateImplementation()
         {
            return new OnlineConnectionFactory(WorkingContext);
         }

         protected override IDlc Clone(IWorkingContext workingContext)
         {
            IDlc dlc = new Dlc();
            dlc.Attach(workingContext);
            return dlc;
         }
      }

      /// <summary>
      /// Per-caller handle on a device: every member forwards to the wrapped device, and disposal
      /// runs the release action instead of disposing the device. After Dispose the wrapped
      /// reference is null, so further member calls throw NullReferenceException.
      /// </summary>
      private class OnlineDeviceCookie : IOnlineDevice
      {
         private IOnlineDevice m_Device;
         private readonly Action m_DisposeDo;

         public OnlineDeviceCookie(IOnlineDevice device, Action disposeDo)
         {
            if (device == null)
               throw new ArgumentNullException("device");
            if (disposeDo == null)
               throw new ArgumentNullException("disposeDo");

            m_Device = device;
            m_DisposeDo = disposeDo;
         }

         ConnectionState IOnlineDevice.ConnectionState
         {
            get { return m_Device.ConnectionState; }
         }

         bool IOnlineDevice.IsOnline
         {
            get { return m_Device.IsOnline; }
         }

         public TrickyTriggerLevel TrickyTriggerLevel
         {
            get { return m_Device.TrickyTriggerLevel; }
         }

         public bool IsPlusDevice
         {
            get { return m_Device.IsPlusDevice; }
         }

         public IDebugDevice DebugDevice
         {
            get { return m_Device.DebugDevice; }
         }

         event EventHandler<DeviceResultArgs> IOnlineDevice.ConnectionStateChanged
         {
            add { m_Device.ConnectionStateChanged += value; }
            remove { m_Device.ConnectionStateChanged -= value; }
         }

         void IOnlineDevice.GoOnline()
         {
            m_Device.GoOnline();
         }

         void IOnlineDevice.GoOffline()
         {
            m_Device.GoOffline();
         }

         public bool CanJob(JobType jobType)
         {
            return m_Device.CanJob(jobType);
         }

         public IDebugJob CreateJob(JobType jobType)
         {
            return m_Device.CreateJob(jobType);
         }

         public Condition GetCondition()
         {
            return m_Device.GetCondition();
         }

         public IDebugTrigger CreateTrigger()
         {
            return m_Device.CreateTrigger();
         }

         public int CountRelatedJobs(JobType[] types, JobState state)
         {
            return m_Device.CountRelatedJobs(types, state);
         }

         public void Dispose()
         {
            Dispose(true);
            GC.SuppressFinalize(this);
         }

         private void Dispose(bool disposing)
         {
            // Clearing m_Device before running the release action makes a second Dispose a no-op,
            // so Release runs at most once per cookie.
            if (!disposing || m_Device == null)
               return;

            m_Device = null;
            m_DisposeDo();
         }
      }

      private readonly IWorkingContext m_WorkingContext;

      private OnlineConnectionFactory(IWorkingContext workingContext)
      {
         if (workingContext == null)
            throw new ArgumentNullException("workingContext");

         m_WorkingContext = workingContext;
      }

      public IOnlineDevice Create(IBlock block)
      {
         // A block without a controller target is rejected with ArgumentException before any
         // device is looked up.
         ICoreObject target = block.ControllerTarget;
         if (target == null)
            throw new ArgumentException("Block has no controller target", "block");

         IOnlineDevice device = GetOrCreate(target.Id, target);
         // Each call returns a new cookie, even for a device already handed out; the closure
         // captures that device, so disposing the cookie releases exactly that one. If GetOrCreate
         // yields null, the cookie constructor throws ArgumentNullException.
         return new OnlineDeviceCookie(device, () => Release(device));
      }

      protected override IOnlineDevice CreateInstance(ICoreObject target)
      {
         ICoreObject realTarget = GetTarget(target);

         IWorkingContext workingContext = realTarget.GetWorkingContext();

         IDebugService debugService;
         // The debug service stays loaded only for the duration of the using block, and the device
         // is fetched inside it; a null debug device gives a null instance.
         using (workingContext.DlcManager.LoadTemporaryByDlcId(DlcIds.Iecpl.BlockLogic.DebugService, out debugService))
         {
            IDebugDevice debugDevice = debugService.GetDevice(realTarget);

            // The device gets this factory's working context; the target's own context was used
            // only to load the debug service.
            return debugDevice == null ? null : new OnlineDevice(m_WorkingContext, debugDevice, realTarget);
         }
      }

      protected override void ReleaseInstance(IOnlineDevice instance)
      {
         if (instance != null)
            instance.Dispose();
      }

      private static ICoreObject GetTarget(ICoreObject target)
      {
         // Offline targets are returned unchanged. For an online object the offline counterpart is
         // looked up, falling back to the online object itself when none is found.
         if (!target.IsOnlineObject())
            return target;

         IWorkingContext workingContext = target.GetWorkingContext();

         IServiceProvider serviceProvider;
         using (workingContext.DlcManager.LoadTemporaryByDlcId(DlcIds.Iecpl.SplOnlineServiceProvider, out serviceProvider))
         {
            var eir = (ISplOnlineService)serviceProvider.GetService(typeof(ISplOnlineService));
            ICoreObject offlineObject = eir.FindOfflineObject(target);

            return offlineObject ?? target;
         }
      }
   }
}
