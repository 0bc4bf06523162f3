using System;
using System.Collections.Generic;
using System.Text;
using Siemens.Automation.CommonServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;
using Siemens.Welrator.PlcLanguages.VatService.Exceptions;
using Siemens.Welrator.Lang.Model.Debugging;
using Siemens.Welrator.Lang.VatService.Businesslogic.Device;
using Siemens.Welrator.Lang.VatService.Businesslogic.OperandMarks;
using Siemens.Welrator.PlcLanguages.VatService.Businesslogic.StorageHandling;
using Siemens.Welrator.Lang.VatService.Businesslogic;
using Siemens.Automation.DomainModel;

namespace Siemens.Welrator.PlcLanguages.VatService.Businesslogic
{
    /// <summary>
    /// This class is used to find the external device.
    /// With this external device it's possible to link this VATs
    /// to special project and connected device.
    /// The external class is responsible to find the external device.
    /// </summary>
    internal sealed class VatDevice
        : IVatDeviceInternal, IVatDevice, IDebugMarkProvider, IDeviceConditionProvider, IDisposable
    {
        //internals
        #region member variables

        //ObjectFrame which represents an attached controller
        private ICoreObject m_VatDeviceControllerTarget = null;

        /// <summary> device address string, which is unique in the project </summary>
        private string m_Address;
        /// <summary> device name string, for displaying it to the user </summary>
        private string m_Name;

        /// <summary> VAT service object </summary>
        private VatService m_VatService;

        /// <summary> used var tables of the device </summary>
        private List<IVarTable> m_UsingVarTables;

        /// <summary> var table that is associated with the connected device 
        /// (present active forced operands and modified forced operands) </summary>
        private IVarTable m_VarTableForce;

        /// <summary> the var table force status, that is associated with the connected device
        /// (present active forcing operands, forcing status bits) </summary>
        private VarTableForceStatus m_VarTableForceStatus = null;

        /// <summary> PLDebug.NET: debug device object </summary>
        private IDebugDevice m_DebugDevice = null;

        /// <summary>Register for device notifications in order to
        /// send status information</summary>
        private DeviceResultHandler m_ConnectionStateChangedCallback = null;

        /// <summary>Callback für den Kunden, wird bei job events aufgerufen</summary>
        private DeviceResultHandler m_DeviceResultEvent;

        /// <summary>Callback für den Kunden, wird bei job events aufgerufen</summary>
        private DeviceResultHandler m_DeviceResultEventHighPriority;

        /// <summary>
        /// Condition job, to propagate all (existing) status information
        ///
        /// This job should be installed permanent.
        /// </summary>
        private IDebugJob m_DebugJobCondition = null;

        /// <summary>Register for job notifications in order to
        /// send status information</summary>
        private JobResultHandler m_JobCallbackConditionJob = null;

        /// <summary>Callback für den Kunden, wird bei condition changed aufgerufen</summary>
        private JobResultHandler m_ConditionChangedEvent;

        /// <summary>the var table, which handles the peripheral output job</summary>
        private VarTable m_PeripheralOutputTable = null;

        /// <summary> peripheral outputs job, if present </summary>
        private IDebugJob m_PeripheralOutputsJob = null;

        /// <summary>Register for job notifications in order to
        /// send status information</summary>
        private JobResultHandler m_JobCallbackPeripheralOutputChanged = null;

        /// <summary>Callback für den Kunden, wird bei peripheral output changes aufgerufen</summary>
        private JobResultHandler m_EnablePeriphersalOutputEvent;

        private bool m_EnablePeripheralOutputsInProgress = false;
        private bool m_DisablePeripheralOutputsInProgress = false;

        private IDebugMarkJob m_DebugMarkJob = null;
        private JobResultHandler m_DebugMarkJobResultHandler = null;
        private JobResultHandler m_DebugMarkJobExtendedEvent;

        private bool m_IsAlreadyReCreatingForceJob = false;

        #endregion // member variables

        #region Properties

        /// <summary>
        /// Returns the address of this device. String format is depending
        /// on the connection resource
        /// </summary>
        /// <returns>device address as a string</returns>
        internal string Address
        {
            get
            {
                if (null != m_Address)
                {
                    return m_Address;
                }
                // The address is set empty in the constructor and null by Dispose; both read as an
                // empty string.
                return String.Empty;
            }
        }

        /// <summary>
        /// Returns the ICoreObject which represents this device
        /// </summary>
        /// <returns>CoreObject representing the device found</returns>
        public ICoreObject ControllerTarget
        {
            get
            {
                return m_VatDeviceControllerTarget;
            }
        }

        /// <summary>
        /// Gets the unsigned integer value that indicates the difference of expected PDU size.
        /// </summary>
        /// <returns>the expected PDU size</returns>
        public int ExpectedPduSize
        {
            get { return VatUtilities.GetExpectedPduSize(this); }
        }

        /// <summary>
        /// Gets the unsigned integer value holding the actual PDU length in bytes.
        /// </summary>
        /// <returns>the actual PDU length</returns>
        public int PduSize
        {
            get
            {
                if (m_DebugDevice == null)
                {
                    return 0;
                }

                return m_DebugDevice.TisCapabilities.iPduSize;
            }
        }

        /// <summary>
        /// Gets the unsigned integer value holding the actual PATH length in bytes.
        /// </summary>
        /// <returns>the actual PATH length</returns>
        internal int PathSize
        {
            get
            {
                if (m_DebugDevice == null)
                {
                    return 0;
                }

                return m_DebugDevice.TisCapabilities.iPathSize;
            }
        }

        /// <summary>
        /// Gets the unsigned integer value holding the actual Force count, which can be a maximum of 64 Byte (SPS Operands).
        /// </summary>
        /// <returns>the actual Force count</returns>
        public int ForceSize
        {
            get
            {
                if (m_DebugDevice == null)
                {
                    return 0;
                }
                return this.Device.TisCapabilities.iForceSize;
            }
        }

        /// <summary>
        /// Returns true if PO job is running
        /// </summary>
        internal bool IsPeripheralOutputsEnabled
        {
            get
            {
                // Both INSTALLED and ENABLED must be set; an installed but disabled job counts as
                // off.
                if (m_PeripheralOutputsJob != null
                    && (JobState.INSTALLED & m_PeripheralOutputsJob.JobState) > 0
                    && (JobState.ENABLED & m_PeripheralOutputsJob.JobState) > 0
                    )
                {
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// Returns true if PO job is running (from extern source)
        /// </summary>
        internal bool IsPeripheralOutputsEnabledExternal
        {
            get
            {
                bool bIsVatKnown = false;
                bool bIsCpiKnown = false;

                if (IsPlusDevice)
                {
                    // On PLUS devices the external state comes from the mark job. Outputs count as
                    // enabled from outside only while stopped, with the mark job installed and
                    // reporting enabled outputs, and when this device holds no PO job of its own.
                    if (CurrentOperatingState.IsStopped
                        && m_DebugMarkJob != null
                        && ((m_DebugMarkJob.JobState & JobState.INSTALLED) > 0)
                        && m_DebugMarkJob.OutputsEnabled)
                    {
                        // check if logical Job is already known
                        if (m_PeripheralOutputsJob == null)
                        {
                            return true;
                        }
                    }
                }
                else
                {
                    // On other devices the device job list is queried, and a running PO job counts
                    // as external only if this device holds no PO job object.
                    if (CurrentOperatingState.IsStopped
                        && IsJobRunning(JobType.PERIPHERYOUTPUTS, out bIsVatKnown, out bIsCpiKnown)
                        && !bIsVatKnown
                        )
                    {
                        return true;
                    }
                }

                // true = PO job is running, but is not started from VAT (so from an extern tool) -> the job is a CPI job
                return false;
            }
        }

        /// <summary>
        /// internal property to read all var tables
        /// </summary>
        internal List<IVarTable> UsingVarTables
        {
            get
            {
                if (null == m_UsingVarTables)
                {
                    // The list is re-created on demand, also after Dispose has cleared it.
                    m_UsingVarTables = new List<IVarTable>();
                }
                return m_UsingVarTables;
            }
        }

        /// <summary>
        /// Returns true if a monitor job is running using this device
        /// </summary>
        internal bool IsMonitorJobRunning
        {
            get
            {
                if (null != UsingVarTables &&
                    UsingVarTables.Count > 0)
                {
                    for (int iDb = 0; iDb < UsingVarTables.Count; ++iDb)
                    {
                        VarTable table = UsingVarTables[iDb] as VarTable;
                        if (table.IsModifying == true)
                        {
                            List<IVarJob> jobs = table.VarJobCollection.FindJobs(VatJob.Monitor, true);
                            if ((jobs != null) && (jobs.Count > 0))
                            {
                                return true;
                            }
                        }
                    }
                }
                return false;
            }
        }

        /// <summary>
        /// Returns true if a modify job is running using this device
        /// </summary>
        internal bool IsModifyJobRunning
        {
            get
            {
                if (null != UsingVarTables &&                 
                    UsingVarTables.Count > 0)
                {
                    for (int iDb = 0; iDb < UsingVarTables.Count; ++iDb)
                    {
                        VarTable table = UsingVarTables[iDb] as VarTable;
                        if (table.IsModifying == true)
                        {
                            List<IVarJob> jobs = table.VarJobCollection.FindJobs(VatJob.Modify, true);
                            if ((jobs != null) && (jobs.Count > 0))
                            {
                                return true;
                            }
                        }
                    }
                }
                return false;
            }
        }

        /// <summary>
        /// Returns true if a force job is running using this device
        /// </summary>
        internal bool IsForceJobRunning
        {
            get
            {
                if (null != this.VarTableForceStatus &&
                    this.VarTableForceStatus.IsForcing)
                {
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// returns true if the controller target represents a PLUS device
        /// </summary>
        public bool IsPlusDevice
        {
            get { return Device.IsPlusDevice; }
        }

        /// <summary>
        /// returns true if the pdu size is different (all connected devices)
        /// </summary>
        public bool OfflineOnlineMismatch
        {
            get
            {
                if (!IsConnected())
                {
                    return false;
                }
                // Disconnected always gives false. Connected with PduSize 240 and ExpectedPduSize
                // 480 gives true.
                return (PduSize != ExpectedPduSize);
            }
        }

        /// <summary>
        /// Obtain the debug failsafe service.
        /// </summary>
        public IDebugFailsafeService FailsafeService
        {
            get
            {
                if (this.ControllerTarget != null && this.Service != null && this.Service.FailsafeDebugFacade != null)
                {
                    // Returns null when the target, the service or its failsafe facade is missing.
                    return this.Service.FailsafeDebugFacade.TryGetOrCreate(this.ControllerTarget);
                }
                return null;
            }
        }

        /// <summary>
        /// internal: getter/setter of the var table force, that is associated with the connected device
        /// (present active forced operands and modified forced operands)
        /// </summary>
        internal IVarTable VarTableForce
        {
            get { return m_VarTableForce; }
        }

        /// <summary>
        /// internal: getter/setter of the var table force status, that is associated with the connected device
        /// (present active forcing operands, forcing status bits)
        /// </summary>
        internal VarTableForceStatus VarTableForceStatus
        {
            get { return m_VarTableForceStatus; }
        }

        /// <summary>
        /// Internal getter function for the current VatService object
        /// </summary>
        internal VatService Service
        {
            get
            {
                return m_VatService;
            }
        }

        /// <summary>
        /// Gets current VatDevice Operating state object.
        /// </summary>
        public IVatDeviceOperatingState CurrentOperatingState { get; private set; }
        #endregion // Properties

        #region Events

        /// <summary>
        /// Everyone can set an event to get information about changes on the device
        /// </summary>
        public event DeviceResultHandler DeviceResultEvent
        {
            add
            {
                if (value != null)
                {
                    m_DeviceResultEvent += value;

                    // informiere den Client über den aktuellen Verbindugnszustand
                    if (m_DebugDevice != null)
                    {
                        DeviceResultArgs args = new DeviceResultArgs();
                        args.ConnectionState = m_DebugDevice.ConnectionState;

                        // Only the handler being added is called, with the current connection
                        // state, so a late subscriber learns the state without others getting a
                        // repeat. Nothing is fired once Dispose has cleared the debug device.
                        value(this, args);	// fire event
                    }
                }
            }
            remove
            {
                if (value != null)
                {
                    if (m_DeviceResultEvent != null)
                    {
                        m_DeviceResultEvent -= value;
                    }

                    // informiere den Client, dass man das Device verlässt
                    DeviceResultArgs args = new DeviceResultArgs();
                    args.ConnectionState = ConnectionState.OFF;
                    // The removed handler is always called once with OFF, even if it was never
                    // subscribed, so it ends in a defined disconnected state. It is called after
                    // removal and does not reach other subscribers.
                    value(this, args);	// fire event
                }
            }
        }

        /// <summary>
        /// Everyone can set an event to get information about changes on the device
        /// </summary>
        public event DeviceResultHandler DeviceResultEventHighPriority
        {
            add
            {
                if (value != null)
                {
                    m_DeviceResultEventHighPriority += value;

                    // informiere den Client über den aktuellen Verbindugnszustand
                    if (m_DebugDevice != null)
                    {
                        DeviceResultArgs args = new DeviceResultArgs();
                        args.ConnectionState = m_DebugDevice.ConnectionState;

                        value(this, args);	// fire event
                    }
                }
            }
            remove
            {
                if (value != null)
                {
                    if (m_DeviceResultEventHighPriority != null)
                    {
                        m_DeviceResultEventHighPriority -= value;
                    }

                    // informiere den Client, dass man das Device verlässt
                    DeviceResultArgs args = new DeviceResultArgs();
                    args.ConnectionState = ConnectionState.OFF;
                    value(this, args);	// fire event
                }
            }
        }

        /// <summary>
        /// Everyone can set an event to get information about device conditions
        /// </summary>
        public event JobResultHandler ConditionChangedEvent
        {
            add
            {
                // Unlike the other events, adding a handler fires nothing; null handlers are
                // accepted.
                m_ConditionChangedEvent += value;
            }
            remove
            {
                m_ConditionChangedEvent -= value;
            }
        }

        /// <summary>
        /// Everyone can set an event to get information about PO changes on the device
        /// </summary>
        public event JobResultHandler PeripheralOutputsChangedEvent
        {
            add
            {
                if (value != null)
                {
                    m_EnablePeriphersalOutputEvent += value;

                    // informiere den Client über den aktuellen Verbindugnszustand
                    if (m_DebugDevice != null)
                    {
                        JobResultArgs args = new JobResultArgs();

                        // The initial fire uses the same results OnPeripheralOutputChange
                        // forwards: data changed for enabled, JOBREMOVED for not enabled. Removing
                        // a handler fires nothing.
                        if (this.IsPeripheralOutputsEnabled == true)
                        {
                            args.Result = JobResult.OK_STATIC_DATA_CHANGED;
                        }
                        else
                        {
                            args.Result = JobResult.JOBREMOVED;
                        }

                        value(this, args);	// fire event
                    }
                }
            }
            remove
            {
                if (value != null)
                {
                    if (null != m_EnablePeriphersalOutputEvent)
                    {
                        m_EnablePeriphersalOutputEvent -= value;
                    }
                }
            }
        }
        #endregion // Events

        #region Interface implementation
        /// <summary>
        /// c'tor: Initializes a new VatDevice instance.
        /// will install the debug job for condition
        /// but will not install job for monitor, modify or force. This will be done by the VarTableForce itself.
        /// </summary>
        /// <param name="vatService">The service.</param>
        /// <param name="controllerTarget">The controller target.</param>
        /// <param name="debugDevice">The debug device.</param>
        public VatDevice(IVatService vatService, ICoreObject controllerTarget, IDebugDevice debugDevice)
        {
            if (null == vatService)
            {
                throw new ArgumentNullException("vatService");
            }
            if (null == controllerTarget)
            {
                throw new ArgumentNullException("controllerTarget");
            }
            // The type check is done by type name on the core object, so only controller target
            // data is accepted.
            if (!controllerTarget.IsTypeOf("Siemens.Automation.DomainModel.ControllerTargetData"))
            {
                throw new ArgumentException("Not of type Siemens.Automation.DomainModel.ControllerTargetData", "controllerTarget");
            }
            if (null == debugDevice)
            {
                throw new ArgumentNullException("debugDevice");
            }

            // Only a VatService instance is kept; any other IVatService implementation leaves
            // Service null, and IsConnected, GetActiveForceTable and the force status table all
            // read through it.
            m_VatService = vatService as VatService;
            m_VatDeviceControllerTarget = controllerTarget;
            m_DebugDevice = debugDevice;

            ICoreAttributes coreAttributes = (ICoreAttributes)controllerTarget.GetAttributeSet(typeof(ICoreAttributes));
            m_Name = coreAttributes.Name;
            m_Address = String.Empty;

            // create the callback methods, but don't register yet.
            m_ConnectionStateChangedCallback = new DeviceResultHandler(OnConnectionStateChange);

            // create the callback methods, but don't register yet.
            m_JobCallbackPeripheralOutputChanged = new JobResultHandler(OnPeripheralOutputChange);

            // This is set before the connection handler is hooked, so connection callbacks never
            // find it null.
            CurrentOperatingState = new DeviceOperatingState(this);

            // Registration runs before LoadVarTableForceStatus and after every field it reads is
            // set. If the device is already connected, the condition and mark jobs start here. The
            // CONNECTED notification it fires reaches no one, because nobody can have subscribed
            // during construction. Subscribers get the current state from the add accessors of the
            // device events instead.
            RegisterForConnectionStateChange();
            // The force status table receives this device, so it is opened last, after all fields
            // are set. It is loaded once per device.
            LoadVarTableForceStatus();
        }

        /// <summary>
        /// Sets the varTable force, this varTable will be used for this device
        /// </summary>
        /// <param name="varTable"></param>
        public void SetActiveForceTable(IVarTable varTable)
        {
            // Only one force table may be active. Setting a table while one is set throws, and
            // null always clears, so replacing a table means clearing it first.
            if (null != varTable && null != m_VarTableForce)
            {
                throw new InvalidOperationException("Error, there is already an active force table defined! Name of the force table: " + m_VarTableForce.Name);
            }
            m_VarTableForce = varTable;
        }

        /// <summary>
        /// returns true, if device state = eDeviceState.Connecting
        /// One example will be: The device is connected, but no job installed ------> connecting
        /// </summary>
        public bool IsConnecting()
        {
            if (ConnectionState.CONNECTING == m_DebugDevice.ConnectionState)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Enables PO job (peripheral outputs)
        /// </summary>
        internal void EnablePeripheralOutputs(VarTable table)
        {
            // better check, if already enabled
            if (!IsPeripheralOutputsEnabled)
            {
                PeripheryOutputs(true, null);
                // The owning table is recorded so that only it can later disable the outputs or
                // count as responsible.
                m_PeripheralOutputTable = table;
            }
        }

        /// <summary>
        /// Disables PO job (peripheral outputs) from this table
        /// </summary>
        internal void DisablePeripheralOutputs(VarTable table)
        {
            // Only the table that enabled the outputs may disable them; calls from other tables
            // are ignored.
            if (IsPeripheralOutputsEnabled
                && m_PeripheralOutputTable == table)
            {
                PeripheryOutputs(false, null);
                m_PeripheralOutputTable = null;
            }
        }

        /// <summary>
        /// check if the given var table is responsible for the currently present active PO job
        /// </summary>
        /// <param name="table"></param>
        /// <returns></returns>
        public bool IsResponsibleForEnabledPeripheralOutput(IVarTable table)
        {
            bool bResponsible = false;

            if (IsPeripheralOutputsEnabled && m_PeripheralOutputTable == table)
            {
                bResponsible = true;
            }

            return bResponsible;
        }

        /// <summary>
        /// Adds a VarTable object, which uses this VatDevice as controller
        /// </summary>
        /// <param name="table">VarTable object</param>
        internal void AddTable(IVarTable table)
        {
            // add object to internal list only if it is not already in the list

            if (!UsingVarTables.Contains(table))
            {
                UsingVarTables.Add(table);
            }
        }

        /// <summary>
        /// Removes a VarTable, which is no longer related to this device
        /// </summary>
        /// <param name="table">the table which wants to remove</param>
        internal void RemoveTable(IVarTable table)
        {
            if (UsingVarTables.Contains(table))
            {
                UsingVarTables.Remove(table);
            }
        }

        /// <summary>
        /// Gets var tables, which are currently allowed to modify periphery outputs (job type: PeripheryOutputJob)
        /// </summary>
        /// <returns>A List (with IVarTable objects), which have a running modify job (using the job type ModifyJob)
        /// --> So ONLY if these are able to modify the peripheral outputs (BOOL only, no destructive write access)
        /// </returns>
        public System.Collections.Generic.IList<IVarTable> GetPeripheryOutputTables()
        {
            IList<IVarTable> varTables = new List<IVarTable>();

            // modify job and peripheral output job running
            if (true == IsPeripheralOutputsEnabled &&
                null != m_PeripheralOutputTable &&
                false == m_PeripheralOutputTable.DisablesPeripheryOutputs)
            {
                varTables.Add(m_PeripheralOutputTable);
            }
            return varTables;
        }

        /// <summary>
        /// Delivers a list of IVarTable objects, which are currently (with a modify job)
        /// allowed to modify values on the device.
        /// </summary>
        /// <param name="modifyFailsafeOperandTables">List of var tables that can modify Failsafe operands(out)</param>
        /// <returns>a list of IVarTable objects</returns>
        public IList<IVarTable> GetModifyingTables(out IList<IVarTable> modifyFailsafeOperandTables)
        {
            IList<IVarTable> varTables = new List<IVarTable>();
            modifyFailsafeOperandTables = new List<IVarTable>();
            if (null != UsingVarTables && UsingVarTables.Count > 0)
            {
                for ( int iDb = 0; iDb < UsingVarTables.Count; ++iDb )
                {
                    // Every used table must be a VarTable, otherwise the cast throws.
                    VarTable table = (VarTable)UsingVarTables[iDb];

                    // modify job running
                    if (table.IsModifying && table.IsStoppingModifyJobs == false )
                    {
                        List<IVarJob> jobs = table.VarJobCollection.FindJobs(VatJob.Modify, true);
                        if ((jobs != null) && (jobs.Count > 0))
                        {
                            varTables.Add(table);

                            if (table.RunningModifyJobsContainFailsafeOperands)
                            {
                                modifyFailsafeOperandTables.Add(table);
                            }
                        }
                    }
                }
            }
            return varTables;
        }

        /// <summary>
        /// Retrieves the debug mark for the specified data address.
        /// </summary>
        /// <param name="dataAddress">The data address.</param>
        /// <returns>The debug mark for the specified data address or null if no such exists, e.g. because the debug mark job is not installed</returns>
        public IDebugMark GetDebugMark(IDebugDataAddress dataAddress)
        {
            if (null == dataAddress)
            {
                return null;
            }
            if (null == m_DebugMarkJob)
            {
                // the job is not enabled
                return null;
            }
            // A created job that is not installed yet has no marks, so null is returned as if no
            // job existed.
            if (0 == (m_DebugMarkJob.JobState & JobState.INSTALLED))
            {
                // the job is not installed
                return null;
            }
            return m_DebugMarkJob.GetMark(dataAddress);
        }

        /// <summary>
        /// Gets PLDebug.NET:  the device which is associated with this IVatDevice object
        /// </summary>
        public IDebugDevice Device
        {
            get
            {
                return m_DebugDevice;
            }
        }

        /// <summary>
        /// Gets descriptive string to device (name)
        /// </summary>
        public string DeviceString
        {
            get
            {
                if (m_Name != null)
                {
                    return m_Name;
                }
                return string.Empty;
            }
        }

        /// <summary>
        /// Getter function of the VatService, where the device is connected
        /// </summary>
        IVatService IVatDevice.Service
        {
            get { return Service; }
        }

        /// <summary>
        /// public function to check, if we are connected to the device and the device is bailable (online)
        /// </summary>
        public bool IsConnected()
        {
            // Both conditions are required: the debug connection is CONNECTED and the online state
            // is Bailable. CONNECTING counts as not connected. Dispose nulls the debug device and
            // service this dereferences, so this must not be called afterwards.
            if ((ConnectionState.CONNECTED == m_DebugDevice.ConnectionState) // Connection state from debug .NET
                && (TargetOnlineState.Bailable == this.Service.OnlineService.GetOnlineState(ControllerTarget)) // Online state from CPI (Controller Programming Interface
                )
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Returns true if a job is currently running on the device
        /// if the connection is not established the function
        /// will always return false
        /// </summary>
        /// <returns>true if job is running, false otherwise</returns>
        public bool IsJobRunning(JobType type, out bool bVatKnown, out bool bCpiKnown)
        {
            // unkown the call
            bVatKnown = false;
            bCpiKnown = false;

            // first check connection
            if (m_DebugDevice.ConnectionState != ConnectionState.CONNECTED &&
                m_DebugDevice.ConnectionState != ConnectionState.CONNECTING)
            {
                return false;
            }

            // create job list job
            using (IDebugListJob jobListJob = m_DebugDevice.CreateJob(JobType.JOBLIST) as IDebugListJob)
            {
                // check if job list is available
                if (jobListJob == null)
                {
                    return false;
                }

                // install job list job in debug .NET
                jobListJob.Install();

                IDebugJobList list = jobListJob.GetJobList();
                int nJobs = list.Size;
                list.SetToFirst();
                // The first entry of the requested type that is installed or enabled decides the
                // result; later entries are not inspected.
                for (int i = 0; i < nJobs; ++i)
                {
                    // get next job
                    JobType jobType;    // job type
                    int jobId;          // job id
                    JobCut jobCut;      // job cut
                    JobState jobState;  // job state

                    list.GetNext(out jobType, out jobId, out jobCut, out jobState);

                    // check if job type is found
                    if (type == jobType)
                    {
                        // check if job is installed or enabled
                        if ((0 < (jobState & JobState.INSTALLED)) || // installed job
                            (0 < (jobState & JobState.ENABLED)) // enabled job
                            )
                        {
                            // For the PO type, this device knows the job whenever it holds a PO
                            // job object, whatever that object's state. bCpiKnown stays false for
                            // PO and for every type outside the inner switch.
                            if (m_PeripheralOutputsJob != null)
                            {
                                if (    (jobType == JobType.PERIPHERYOUTPUTS) // PO job
                                     )
                                {
                                    bVatKnown = true;
                                }
                            }

                            //check if we know the job (is defined in any monitor/modify table)
                            if (UsingVarTables.Count > 0)
                            {
                                // For monitor, modify and force, the job counts as known when any
                                // used table has a running job of the mapped VatJob kind;
                                // otherwise it is reported as foreign in bCpiKnown. With no used
                                // tables, both out values stay false.
                                switch (type)
                                {
                                    case JobType.MONITORINGJOB:
                                    case JobType.MODIFYJOB:
                                    case JobType.FORCEJOB:
                                        {
                                            VatJob jobTyp = VatJob.Monitor; //return vatjob as default...


                                            switch (type) 
                                            {
                                                case JobType.MONITORINGJOB:
                                                    jobTyp = VatJob.Monitor;
                                                    break;
                                                case JobType.MODIFYJOB:
                                                    jobTyp = VatJob.Modify;
                                                    break;            
                                                case JobType.FORCEJOB:
                                                    jobTyp = VatJob.Force;
                                                    break;
                                            }


                                            for (int iDb = 0; iDb < UsingVarTables.Count; ++iDb)
                                            {
                                                VarTable table = UsingVarTables[iDb] as VarTable;
                                                // check if a monitor var job is defined
                                                if (table != null && table.VarJobCollection != null)
                                                {
                                                    List<IVarJob> jobs = table.VarJobCollection.FindJobs(
                                                        jobTyp, true);
                                                    if (jobs.Count > 0)
                                                    {
                                                        bVatKnown = true;
                                                        break;
                                                    }
                                                } 
                                            }
                                            if (bVatKnown)
                                            {
                                                bCpiKnown = false; // no cpi job
                                            }
                                            else
                                            {
                                                bCpiKnown = true;  // cpi job
                                            }

                                            break;
                                        }
                                }
                            }
                            return true;
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Returns the current device condition
        /// </summary>
        /// <returns></returns>
        public Condition GetCondition()
        {
            return m_DebugDevice.GetCondition();
        }

        /// <summary>
        /// This function checks if the passed job can be installed in debu.NET.
        /// As a request to debug.NET is needed the result could also change ascynhronously.
        /// CanJob() is just a snapshot info of the current state.
        /// </summary>
        /// <param name="iType">The job type to test</param>
        /// <returns>True if the job can be installed, else false</returns>
        public bool CanJob(JobType iType)
        {
            // best check: if device is not connected, ALWAYS return true
            // if device is connected: CanJob will check this

            if (!IsConnected())
            {
                // While offline this always answers true; the device is asked only once connected,
                // so an offline true does not promise the job can be installed later.
                return true;
            }

            return m_DebugDevice.CanJob(iType);
        }

        /// <summary>
        /// Delivers the active force table for this device.
        /// </summary>
        /// <returns>the active force table or null, if it doesn't exist or on errors</returns>
        public IVarTable GetActiveForceTable()
        {
            // not loaded in memory. Try to find the table

            if (null == m_VarTableForce)
            {
                // The table is looked up lazily and cached. A null result is not cached, so the
                // lookup repeats on the next call.
                IVarTable varTable = m_VatService.GetForceStatusTable(ControllerTarget);

                if (null == varTable )
                {
                    return null;
                }

                if ( m_VarTableForce != varTable)
                {
                    m_VarTableForce = varTable;
                }
            }

            return m_VarTableForce;
        }

        /// <summary>
        /// Inserts or removes the peripheral output job if supported by the connected device.
        /// </summary>
        /// <param name="enable">true to install, or false to remove peripheral output job</param>
        /// <param name="jobResultAsync">Async result handler</param>
        /// <returns>The created debug job or null on errors or if the job is already installed</returns>
        public IDebugJob PeripheryOutputs(bool enable, JobResultHandler jobResultAsync)
        {
            // POST enable
            // check if job is already created
            // check if already in progress
            // check if job is already there

            if ( enable)
            {
                // Enabling is a no-op while a PO job object exists or either transition is
                // pending. The current job, possibly null, is returned.
                if ( null != m_PeripheralOutputsJob ||
                    m_EnablePeripheralOutputsInProgress ||
                    m_DisablePeripheralOutputsInProgress ||
                    IsPeripheralOutputsEnabled)
                {
                    return m_PeripheralOutputsJob;
                }

                // The enable flag blocks a second enable or any disable until
                // OnPeripheralOutputChange reports installed, OK, data changed or FAILED.
                m_EnablePeripheralOutputsInProgress = true;
                if (null != jobResultAsync)
                {
                    // The caller's handler is added before the job is created, so it also receives
                    // the install result.
                    m_EnablePeriphersalOutputEvent += jobResultAsync;
                }

                m_PeripheralOutputsJob = m_DebugDevice.CreateJob(JobType.PERIPHERYOUTPUTS);
                if (null == m_PeripheralOutputsJob)
                {
                    m_EnablePeripheralOutputsInProgress = false;
                    return m_PeripheralOutputsJob;
                }

                // The result handler is hooked before Install so the first result is not missed.
                m_PeripheralOutputsJob.JobResultAsync += m_JobCallbackPeripheralOutputChanged;
                m_PeripheralOutputsJob.Install();

                return m_PeripheralOutputsJob;
            }
            else
            {
                // Disabling needs an existing job that is installed and enabled, with no
                // transition pending. Otherwise the current job is returned unchanged.
                if (null == m_PeripheralOutputsJob ||
                    m_EnablePeripheralOutputsInProgress  ||
                    m_DisablePeripheralOutputsInProgress ||
                    !IsPeripheralOutputsEnabled
                    )
                {
                    return m_PeripheralOutputsJob;
                }

                if (null != jobResultAsync && null != m_EnablePeriphersalOutputEvent)
                {
                    // The caller's handler is dropped before Remove, so it does not get the
                    // JOBREMOVED result; other subscribers still do.
                    m_EnablePeriphersalOutputEvent -= jobResultAsync;
                }
                m_DisablePeripheralOutputsInProgress = true;
                // Removal completes asynchronously. The disable flag is cleared and the job
                // disposed in OnPeripheralOutputChange on JOBREMOVED or a failure result, while
                // this call already returns null.
                m_PeripheralOutputsJob.Remove();

                return null;
            }
        }

        /// <summary>
        /// Dispose method
        /// </summary>
        public void Dispose()
        {
            Dispose(true);

            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Returns a string holding the summarized information about the debug device.
        /// </summary>
        /// <returns>The string showing the device.</returns>
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            // A device named PLC_1 with an empty address gives "PLC_1, ".
            sb.Append(this.DeviceString).Append(", ").Append(this.Address);
            return sb.ToString();
        }

        /// <summary>
        /// Dispose all members
        /// </summary>
        /// <param name="cleanManagedResources">if true, it also cleans the managed resources, if false, it just return</param>
        internal void Dispose(bool cleanManagedResources)
        {
            // send ConnectionStateChange = DeviceState.Closed
            if (this.IsConnected())
            {
                // CLOSED goes out first, while the events and debug device are still present, and
                // only if the device is still connected and online.
                DeviceResultArgs args = new DeviceResultArgs();
                args.ConnectionState = ConnectionState.CLOSED;
                this.FireClientNotificationConnectionStateChange(args);
            }

            // free m_VarTableForce
            if (null != m_VarTableForce)
            {
                // The device owns the force table and force status table and disposes them. The
                // used tables in m_UsingVarTables are only unlinked, not disposed.
                m_VarTableForce.Dispose();
                m_VarTableForce = null;
            }

            // free m_VarTableForceStatus
            if (null != m_VarTableForceStatus)
            {
                m_VarTableForceStatus.Dispose();
                m_VarTableForceStatus = null;
            }

            // reset the variable. It's just necessary to reinsert the force job
            // for the inserted var tables. If peripherals are disconnected, this model will be changed.
            // So just resetting will be ok.
            m_IsAlreadyReCreatingForceJob = false;

            // stop status flags job
            StopReadingStatusInformation();

            // delete PO job and eventhandler
            m_ConditionChangedEvent = null;

            if (null != m_PeripheralOutputsJob)
            {
                if (null != m_JobCallbackPeripheralOutputChanged)
                {
                    // The handler is unhooked before Dispose so no late PO result reaches this
                    // object.
                    m_PeripheralOutputsJob.JobResultAsync -= m_JobCallbackPeripheralOutputChanged;
                    m_JobCallbackPeripheralOutputChanged = null;
                }

                m_PeripheralOutputsJob.Dispose();
                m_PeripheralOutputsJob = null;
            }
            m_EnablePeriphersalOutputEvent = null;
            m_EnablePeripheralOutputsInProgress = false;
            m_DisablePeripheralOutputsInProgress = false;

            // delete mark job and eventhandler
            StopMarkJob();
            m_DebugMarkJobResultHandler = null;
            m_DebugMarkJobExtendedEvent = null;

            // free DebugDevice
            if (null != m_DebugDevice)
            {
                if (null != m_ConnectionStateChangedCallback)
                {
                    // The connection handler is unhooked before the debug device is disposed.
                    m_DebugDevice.ConnectionStateChanged -= m_ConnectionStateChangedCallback;
                    m_ConnectionStateChangedCallback = null;
                }

                m_DebugDevice.Dispose();
                m_DebugDevice = null;
            }

            // finally clean everything
            m_DeviceResultEvent = null;
            m_DeviceResultEventHighPriority = null;
            m_JobCallbackPeripheralOutputChanged = null;

            // clear all table references
            if (null != m_UsingVarTables)
            {
                m_UsingVarTables.Clear();
                m_UsingVarTables = null;
            }

            m_DeviceResultEvent = null;
            m_DeviceResultEventHighPriority = null;
            m_Name = null;
            m_Address = null;
            m_VatDeviceControllerTarget = null;
            m_VatService = null;
        }

        #endregion // Interface implementation

        /// <summary>
        /// Registers a callback at the device. The callback is called automatically
        /// when the connection state changes.
        /// </summary>
        private void RegisterForConnectionStateChange()
        {
            // The handler is hooked before the state is read, so a switch to CONNECTED in between
            // is not lost. If the handler also sees it, the start methods run twice without harm,
            // because CreateConditionJob and StartMarkJob do nothing when their job already exists
            // or is installed.
            m_DebugDevice.ConnectionStateChanged += m_ConnectionStateChangedCallback;

            if (ConnectionState.CONNECTED == m_DebugDevice.ConnectionState)
            {
                StartReadingStatusInformation();
                StartMarkJob();

                DeviceResultArgs args = new DeviceResultArgs();
                args.ConnectionState = ConnectionState.CONNECTED;
                this.FireClientNotificationConnectionStateChange(args);
            }
        }

        /// <summary>
        /// The method is called automatically when the device connection state changes.
        /// </summary>
        /// <param name="resultObject">IDebugDevice interface of the debug device
        /// for which the event occured.</param>
        /// <param name="resultArgs">Information about the event.</param>
        private void OnConnectionStateChange(Object resultObject, DeviceResultArgs resultArgs)
        {
            if (resultObject == null || resultArgs == null)
            {
                return;
            }

            // check if object is correct
            if (resultObject as IDebugDevice != m_DebugDevice)
            {
                return;
            }

            // error received? == null?
            if (resultArgs.ErrorMessage != null)
            {
                // An error result is forwarded unchanged, and no job is started or stopped,
                // whatever ConnectionState it carries.
                this.FireClientNotificationConnectionStateChange(resultArgs);
            }
            else
            {                
                switch (resultArgs.ConnectionState)
                {
                    case (ConnectionState.CONNECTING):
                        this.FireClientNotificationConnectionStateChange(resultArgs);
                        break;
                    case (ConnectionState.CONNECTED):
                        // The flag is reset on every new connection so the force job can be
                        // recreated once for it.
                        this.IsAlreadyReCreatingForceJob = false;
                        StartReadingStatusInformation();
                        // The jobs are started before subscribers hear CONNECTED, so handlers
                        // reacting to it find the condition and mark jobs in place.
                        StartMarkJob();                        
                        this.FireClientNotificationConnectionStateChange(resultArgs);
                        break;
                    case (ConnectionState.CLOSED):
                        // CLOSED only stops the condition job. The mark job and PO job are kept
                        // and are dropped only on OFF or in Dispose.
                        this.FireClientNotificationConnectionStateChange(resultArgs);
                        StopReadingStatusInformation();                        
                        break;
                    case (ConnectionState.OFF):
                        // The PO job is removed before the OFF notification, so
                        // PeripheralOutputsChangedEvent subscribers get JOBREMOVED first. A client
                        // reacting to OFF then already sees IsPeripheralOutputsEnabled as false.
                        this.RemovePeripheralOutputsJob();
                        this.FireClientNotificationConnectionStateChange(resultArgs);
                        StopMarkJob();
                        StopReadingStatusInformation();
                        this.IsAlreadyReCreatingForceJob = false;
                        break;
                    case (ConnectionState.INACCESSIBLE):
                        this.FireClientNotificationConnectionStateChange(resultArgs);
                        break;
                    case (ConnectionState.SUSPENDED):
                        this.FireClientNotificationConnectionStateChange(resultArgs);
                        break;
                    default:
                        // Any ConnectionState not listed throws on the thread that raises the
                        // device's connection event.
                        throw new VatServiceException("Unknown ConnectionState.");                                                                                           
                }
            }
        }

        /// <summary>
        /// Calls the delegate that is registered for the device.
        /// </summary>
        private void FireClientNotificationConnectionStateChange(DeviceResultArgs resultArgs)
        {
            if (m_DeviceResultEventHighPriority != null)
            {
                // High-priority subscribers are always called before normal ones for the same
                // change.
                m_DeviceResultEventHighPriority(this, resultArgs);	// fire event
            }

            if (m_DeviceResultEvent != null)
            {
                m_DeviceResultEvent(this, resultArgs);	// fire event
            }
        }

        /// <summary>
        /// customer wants it! (eg. delete attachedDevicesPLUS)
        /// </summary>
        public void FireConnectionStateChangeOffline()
        {
            DeviceResultArgs resultArgs = new DeviceResultArgs();
            resultArgs.ErrorMessage = null;
            resultArgs.ConnectionState = ConnectionState.OFF;

            this.FireClientNotificationConnectionStateChange(resultArgs);
        }

        /// <summary>
        /// Removes the PO job and resets the peripheral output job to null
        /// </summary>
        private void RemovePeripheralOutputsJob()
        {
            if (null == m_PeripheralOutputsJob)
            {
                return;
            }

            // set everything to false immediately by hand

            m_DisablePeripheralOutputsInProgress = false;
            m_EnablePeripheralOutputsInProgress = false;

            m_PeripheralOutputsJob.Dispose();
            m_PeripheralOutputsJob = null;

            // throw event
            JobResultArgs args = new JobResultArgs();
            args.Result = JobResult.JOBREMOVED;
            FireClientNotificationPeripheralOutputChange(args);
        }

        /// <summary>
        /// Callback, which is automatically called if any job results were sent
        /// </summary>
        /// <param name="resultObject">object, which causes the job event</param>
        /// <param name="debugJobResultArgs">Job result object, which is returned from PLDebug</param>
        private void OnDebugJobResultConditionJob(object resultObject, JobResultArgs debugJobResultArgs)
        {
            if (resultObject == null)
            {
                return;
            }
            if (null == debugJobResultArgs)
            {
                return;
            }

            // condition changed? Then fire the client notification

            IDebugJob debugJob = resultObject as IDebugJob;
            if (null == debugJob)
            {
                return;
            }
            // Only data-changed results of the condition job are passed on; all other results are
            // dropped.
            if (JobType.CONDITION_CHANGED != debugJob.JobType)
            {
                return;
            }

            switch (debugJobResultArgs.Result)
            {
                case (JobResult.OK_STATIC_DATA_CHANGED):
                    OnDeviceConditionChanged(debugJobResultArgs);
                    break;

                default:
                    return;
            }
        }

        /// <summary>
        /// Notification, if JobResultType = JobResult.Ok_STATIC_DATA_CHANGED and JobType = JobType.ConditionJob
        /// </summary>
        /// <param name="debugJobResultArgs"></param>
        private void OnDeviceConditionChanged(JobResultArgs debugJobResultArgs)
        {
            if (null != m_ConditionChangedEvent)
            {
                m_ConditionChangedEvent(this, debugJobResultArgs);
            }
        }


        /// <summary>
        /// Callback automatically called if any job results for PO job sent
        /// </summary>
        /// <param name="resultObject">object which caused job event</param>
        /// <param name="debugJobResultArgs">Job result object which is returned from PLDebug</param>
        private void OnPeripheralOutputChange(Object resultObject, JobResultArgs debugJobResultArgs)
        {
            if (resultObject == null)
            {
                return;
            }
            if (null == debugJobResultArgs)
            {
                return;
            }

            switch (debugJobResultArgs.Result)
            {
                case (JobResult.JOBINSTALLED):
                case (JobResult.OK):
                case (JobResult.OK_STATIC_DATA_CHANGED):
                    // A successful result ends only the enable transition; the job and owning
                    // table are kept.
                    m_EnablePeripheralOutputsInProgress = false;
                    FireClientNotificationPeripheralOutputChange(debugJobResultArgs);

                    break;

                case (JobResult.FAILED_SERVICE_DENIED):
                case (JobResult.JOBREMOVED):
                    // also no peripherals outputs, since denied or removed
                    m_PeripheralOutputTable = null;

                    m_EnablePeripheralOutputsInProgress = false;
                    m_DisablePeripheralOutputsInProgress = false;
                    // Subscribers are notified while m_PeripheralOutputsJob still refers to the
                    // job; it is disposed only afterwards.
                    FireClientNotificationPeripheralOutputChange(debugJobResultArgs);
                    if (null != m_PeripheralOutputsJob)
                    {
                        m_PeripheralOutputsJob.Dispose();
                        m_PeripheralOutputsJob = null;
                    }

                    break;

                case (JobResult.FAILED):
                    // also no peripherals outputs, since failed
                    m_PeripheralOutputTable = null;

                    // FAILED clears both transition flags so a later enable or disable is accepted
                    // again.
                    m_EnablePeripheralOutputsInProgress = false;
                    m_DisablePeripheralOutputsInProgress = false;
                    FireClientNotificationPeripheralOutputChange(debugJobResultArgs);

                    if (null != m_PeripheralOutputsJob)
                    {
                        m_PeripheralOutputsJob.Dispose();
                        m_PeripheralOutputsJob = null;
                    }
                    break;

                default:
                    break;
            }
        }

        /// <summary>
        /// Calls the PO event, which is registered for the device.
        /// </summary>
        /// <param name="debugJobResultArgs">Debug job result object (and copy it to
        /// TIS service (jetzt öffentliches Object) job result object to be returned</param>
        private void FireClientNotificationPeripheralOutputChange(JobResultArgs debugJobResultArgs)
        {
            if (null != m_EnablePeriphersalOutputEvent)
            {
                m_EnablePeriphersalOutputEvent(this, debugJobResultArgs);	// fire event
            }
        }

        /// <summary>
        /// Function to initialize status information job.
        /// </summary>
        private void StartReadingStatusInformation()
        {
            CreateConditionJob();
        }

        /// <summary>
        /// Function to stop status information job.
        /// </summary>
        private void StopReadingStatusInformation()
        {
            DestroyConditionJob();
        }

        /// <summary>
        /// Creates the condition job.
        /// Condition job will be installed at project open
        /// </summary>
        private void CreateConditionJob()
        {
            // The condition job is created at most once until DestroyConditionJob runs; both the
            // job and its callback must be null.
            if (null == m_DebugJobCondition &&
                null == m_JobCallbackConditionJob)
            {
                m_JobCallbackConditionJob = new JobResultHandler(OnDebugJobResultConditionJob);

                // do not create and install, if failed
                if (null == m_JobCallbackConditionJob)
                {
                    return;
                }

                m_DebugJobCondition = m_DebugDevice.CreateJob(JobType.CONDITION_CHANGED);

                // do not create and install, if failed
                if (null == m_DebugJobCondition)
                {
                    return;
                }

                m_DebugJobCondition.JobResultAsync += m_JobCallbackConditionJob;
                m_DebugJobCondition.Install();
            }
        }

        /// <summary>
        /// Destroys the condition job.
        /// </summary>
        private void DestroyConditionJob()
        {
            if (null != m_DebugJobCondition)
            {
                if (null != m_JobCallbackConditionJob)
                {
                    m_DebugJobCondition.JobResultAsync -= m_JobCallbackConditionJob;
                    m_JobCallbackConditionJob = null;
                }

                m_DebugJobCondition.Dispose();
                m_DebugJobCondition = null;
            }
        }

        /// <summary>
        /// The flag is reset on CONNECTED, on OFF and in Dispose, so it holds for one connection at
        /// most.
        /// </summary>
        public bool IsAlreadyReCreatingForceJob
        {
            get
            {
                return m_IsAlreadyReCreatingForceJob;
            }
            set
            {
                m_IsAlreadyReCreatingForceJob = value;
            }
        }

        #region MarkJobs

        #region Methods
        /// <summary>
        /// Register for the device DebugMarkJobExtendedEvent. The event is called
        /// automatically when the mark job changed at the device.
        /// </summary>
        /// <param name="value">extended event</param>
        internal event JobResultHandler DebugMarkJobExtendedEvent
        {
            add
            {
                if (value != null)
                {
                    m_DebugMarkJobExtendedEvent += value;
                }
            }
            remove
            {
                if ((value != null) && (m_DebugMarkJobExtendedEvent != null))
                {
                    m_DebugMarkJobExtendedEvent -= value;
                }
            }
        }

        /// <summary>
        /// Create debug mark job
        /// </summary>
        private void CreateDebugMarkJob()
        {
            if (null == m_DebugMarkJob)
            {
                m_DebugMarkJob = Device.CreateJob(JobType.DEBUG_MARKING) as IDebugMarkJob;
                SignInMarkJobEvents();
            }
        }

        /// <summary>
        /// Installs the debug mark job
        /// </summary>
        private void StartMarkJob()
        {
            if (null == m_DebugMarkJob)
            {
                CreateDebugMarkJob();
            }
            if (null == m_DebugMarkJob)
            {
                return;
            }
            // Install only when not yet installed, so repeated CONNECTED events do not reinstall
            // the job.
            if (0 == (m_DebugMarkJob.JobState & JobState.INSTALLED))
            {
                m_DebugMarkJob.Install();
            }            
        }
        /// <summary>
        /// Stops mark job
        /// </summary>
        private void StopMarkJob()
        {
            if (m_DebugMarkJob != null)
            {
                // unregister events
                SignOutMarkJobEvents();

                // dispose job
                m_DebugMarkJob.Dispose();
                // The job is dropped entirely; the next StartMarkJob creates a fresh one and signs
                // its events in again.
                m_DebugMarkJob = null;
            }
        }

        /// <summary>
        /// register mark job events once
        /// </summary>
        private void SignInMarkJobEvents()
        {
            // every test is included in is involved function
            if ((m_DebugMarkJob != null) && (m_DebugMarkJobResultHandler == null))
            {
                // create event handlers
                m_DebugMarkJobResultHandler = new JobResultHandler(OnMarkJobResult);

                // register event handlers
                m_DebugMarkJob.JobResultAsync += m_DebugMarkJobResultHandler;
            }
        }

        /// <summary>
        /// unregister mark job events
        /// </summary>
        private void SignOutMarkJobEvents()
        {
            if ((m_DebugMarkJob != null) && (m_DebugMarkJobResultHandler != null))
            {
                m_DebugMarkJob.JobResultAsync -= m_DebugMarkJobResultHandler;
                m_DebugMarkJobResultHandler = null;
            }
        }

        /// <summary>
        /// Callback method for all mark job events
        /// </summary>
        private void OnMarkJobResult(object sender, JobResultArgs args)
        {
            if (sender == null)
            {
                return;
            }
            if (null == args)
            {
                return;
            }

            // is the device online at all?
            if ( !IsConnected() )
            {
                // Mark job results are ignored while the device is not connected and online.
                return;
            }

            // event ok?
            if (sender as IDebugMarkJob != m_DebugMarkJob)
            {
                return;
            }

            switch (args.Result)
            {
                case (JobResult.OK_STATIC_DATA_CHANGED):

                    // An OK_STATIC_DATA_CHANGED result from the mark job must be
                    // MarkJobResultArgs, otherwise the cast throws.
                    MarkJobResultArgs markArgs = (MarkJobResultArgs)args;
                    // event enable outputs installed?
                    if ((int)(markArgs.MarkJobChanges & MarkJobChanges.EnableOutputsInstalled) > 0)
                    {
                        // Installed and removed changes go to PeripheralOutputsChangedEvent, not
                        // the mark job event. One result can raise several notifications; for
                        // example, the installed bit together with OutputsEnabledChanged fires
                        // both the PO event and DebugMarkJobExtendedEvent.
                        this.OnMarkJobExtendedResultAsync_EnableOutputsInstalled(markArgs);
                    }
                    // event enable outputs removed?
                    if ((int)(markArgs.MarkJobChanges & MarkJobChanges.EnableOutputsRemoved) > 0)
                    {
                        this.OnMarkJobExtendedResultAsync_EnableOutputsRemoved(markArgs);
                    }
                    // event conditions, failsafe mode or outputs enabled changed?
                    if ((int)(markArgs.MarkJobChanges 
                        & (MarkJobChanges.DeviceConditionsChanged
                        | MarkJobChanges.FailsafeModeChanged
                        | MarkJobChanges.OutputsEnabledChanged)) > 0)
                    {
                        this.FireClientNotificationMarkJobExtendedChanged(markArgs);
                    }
                    break;

                case (JobResult.JOBINSTALLED):
                case (JobResult.OK):
                case (JobResult.FAILED):
                case (JobResult.FAILED_SERVICE_DENIED):
                case (JobResult.JOBREMOVED):

                default:
                    break;
            }
        }

        /// <summary>
        /// Changes the state of the device internal state from EnableOutputsInstalled to EnableOutputsRemoved
        /// </summary>
        /// <param name="args">data which is received from  the job callback</param>
        private void OnMarkJobExtendedResultAsync_EnableOutputsInstalled(MarkJobResultArgs args)
        {
            FireClientNotificationPeripheralOutputChange(args);
        }

        /// <summary>
        /// Changes the state of the device internal state from EnableOutputsInstalled to EnableOutputsRemoved
        /// </summary>
        /// <param name="args">data which is received from  the job callback</param>
        private void OnMarkJobExtendedResultAsync_EnableOutputsRemoved(MarkJobResultArgs args)
        {
            FireClientNotificationPeripheralOutputChange(args);
        }

        /// <summary>
        /// Calls the mark job extended event, which is registered for the device.
        /// </summary>
        /// <param name="args">Debug job result object</param>
        private void FireClientNotificationMarkJobExtendedChanged(MarkJobResultArgs args)
        {
            if (null == args)
            {
                return;
            }
            if (null != m_DebugMarkJobExtendedEvent)
            {
                m_DebugMarkJobExtendedEvent(this, args);	// fire event
            }
        }
        #endregion Methods

        #endregion MarkJobs

        /// <summary>
        /// Reads an additional var table force status.
        /// </summary>
        private void LoadVarTableForceStatus()
        {
            if (null != m_VarTableForceStatus)
            {
                return;
            }
            // The force status table has virtual storage bound to the controller target under a
            // fixed name.
            IVarTableStorage varTableStorage = new VarTableVirtualStorage(this.ControllerTarget, "ForceStatusTable", String.Empty, true);
            m_VarTableForceStatus = new VarTableForceStatus(this.Service, varTableStorage, this);
            m_VarTableForceStatus.Open();
        }
    }
}
