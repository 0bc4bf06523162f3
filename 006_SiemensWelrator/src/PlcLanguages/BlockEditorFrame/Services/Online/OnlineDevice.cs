/*
 * Wraps a debug device bound to a target object and working context, forwarding its state, job,
 * trigger and condition calls. Going online or offline is routed through the platform command
 * processor with the target as the argument, rather than through the device itself. The
 * connection-state event is relayed so that the device carries one handler no matter how many
 * listeners attach. After Dispose the device reference is null, and every public member other than
 * Dispose then throws ObjectDisposedException.
 */
using System;
using System.Threading;
using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;
using Siemens.Welrator.PlcLanguages.PLInterface.Resources;
using Siemens.Welrator.PlcLanguages.Utilities;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.Online
{
   internal class OnlineDevice : IOnlineDevice, IDisposable
   {
      public ConnectionState ConnectionState
      { 
      get
         {
            CheckDisposed();
            return m_Device.ConnectionState;
         }
      }
      public bool IsOnline 
      { 
      get
         {
            CheckDisposed();
            // Only the exact Online state counts as online, and GoOnline and GoOffline base their
            // early returns on this comparison.
            return m_Device.ConnectionState == ConnectionState.Online;
         }
      }
      public TrickyTriggerLevel TrickyTriggerLevel
      {			
         get
         {	
            CheckDisposed(); 
            return m_Device.TisCapabilities.TrickyTriggerLevel;
         } 
      }
		public bool IsPlusDevice
		{			
         get
			{				
            CheckDisposed();				
            return m_Device.IsPlusDevice;			
         }		
      }
      public IDebugDevice DebugDevice
      {			
         get
         {
            CheckDisposed();
            // Returns the wrapped device itself, so a caller holding it after Dispose holds a
            // device whose Dispose has already been called.
            return m_Device;			
         }		
      }
      public event EventHandler<DeviceResultArgs> ConnectionStateChanged		
      {			
         add			
         {				
            CheckDisposed();				
            // The device subscription is made on the first listener and removed after the last
            // one, so adding two listeners and removing one keeps the single device handler in
            // place.
            if (ConnectionStateChangedInternal == null)				
            {					
               m_Device.ConnectionStateChanged += HandleConnectionStateChanged;				
            }				
            ConnectionStateChangedInternal += value;			
         }			
         remove			
         {				
            CheckDisposed();				
            ConnectionStateChangedInternal -= value;				
            if (ConnectionStateChangedInternal == null)				
            {					
               m_Device.ConnectionStateChanged -= HandleConnectionStateChanged;				
            }			
         }		
      }		
      private event EventHandler<DeviceResultArgs> ConnectionStateChangedInternal;		
      void HandleConnectionStateChanged(object sender, DeviceResultArgs args)		
      {			
         // The wrapper passes itself as sender, so listeners see this object rather than the inner
         // device.
         if (ConnectionStateChangedInternal != null)				
         { ConnectionStateChangedInternal(this, args); }		
      }      
      public OnlineDevice(IWorkingContext workingContext, IDebugDevice device, ICoreObject target)
      {			
         // All three arguments are required; the context and target are kept for command
         // invocation and the device for every forwarded call.
         if (workingContext == null)				
         { throw new ArgumentNullException("workingContext"); }			
         if (device == null)				
         { throw new ArgumentNullException("device"); }			
         if (target == null)				
         { throw new ArgumentNullException("target"); }			
         m_WorkingContext = workingContext;			
         m_Device = device;			
         m_Target = target;		
      }
      public void Dispose()			
      {			
         Dispose(true); // to clean up managed resources					
         GC.SuppressFinalize(this);		
      }		

      private void Dispose(bool disposing)		
      {			
         if (disposing) 			
         {				
            if (m_Device != null)				
            {					
               // Exchanging the field to null marks the instance as disposed, so a later Dispose
               // skips this block and later member calls fail in CheckDisposed.
               IDebugDevice device = Interlocked.Exchange(ref m_Device, null);					
               device.ConnectionStateChanged -= HandleConnectionStateChanged;					
               device.Dispose();				
            }				
            // The working context is readonly and stays referenced; only the device and target are
            // released.
            m_Target = null;			
         }		
      }		

      public void GoOnline()			
      {			
         CheckDisposed();				
         // The command is issued only when the state differs; this method reads the device state
         // but does not change it.
         if (IsOnline) 				
         { 					
            return; 				
         }				
         InvokeCommand("Application.GoOnline", m_WorkingContext, m_Target);			
      }		

      public void GoOffline()			
      {			
         CheckDisposed();				
         if (!IsOnline) 				
         { 					
            return; 				
         }				
         InvokeCommand("Application.GoOffline", m_WorkingContext, m_Target);			
      }		 	

      /// <summary>
      /// These forwarders add only the disposal check, and results come unchanged from the device.
      /// </summary>
      public bool CanJob(JobType jobType)			
      {			
         CheckDisposed();					
         return m_Device.CanJob(jobType);		
      }		

      public IDebugJob CreateJob(JobType jobType)			
      {			
         CheckDisposed();					
         return m_Device.CreateJob(jobType);		
      }		

      public Condition GetCondition()			
      {			
         CheckDisposed();					
         return m_Device.GetCondition();		
      }		

      public IDebugTrigger CreateTrigger()			
      {			
         CheckDisposed();					
         return m_Device.CreateTrigger();		
      }		

      public int CountRelatedJobs(JobType[] types, JobState state)			
      {			
         CheckDisposed();					
         return m_Device.CountRelatedJobs(types, state);		
      }		

      private void CheckDisposed()			
      {			
         if (m_Device == null) 				
         {					
            throw new ObjectDisposedException(GetType().Name,								"Instance has been disposed already.");				
         }			
      }		

      private static void InvokeCommand(string commandId, IWorkingContext workingContext, ICoreObject target)			
      {			
         ICommandProcessor commandProcessor;			
         // The command processor is loaded temporarily and released when the using block ends, so
         // it is used only to create and execute this one command.
         using (workingContext.DlcManager.LoadTemporaryByDlcId(DlcIds.Platform.CommonServices.CommandProcessor, ThrowOnError.ThrowOnErrorNever, out commandProcessor))				
         {				
            ICommand writeCommand = commandProcessor.CreateCommand(commandId, new object[] { target });				
            commandProcessor.Execute(writeCommand);				
         }			
      }
      readonly IWorkingContext m_WorkingContext;		
      /// <summary>
      /// A null value here is the disposed marker tested by CheckDisposed; the field is not
      /// readonly because Dispose clears it.
      /// </summary>
      IDebugDevice m_Device;		
      ICoreObject m_Target;	
   }
}
