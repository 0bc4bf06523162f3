using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Threading;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.DomainServices;
using Siemens.Automation.ObjectFrame;
using System.Globalization;
using Siemens.Welrator.PlcLanguages.Online;
using Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;
using Siemens.Automation.OnlineAccess.OnlineInterface;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using Siemens.Welrator.PlcLanguages.TisServer;
using JobState = Siemens.Welrator.PlcLanguages.PLInterface.PLDebug.JobState;
using ConnectionState = Siemens.Welrator.PlcLanguages.PLInterface.PLDebug.ConnectionState;
using MarkJobResultArgs = Siemens.Welrator.PlcLanguages.PLInterface.PLDebug.MarkJobResultArgs;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.PLDebug
{
    /// <summary>
    /// Extended IPropertyAdapter implementation for STEP7 Online/Diagnostics.
    /// Adds support for additional virtual properties:
    /// - NumberOfTIS, 
    /// - NumberOfForce
    /// </summary>
    /// <remarks>
    /// Registration of this class as IPropertyAdapter for virtual properties is
    /// done in TDD.xml for connection with AttributeMgr atttribute of ObjectModel.
    /// </remarks>
    public class TisPropertyAdapter : IPropertyAdapter, IServiceProvider, IPropertyValidateValue, IPropertyOnlineAccess
    {
        #region Field Members

        /// <summary>
        /// Picks the connection type passed to the connection service: "SPS7" for a classic PLC,
        /// otherwise "OMS". GetDevice then chooses the matching TIS server from the connection's
        /// interface.
        /// </summary>
        private string ConnectionType 
        {
          get
          {
            if(IecplUtilities.GetTargetInfo(m_ControllerTarget).IsClassicPLC)
            {
              return "SPS7";
            }
            return "OMS";
          }
        }

        private ICoreObject m_ControllerTarget;
        private string m_PropertyName;
        private int m_PropertyValue;
        private ISplOnlineService m_OnlineService;
        private IConnectionService m_ConnectionService;
        private IDebugService m_DebugService;
        private IDebugDevice m_Device;
        private IDebugMarkJob m_MarkJob;
        private OnlineErrorState m_OnlineErrorState;
        /// <summary>
        /// One entry per active StartGetAttribute request. The mark job is started when the first
        /// cookie is added and stopped when the last one is removed.
        /// </summary>
        private List<Guid> m_CookieList = new List<Guid>();

        #endregion Field Members

        #region Construction

        public TisPropertyAdapter(ICoreObject target, string propertyName)
        {
            if (target == null)
                throw new ArgumentNullException("target");
            
            if(propertyName == null)
                throw new ArgumentNullException("propertyName");

            // Only these two virtual properties are supported. GetValueFromMarkJob and
            // GetValueFromOnline switch on the same strings and throw for anything else.
            if (propertyName != "Siemens.Automation.DomainModel.IOnlineControllerData.Virtual.NumberOfTIS" &&
                propertyName != "Siemens.Automation.DomainModel.IOnlineControllerData.Virtual.NumberOfForce")
            {
                throw new ArgumentException("Not supported property name: " + propertyName, "propertyName");
            }

            m_ControllerTarget = target;
            m_PropertyName = propertyName;
            var workingContext = target.GetWorkingContext();
            var onlineServiceProvider = workingContext.DlcManager.Load("Siemens.Welrator.Lang.Online.Adapters.OfferedServices.SplOnlineServiceProvider") as IServiceProvider;
            m_OnlineService = onlineServiceProvider?.GetService(typeof(ISplOnlineService)) as ISplOnlineService;
            // m_OnlineService is used without a null check, so the constructor throws if the
            // online service provider cannot be loaded.
            var offlineObject = m_OnlineService.FindOfflineObject(target);
            // Connection and debug services are loaded from the offline object's working context
            // when one is found, otherwise from the target's own context.
            var offlineWorkingContext = offlineObject != null ? offlineObject.GetWorkingContext() : workingContext;
            m_ConnectionService = (IConnectionService)offlineWorkingContext.DlcManager.Load("Siemens.Automation.DomainServices.ConnectionService");
            m_DebugService = (IDebugService)offlineWorkingContext.DlcManager.Load("PlcLanguages.BlockLogic.DebugService");
        }
        #endregion Construction

        #region IPropertyAdapter Members

        /// <summary>
        /// Is the cached attribute write enabled. (Not implemented).
        /// </summary>
        public bool ReadOnly
        {
            get { return true; }
        }

        /// <summary>
        /// Accesss to editor for the cached attribute (Not implemented)
        /// </summary>
        public object TypeEditor
        {
            get { return null; }
        }

        /// <summary>
        /// Event indicating, that a new attribute value is available in cache.
        /// </summary>
        public event EventHandler<PropertyAdapterUpdateEventArgs> PropertyChanged;

        /// <summary>
        /// PropertyValue as object, could be a simple- or complex-type.
        /// "Online" value can be not sufficient and should be acquired by asynchronous call.
        /// </summary>
        public object PropertyValue
        {
            get { 
                return m_PropertyValue; 
            }
            set
            {
                throw new NotSupportedException("Property is read only!");
            }
        }

        /// <summary>
        /// Set the value to the property cache (and update the attribute value) without write to mirror or write to online.
        /// </summary>
        /// <param name="value">New attribute value to be set to property cache.</param>
        /// <remarks>The method sets the value to the property cache (and update the attribute value) without write to mirror or write to online.</remarks>
        public void SetValueWithoutCommand(object value)
        {
            throw new NotSupportedException("Property is read only!");
        }

        /// <summary>
        /// Type converter for (cached) property value type
        /// </summary>
        public TypeConverter TypeConverter
        {
            get { 
                return TypeDescriptor.GetConverter(PropertyType); 
            }
        }

        /// <summary>
        /// The "owner" object of the property
        /// </summary>
        public object PropertyOwner
        {
            get { 
                return m_ControllerTarget; 
            }
        }

        /// <summary>
        /// (Cached) Property value type.
        /// </summary>
        public Type PropertyType
        {
            get { 
                return Type.GetType("System.Int32");
            }
        }

        /// <summary>
        /// Is the value of the property to be browsed in property view
        /// </summary>
        public bool Browsable
        {
            get { return true; }
        }

        /// <summary>
        /// Name of the property represented by PropertyAdapter
        /// </summary>
        public string PropertyName
        {
            get { return m_PropertyName; }
        }

        public bool Enable
        {
            get { return false; }
        }
        
        /// <summary>
        /// Request validation for new value.
        /// </summary>
        /// <param name="inputValue">value to be validated</param>
        /// <param name="typeContext">context from DataBinding in UI</param>
        /// <param name="cultureInfo">culture</param>
        /// <param name="errorInfo">info for error presentation</param>
        /// <returns>True, if validation is passed</returns>
        public bool ValidateValue(object inputValue, ITypeDescriptorContext typeContext, CultureInfo cultureInfo, IErrorInfo errorInfo)
        {
            return false;
        }

        /// <summary>
        /// Last error code of unsuccessful GetAttribute call
        /// </summary>
        /// <remarks>Customer Tag should define error code (if it like ObjectFrame error code or any other, if error came over DCOM)
        /// bit 31 (error) set as is
        /// bit 29 (domain service ID set as is
        /// other bits are load with 0!
        /// </remarks>
        public int ErrorCode
        {
            get { return 0; }
        }

        /// <summary>
        /// Last service id returned from asynchroneous service call
        /// </summary>
        /// <remarks>"0" means - not from asynchroneous method call</remarks>
        public int ErrorServiceID
        {
            get { return 0; }
        }

        /// <summary>
        /// Last error state of asynchroneous method call.
        /// </summary>
        /// <remarks>Customer Tag should define error code (if it like ObjectFrame error code or any other, if error came over DCOM)
        /// bit 31 (error) set as is
        /// bit 29 (domain service ID set as is
        /// other bits are load with 0!
        /// </remarks>
        public OnlineErrorState ErrorState
        {
            get { return m_OnlineErrorState; }
        }

        public AttributeOrigin Origin
        {
            get 
            { 
                return AttributeOrigin.DerivedFromAttribute;
            }
        }

        /// <summary>
        /// Get cached value.
        /// </summary>
        /// <param name="value">has to be set to cached value</param>
        /// <returns>online state (is ok, failed or similar)</returns>
        public OnlineErrorState GetAttribute(out object value)
        {
            // Reads synchronously from the controller on each call. A failed read is still
            // reported as Good, with -1 as the value.
            m_PropertyValue = GetValueFromOnline();

            value = m_PropertyValue;
            
            return OnlineErrorState.Good;
        }

        /// <summary>
        /// Begins asynchroneous (online) retrieval of value.
        /// </summary>
        public void AsyncGetAttribute()
        {
            // Runs the online read on a pool thread. The change event is raised through the debug
            // service's synchronizer, so handlers run on that context rather than on the worker
            // thread.
            ThreadPool.QueueUserWorkItem(a =>
                                             {
                                                 // Read on the worker thread, but stored through the
                                                 // synchronizer. A mark job result can also write this field.
                                                 int onlineValue = GetValueFromOnline();

                                                 ((IDebugSynchronizerProvider)m_DebugService).
                                                     Synchronizer.Invoke((Action)(() =>
                                                     {
                                                         m_PropertyValue = onlineValue;
                                                         SendPropertyChangedEvent();
                                                     }), null);
                                             });
        }

        /// <summary>
        /// Starts periodic asynchroneous (online) retrieval of value.
        /// </summary>
        public void StartGetAttribute(out object cookie)
        {
            // Only the first subscriber starts the mark job; later subscribers share it.
            if (m_CookieList.Count == 0)
                StartMarkJob();

            Guid guid = Guid.NewGuid();
            m_CookieList.Add(guid);
            cookie = guid;
        }

        /// <summary>
        /// Stop periodic asynchroneous (online) retrieval of value.
        /// </summary>
        /// <param name="cookie">has to be set to a cookie which identifies the request.</param>
        public void EndGetAttribute(object cookie)
        {
            if (cookie == null)
                throw new ArgumentNullException("cookie");

            // The cookie must be a Guid returned by StartGetAttribute. Any other type makes the
            // unboxing cast throw InvalidCastException, and an unknown or already removed Guid
            // throws ArgumentException.
            if (!m_CookieList.Remove((Guid)cookie))
                throw new ArgumentException("Unknown cookie!");

            // Only the last unsubscribe stops the mark job and releases the device.
            if (m_CookieList.Count == 0)
                StopMarkJob();
        }

        /// <summary>
        /// Invalidates cached value(s) and request implicit update.
        /// </summary>
        /// <remarks>is used to force cache update</remarks>
        public void Invalidate()
        {
            throw new NotSupportedException("Property is read only!");
        }

        /// <summary>
        /// Set the value to the property cache (attribute) and to main domain object (and write to mirror).
        /// </summary>
        /// <param name="value">has to be set to new attribute value to be set to property cache. If value can't be set <c>State</c> should return <c>ObjectFrameError.ErrorBadInputValue</c></param>
        /// <returns>State of attribute including mirror object state.</returns>
        public OnlineErrorState SetAttribute(object value)
        {
            throw new NotSupportedException("Property is read only!");
        }

        #endregion IPropertyAdapter Members

        #region IServiceProvider Members

        /// <summary>
        /// Queries the service provider for a service.
        /// </summary>
        /// <param name="serviceType">Service type queried for.</param>
        /// <returns>Service instance or null if service not found.</returns>
        /// <remarks> The <see cref="OfferedServicesFramework"/> calls 
        /// this methods with each interface of type referenced in the
        /// [QueryServices] attribute provided by names files. 
        /// 
        /// </remarks>
        public object GetService(Type serviceType)
        {
            if (serviceType == typeof(IPropertyAdapter))
                return this;

            if (serviceType == typeof(IPropertyValidateValue))
                return this;

            if (serviceType == typeof(IPropertyOnlineAccess))
                return this;

            return null;
        }
        #endregion

        #region Helper Methods
        private void SendPropertyChangedEvent()
        {
            if (PropertyChanged != null)
                PropertyChanged(this, PropertyAdapterExtensions.EmptyUpdateArgs);
        }

        private void StartMarkJob()
        {
            // Guards against a second job for the same adapter.
            if (m_MarkJob != null)
                return;

            if (m_Device == null)
            {
                // Falls back to the controller target itself when no offline target is found.
                var offlineObject = m_OnlineService.FindOfflineTarget(m_ControllerTarget);
                
                if (offlineObject == null)
                    offlineObject = m_ControllerTarget;
                
                m_Device = m_DebugService.GetDevice(offlineObject);
            }

            // When not connected yet, installation is deferred until the device reports Connected.
            if (m_Device.ConnectionState == ConnectionState.Connected)
            {
                CreateAndInstallMarkJob();
            }
            else
            {
                m_Device.ConnectionStateChanged += StartMarkJobAsync;
            }
        }

        private void StartMarkJobAsync(object sender, DeviceResultArgs args)
        {
            // StopMarkJob may have released the device before the connection event arrives.
            // Ignoring the event then avoids creating a job on a disposed device.
            if (m_Device == null)
                return;

            if (args.ConnectionState == ConnectionState.Connected)
            {
                CreateAndInstallMarkJob();
                // Unsubscribes after the first Connected event, so the job is only created once.
                m_Device.ConnectionStateChanged -= StartMarkJobAsync;
            }
        }

        private void CreateAndInstallMarkJob()
        {
            m_MarkJob = m_Device.CreateJob(JobType.DebugMarkJob) as IDebugMarkJob;

            m_MarkJob.JobResultAsync += MarkJobResultAsync;

            // Installs only when the job is neither Disabled nor Deletable. A job that is
            // Deletable but not Disabled is neither installed nor read.
            if ((m_MarkJob.JobState & (JobState.Disabled | JobState.Deletable)) == 0)
            {
                m_MarkJob.Install();
            }
            else if ((m_MarkJob.JobState & (JobState.Disabled)) != 0)
            {
                // workaround because the MarkJob changes never arrive if the MarkJob is disabled.
                // a disabled MarkJob can only be a MarkJob for an offline IxsaLor project.
                m_PropertyValue = GetValueFromMarkJob();
                m_OnlineErrorState = OnlineErrorState.Good;
            }
        }

        private void StopMarkJob()
        {
            if (m_MarkJob != null)
            {
                m_MarkJob.JobResultAsync -= MarkJobResultAsync;
                // The handler is detached before disposing, so no result arrives for a job that is
                // being released.
                m_MarkJob.Dispose();
                m_MarkJob = null;
            }

            if (m_Device != null)
            {
                // The device is released together with the job. StartMarkJob will fetch it again
                // on the next first subscriber.
                m_Device.Dispose();
                m_Device = null;
            }
        }

        private void MarkJobResultAsync(object sender, JobResultArgs args)
        {
            // Ignores results from a previous, already replaced job and results that arrive after
            // the job was stopped.
            if (m_MarkJob == null || sender != m_MarkJob ||
                args == null)
                return;

            switch (args.Result)
            {
                case JobResult.Deleted:
                    {
                        m_OnlineErrorState = OnlineErrorState.ValueCannotBeRead;
                        break;
                    }
                case JobResult.Installed:
                    {
                        m_OnlineErrorState = OnlineErrorState.Good;
                        m_PropertyValue = GetValueFromMarkJob();
                        SendPropertyChangedEvent();
                        break;
                    }
                case JobResult.ConnectionStateChanged:
                    {
                        m_OnlineErrorState = OnlineErrorState.Unknown;
                        break;
                    }
                case JobResult.AllJobsChanged:
                    {
                        var allJobsChangedArgs = args as MarkJobResultArgs;
                        if (allJobsChangedArgs == null)
                        {
                            m_OnlineErrorState = OnlineErrorState.Unknown;
                            return;
                        }

                        // Only changes to modifier or trigger counts cause a re-read. Other change
                        // flags leave the value and the error state unchanged.
                        if ((allJobsChangedArgs.MarkJobChanges & (MarkJobChanges.NumberOfModifiersChanged | MarkJobChanges.NumberOfPLCTriggersChanged)) != 0)
                        {
                            // Minimizing event count: only update + fire event if value changed.
                            var oldValue = m_PropertyValue;
                            m_OnlineErrorState = OnlineErrorState.Good;

                            m_PropertyValue = GetValueFromMarkJob();
                            if (oldValue != m_PropertyValue)
                            {
                                SendPropertyChangedEvent();
                            }
                        }
                        break;
                    }
                default:
                    return;
            }
        }

        private int GetValueFromMarkJob()
        {
            switch (PropertyName)
            {
                case "Siemens.Automation.DomainModel.IOnlineControllerData.Virtual.NumberOfTIS":
                    m_OnlineErrorState = OnlineErrorState.Good;
                    
                    // NumberOfTIS is the count of CA trigger jobs plus modifying jobs. For
                    // example, 2 triggers and 3 modify jobs give 5.
                    int result = m_MarkJob.GetNumberOfCATriggerJobs();
                    // The cast requires the job created by the device to be the concrete
                    // DebugMarkJob type; any other implementation throws InvalidCastException.
                    result += ((DebugMarkJob)m_MarkJob).GetNumberOfModifyingJobs();

                    return result;
                case "Siemens.Automation.DomainModel.IOnlineControllerData.Virtual.NumberOfForce":
                    m_OnlineErrorState = OnlineErrorState.Good;
                    return m_MarkJob.GetNumberOfForceValues();
                default:
                    throw new NotSupportedException("Wrong property name: " + PropertyName);
            }
        }

        private int GetValueFromOnline()
        {
            switch (PropertyName)
            {
                case "Siemens.Automation.DomainModel.IOnlineControllerData.Virtual.NumberOfTIS":
                    m_OnlineErrorState = OnlineErrorState.Good;
                    return GetNumberOfTisFromOnline();
                case "Siemens.Automation.DomainModel.IOnlineControllerData.Virtual.NumberOfForce":
                    m_OnlineErrorState = OnlineErrorState.Good;
                    return GetNumberOfForceFromOnline();
                default:
                    throw new NotSupportedException("Wrong property name: " + PropertyName);
            }
        }

        private int GetNumberOfTisFromOnline()
        {
            int result = 0;
            IConnection connection = null;
            ITisDevice device = null;
            ITisListJob listJob = null;

            try
            {
              // Opens a read-only connection for this single query. The finally block releases it
              // on every path, including early returns.
              connection = m_ConnectionService.Connect(m_ControllerTarget, ConnectionType, OnlineConnectionModes.Read, null);

                device = GetDevice(connection);
                // Returns -1 for any failure, so callers can tell an error apart from a real count
                // of 0.
                if (device == null)
                    return -1;

                // The job callback is a no-op because the list is read synchronously after
                // Install.
                listJob = device.CreateJob(TisJobType.List, (x, y) => { }) as ITisListJob;
                if (listJob == null)
                    return -1;

                TisResult tisResult = listJob.Install();
                if (tisResult != TisResult.Ok)
                    return -1;

                ITisJobList jobList = listJob.GetJobList();
                if (jobList == null)
                    return -1;

                // An empty list is a valid answer of 0, not a failure.
                if (jobList.Size == 0)
                    return 0;

                jobList.SetToFirst();

                string placeholderString = "";
                uint placeholderUint = 0;
                byte[] placeholderByteArray;
                TisJobType jobType;
                ushort placeholderUShort;
                JobCut placeholderJobCut;
                Siemens.Welrator.PlcLanguages.PLInterface.PLDebug.JobState placeholderJobState;
                // Only the job type is used; the other out values are required by the signature
                // and discarded. The loop ends at the first result that is not Ok.
                while (jobList.GetNext(out placeholderString, out placeholderUint, out jobType, 
                    out placeholderUShort, out placeholderJobCut, out placeholderJobState, out placeholderByteArray) == TisResult.Ok)
                {
                    switch (jobType)
                    {
                        case TisJobType.Read:
                        case TisJobType.Modify:
                        case TisJobType.Force:
                        case TisJobType.ModifyPeripheral:
                        case TisJobType.TriggerCA:
                        case TisJobType.TriggerCANewQualifier:
                        case TisJobType.TriggerCAToPLCFunction:
                            result++;
                            break;
                        default:
                            break;
                    }
                }
                return result;
            }
            finally
            {
                // Resources are released in reverse order of creation: job, then device, then
                // connection.
                if (listJob != null)
                {
                    listJob.Dispose();
                    listJob = null;
                }
                if (device != null)
                {
                    device.Dispose();
                    device = null;
                }
                if (connection != null)
                {
                    m_ConnectionService.DisposeConnection(connection);
                    connection = null;
                }
            }
        }

        private ITisDevice GetDevice(IConnection connection)
        {
            ITisServer server = null;
            var workingContext = m_ControllerTarget.GetWorkingContext();
            // Returns null for any connection that is neither SPS7 nor OMS, and the caller turns
            // that into -1.
            if (connection is ISPS7Connection)
                server = (ITisServer)workingContext.DlcManager.Load("Siemens.Welrator.PlcLanguages.TisServer");
            else if (connection is IOMSConnection)
                server = (ITisServer)workingContext.DlcManager.Load("Siemens.Welrator.PlcLanguages.TisPlusServer");
            if (server == null)
                return null;

            return server.CreateDevice(connection);
        }

        private int GetNumberOfForceFromOnline()
        {
            IConnection connection = null;
            ITisDevice device = null;
            ITisModifyJob forceJob = null;

            try
            {
                connection = m_ConnectionService.Connect(m_ControllerTarget, ConnectionType, OnlineConnectionModes.Read, null); 

                device = GetDevice(connection);
                if (device == null)
                    return -1;

                forceJob = device.CreateJob(TisJobType.Force, (x, y) => { }) as ITisModifyJob;
                if (forceJob == null)
                    return -1;

                // Recreate attaches to the force job already on the controller. JobDoesNotExist
                // means no values are forced, so the count is 0.
                TisResult tisResult = forceJob.Recreate();
                if (tisResult == TisResult.JobDoesNotExist)
                    return 0;

                if (tisResult != TisResult.Ok)
                    return -1;

                int valueCount;
                // Only the count is used; the value list itself is discarded.
                forceJob.GetValueList(false, out valueCount);
                return valueCount;
            }
            finally
            {
                if (forceJob != null)
                {
                    forceJob.Dispose();
                    forceJob = null;
                }
                if (device != null)
                {
                    device.Dispose();
                    device = null;
                }
                if (connection != null)
                {
                    m_ConnectionService.DisposeConnection(connection);
                    connection = null;
                }
            }
        }
        #endregion
    }
}
