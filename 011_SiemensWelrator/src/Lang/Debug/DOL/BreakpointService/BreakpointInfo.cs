/*
 * Models one logical breakpoint and keeps it in step with a device-side break job that it creates,
 * owns and disposes. Behaviour is delegated to a swappable state object (valid, temporary,
 * blocked, invalid, disposed), which is replaced as the breakpoint changes. Job results are handed
 * to the current state, whose StateResult events come back here and are turned into halted,
 * changed and error events. Two addresses are kept: a block plus netId/uId address, and an
 * optional code address built from a Sac through the block's breakpoint supplier. After Dispose,
 * most accessors throw ObjectDisposedException, and the state becomes a DisposedBreakpointState
 * that only remembers whether the breakpoint was switched off.
 */
using System;
using Siemens.Automation.Basics;
using Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.BlockLogic.PLDebug;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Lang.BlockInterface.DOL.Services.MemoryLayoutSignature;
using Siemens.Automation.CommonServices;

namespace Siemens.Welrator.Lang.Debug.DOL.BreakpointService
{
    /// <summary>
    /// Represents a logical breakpoint.
    /// </summary>
    internal sealed class BreakpointInfo : IBreakpointInternal, IBreakPoint, IDisposable, IBreakPointTest
    {
        #region Fields
        /// <summary>
        /// Current state object; every state-dependent property and command forwards to it. Replace
        /// it through the BreakpointState property so that the StateResult subscription moves with
        /// it.
        /// </summary>
        private IBreakpointState m_BreakpointState;
        private IDebugBreakJob m_BreakJob;
        private IDebugDevice m_DebugDevice;
        private bool m_Disposed;
        /// <summary>
        /// Code address built in the constructor from a non-negative Sac; Deinstall clears it,
        /// after which CodeAddress works the address out again on each read.
        /// </summary>
        private IDebugCodeAddress m_CodeAddress;
        private IBreakPointAddress m_Address;
        private MultiLanguageString m_Location;
        private ITriggerHandler m_TriggerHandler;
        private IBreakpointInformationCreator m_InformationCreator;
        /// <summary>
        /// True only while SwitchOffBreakJob is inside the SwitchOff call, so the callback can tell
        /// a synchronous completion from a later asynchronous one.
        /// </summary>
        private bool m_SwitchingOff;
        #endregion Fields

        #region Properties
        /// <summary>
        /// Gets the address of the next instruction to excecute (see Trigger after address).
        /// The value of this property is only valid when the breakpoint has been reached. 
        /// </summary>
        /// <value>The address of the next instruction to excecute.</value>
        public IDebugCodeAddress NextAddress { get; private set; }

        public BreakPointState State
        {
            get { return BreakpointState.State; }
        }

        public bool TriggerAfterAddress
        {
            get { return BreakpointState.TriggerAfterAddress; }
        }

        public bool IsVisible
        {
            get { return BreakpointState.IsVisible; }
        }

        internal bool SwitchedOff
        {
            get { return BreakpointState.SwitchedOff; }
        }

        public bool Temporary
        {
            // Any type other than NORMAL counts as temporary; such breakpoints are switched off
            // and detached once they are reached.
            get { return (BreakpointType != BreakpointType.NORMAL); }
        }

        internal BreakpointType BreakpointType
        {
            get { return BreakpointState.BreakpointType; }
        }

        internal bool ContinuousActiveStateInHalt
        {
            get { return BreakpointState.ContinuousActiveStateInHalt; }
        }

        private IBreakpointState BreakpointState
        {
            get
            {
                return m_BreakpointState;
            }

            set
            {
                // Same-instance assignments are ignored, so the handler is never added twice to
                // one state.
                if (m_BreakpointState != value)
                {
                    // Disposed states are neither subscribed nor unsubscribed, and null (set by
                    // DetachBreakJob) simply drops the old subscription.
                    if (m_BreakpointState != null && !(m_BreakpointState is DisposedBreakpointState))
                    {
                        m_BreakpointState.StateResult -= BreakStateStateResultAsync;
                    }

                    m_BreakpointState = value;

                    if (m_BreakpointState != null && !(m_BreakpointState is DisposedBreakpointState))
                    {
                        m_BreakpointState.StateResult += BreakStateStateResultAsync;
                    }
                }
            }
        }
        #endregion Properties

        #region Events
        /// <summary>
        /// Occures when a BreakpointheInfo instance has reached a breakpoint
        /// </summary>
        public event BreakpointHaltedHandler BreakpointHaltedEvent;

        /// <summary>
        /// Occures when a the BreakpointInfo instance changed some of its properties.
        /// </summary>
        public event BreakpointChangedHandler BreakpointChangedEvent;

        /// <summary>
        /// Occures when an error relevant for the breakpoint occures.
        /// </summary>
        public event BreakpointErrorHandler BreakpointErrorEvent;

        // This event is used only for testing purposes and it must not be published in the interface IBreakPoint.
        public event BreakpointSwitchHandler BreakpointSwitchEvent;

        /// <summary>
        /// Signature of BreakpointSwitchEvent; on is false after a switch-off and true after a
        /// successful switch-on.
        /// </summary>
        public delegate void BreakpointSwitchHandler(IBreakPoint breakpoint, bool on);

        /// <summary>
        /// Test hook; while any handler is attached, BreakStateStateResultAsync forwards state
        /// results here and skips its normal handling.
        /// </summary>
        private event JobResultHandler BreakJobResultArrived;
        #endregion Events

        #region Constructor

        /// <summary>
        /// Create a new instance of the BreakpointService.
        /// </summary>
        /// <param name="debugDevice">The debug device which is responsible for this breakpoint represented by this object.</param>
        /// <param name="informationCreator">Creates the information of the breakpoint for the application.</param>
        public BreakpointInfo(
            IDebugDevice debugDevice,
            IBreakpointInformationCreator informationCreator,
            BreakpointInfoInitData initData)
        {
            // Both collaborators are required because AttachBreakJob and the information property
            // use them straight away.
            if (debugDevice == null)
            {
                throw new ArgumentNullException("debugDevice");
            }
            if (informationCreator == null)
            {
                throw new ArgumentNullException("informationCreator");
            }

            m_DebugDevice = debugDevice;
            m_InformationCreator = informationCreator;

            m_Location = initData.Location;
            // By default the address comes straight from the init data's block, netId and uId.
            m_Address = new BreakpointAddress(initData.BlockObject, initData.NetId, initData.UId);
            // A negative Sac means no instruction address is known, so no code address is built
            // and the init data's ids are kept.
            if (initData.Sac >= 0)
            {
                m_CodeAddress = CreateCodeAddress(debugDevice, initData.BlockObject, initData.BlockType, initData.BlockNumber, initData.Sac, initData.StatementLength);
                IDebugBreakPointSupplier breakpointSupplier = BreakpointService.GetBreakpointSupplier(initData.BlockObject);
                if (breakpointSupplier != null)
                {
                    int netId;
                    int uId;
                    // When the supplier can map the instruction back to ids, they replace the init
                    // data's netId/uId, so the address matches the code address.
                    if (breakpointSupplier.GetIdFromSac(m_CodeAddress.Instruction, out netId, out uId))
                    {
                        m_Address = new BreakpointAddress(initData.BlockObject, netId, uId);
                    }
                }
            }

            // Creates the break job and the initial state; without it BreakpointState would stay
            // null and every state-forwarding member would fail.
            AttachBreakJob(initData.Type, initData.TriggerAfterAddress, initData.IsVisible);
        }

        #endregion Constructor

        #region Methods

        private void Dispose(bool disposing)
        {
            if (!m_Disposed)
            {
                if (disposing)
                {
                    // Read before detaching, because DetachBreakJob sets the state to null and the
                    // switched-off flag would be lost.
                    bool switchedOff = SwitchedOff;
                    DetachBreakJob();
                    // The disposed state keeps the flag so SwitchedOff can still be read after
                    // disposal.
                    BreakpointState = new DisposedBreakpointState(switchedOff);
                }

                // Set whether or not disposing is true, so a second Dispose does nothing.
                m_Disposed = true;
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// DebugDevice.
        /// </summary>
        internal void BreakpointReached()
        {
            CheckDisposed();

            // With trigger-after-address the halt is reported at the device's current PC;
            // otherwise the breakpoint's own code address is reported.
            if (TriggerAfterAddress)
            {
                NextAddress = m_DebugDevice.GetBreakData().GetCodeAddress(CodeAddressNumber.PC);
            }
            else
            {
                NextAddress = ((IBreakPoint)this).CodeAddress;
            }

            // Captured once so the switch-off and the detach below are driven by the same value,
            // read before the state changes.
            bool temporary = Temporary;

            if (temporary)
            {
                SwitchOffBreakJob();
            }

            // Taken after any switch-off, so it is the switched-off state that gets restored at
            // the end.
            IBreakpointState breakState = BreakpointState;

            // Handlers run before a temporary job is detached, so they still see the job and the
            // state.
            OnBreakpointHalted();

            if (temporary)
            {
                DetachBreakJob();
            }

            // DetachBreakJob sets the state to null; writing the saved state back keeps State and
            // SwitchedOff readable after a temporary breakpoint has fired.
            BreakpointState = breakState;
        }

        internal bool Install()
        {
            return BreakpointState.Install(this);
        }

        internal bool Deinstall()
        {
            // Only a successful deinstall clears the cached code address; on failure the address
            // is kept.
            if (BreakpointState.Deinstall())
            {
                // remove code address if it was fetched from message string
                m_CodeAddress = null;
                return true;
            }

            return false;
        }

        internal bool Activate()
        {
            return BreakpointState.Activate();
        }

        internal void AppendToActivate(IDebugStateJob debugStateJob)
        {
            BreakpointState.AppendToActivate(debugStateJob);
        }

        internal bool Deactivate()
        {
            return BreakpointState.Deactivate();
        }

        /// <summary>
        /// Temporary SwitchOff of the breakpoint. The breakpoint will be remember and can be a SwitchOn command later-on.
        /// </summary>
        internal void SwitchOffBreakJob()
        {
            // Hide the JobResultHandling while switching.
            m_BreakpointState.StateResult -= BreakStateStateResultAsync;

            // Switch Off the breakpoint. In case of success the breakpointstate will be replaced after this command
            // so the new state cannot be changed with out overwritting it.
            bool ready = false;
            // The callback below checks this flag: if SwitchOff calls it before returning, only
            // ready is set and the event is raised afterwards, once the new state is subscribed.
            m_SwitchingOff = true;
            // The new state is written straight into the field through the out parameter,
            // bypassing the property setter; the handler is therefore added by hand below.
            m_BreakpointState.SwitchOff(delegate(IBreakpointState state)
            {
                if (m_SwitchingOff)
                {
                    ready = true;
                }
                else
                {
                    // A callback arriving after SwitchOff has returned counts as an asynchronous
                    // completion and raises the switch event directly.
                    if (BreakpointSwitchEvent != null)
                    {
                        BreakpointSwitchEvent.Invoke(this, false);
                    }
                }
            }, out m_BreakpointState);
            m_SwitchingOff = false;

            m_BreakpointState.StateResult += BreakStateStateResultAsync;
            // if the SwitchOff was syncrone; there is no StateResultEvent
            if (ready && BreakpointSwitchEvent != null)
            {
                BreakpointSwitchEvent(this, false);
            }
        }

        /// <summary>
        /// SwitchOn of the breakpoint if it was switched off.
        /// </summary>
        internal void SwitchOnBreakJob()
        {
            // The state is swapped only when the callback provides a new state; a null state
            // leaves the current one, and no event is raised.
            BreakpointState.SwitchOn(this, delegate(IBreakpointState newState)
            {
                if (newState != null)
                {
                    BreakpointState = newState;
                    if (BreakpointSwitchEvent != null)
                    {
                        BreakpointSwitchEvent(this, true);
                    }
                }
            });
        }

        /// <summary>
        /// Check WriteResultString. Fetch Sac from it if BreakState is Invalid. Creates a new breakjob and set it to ValidBreakpointState.  DebugDevice.
        /// </summary>
        internal void Check()
        {
            long sac;
            int stLen;
            
            // The Sac and length are not kept; the call only tests whether the netId/uId can still
            // be resolved through the block's supplier.
            if (!GetSacFromId (m_Address, out sac, out stLen))
            {
                // An unresolvable address marks the breakpoint invalid and reports the change;
                // Reset is skipped.
                BreakpointState = new InvalidBreakpointState ();
                OnBreakpointChanged (ChangeType.CHANGED);
                return;
            }

            // The address resolved, so an invalid breakpoint is brought back to a valid state.
            Reset ();
        }

        /// <summary>
        /// Creates a new breakjob and set it to ValidBreakpointState.  DebugDevice.
        /// </summary>
        internal void Reset ()
        {
            // Only an invalid breakpoint is recreated; any other state is left unchanged and no
            // event is raised.
            if (State == BreakPointState.INVALID)
            {
                // Recreate job
                BreakpointState = new ValidBreakpointState(m_BreakJob, false, true);
                OnBreakpointChanged(ChangeType.CHANGED);
            }
        }

        internal bool Blocked
        {
            get
            {
                return BreakpointState is BlockedBreakpointState;
            }

            set
            {
                // Blocking wraps the current state so it can be restored later; setting true when
                // already blocked does nothing, so wrappers do not nest.
                if (value && !(BreakpointState is BlockedBreakpointState))
                {
                    BreakpointState = new BlockedBreakpointState(BreakpointState);
                    OnBreakpointChanged(ChangeType.CHANGED);
                }

                if (!value && BreakpointState is BlockedBreakpointState)
                {
                    // Unblocking restores the wrapped state; each real transition raises exactly
                    // one CHANGED event.
                    BreakpointState = ((BlockedBreakpointState)BreakpointState).OriginalBreakpointState;
                    OnBreakpointChanged(ChangeType.CHANGED);
                }
            }
        }

        internal bool IsBreakJobIsOnDevice
        {
            get 
            {
                // JobState is a flag set; the job counts as on the device if any of the started,
                // stop-requested or stopped-with-valid-results bits is set.
                return ((m_BreakJob.JobState & JobState.STARTED) != 0 ||
                        (m_BreakJob.JobState & JobState.STOPPED_WITH_VALID_RESULTS) != 0 ||
                        (m_BreakJob.JobState & JobState.STOP_REQUESTED) != 0);
            }
        }

        #endregion Methods

        #region IPLBreakpoint Implementation

        /// <summary>
        /// Gets a string which describes the location of the breakpoint. In C++ this was done automatically during ShowLocation. Now this have to be done in the UI.
        /// </summary>
        Automation.Basics.MultiLanguageString IBreakPoint.Location
        {
            get
            {
                return m_Location;
            }

            set
            {
                // Locations are compared by their string form, so a new instance with the same
                // text, or null replacing null, raises no event.
                var oldLocation = m_Location != null ? m_Location.ToString() : null;
                var newLocation = value      != null ? value.ToString()      : null;

                if (newLocation != oldLocation)
                {
                    this.m_Location = value;
                    OnBreakpointChanged(ChangeType.CHANGED_LOCATION);
                }
            }
        }

        public IBreakPointAddress BreakPointAddress
        {
            get
            {
                CheckDisposed ();
                return m_Address;
            }
        }

        IDebugCodeAddress IBreakPoint.CodeAddress
        {
            get
            {
                CheckDisposed();

                // A cached constructor address wins; otherwise the address is worked out from
                // netId/uId on each read and not cached.
                if (m_CodeAddress != null)
                {
                    return m_CodeAddress;
                }

                long sac;
                int statementLength;
                if (m_Address != null && GetSacFromId(m_Address, out sac, out statementLength))
                {
                    // Unknown block class and number 0 are placeholders that CreateCodeAddress
                    // overwrites when the block's code block can be found.
                    return CreateCodeAddress(m_DebugDevice, m_Address.Block, BlockClass.Unknown, 0, sac, statementLength);
                }

                return null;
            }
        }

        IDebugDataAddress IBreakPoint.DataAddress
        {
            get
            {
                CheckDisposed ();
                // Code breakpoints carry no data address; the only effect is the disposal check.
                return null;
            }
        }

        IBreakpointResult IBreakPoint.SetTriggerCondition(IDebugTrigger trigger)
        {
            // The handler is removed around the trigger change so state results raised meanwhile
            // are not relayed as breakpoint events.
            BreakpointState.StateResult -= BreakStateStateResultAsync;
            bool result = m_TriggerHandler.SetTriggerCondition(trigger);
            BreakpointState.StateResult += BreakStateStateResultAsync;

            if (result)
            {
                OnBreakpointChanged(ChangeType.CHANGED_TRIGGER_COND);
            }
            // The result object is always null; callers learn about a change only through the
            // CHANGED_TRIGGER_COND event.
            return null;
        }

        BreakPointState IBreakPoint.State
        {
            get
            {
                return State;
            }
        }

        IDebugTrigger IBreakPoint.TriggerCondition
        {
            get
            {
                return m_TriggerHandler.TriggerCondition;
            }
        }

        IMessageCell IBreakPoint.Information
        {
            get
            {
                // The message is built on each read from the current state's message id, so it
                // follows state changes.
                return m_InformationCreator.CreateMessageCell(BreakpointState.MessageId, this);
            }
        }

        bool IBreakPoint.CanBeEnabled
        {
            get
            {
                return BreakpointState.CanBeEnabled;
            }
        }

        bool IBreakPoint.CanBeDisabled
        {
            get
            {
                return BreakpointState.CanBeDisabled;
            }
        }

        bool IBreakPoint.IsInAnInstalledStated
        {
            get
            {
                return BreakpointState.IsInAnInstalledStated;
            }
        }

        bool IBreakPoint.IsReallyInstalledOnDevice
        {
            get
            {
                return BreakpointState.IsReallyInstalledOnDevice;
            }
        }
        #endregion IPLBreakpoint Implementation

        #region IBreakpointTest Implementation

        event JobResultHandler IBreakPointTest.BreakJobResultArrived
        {
            add
            {
                BreakJobResultArrived += value;
            }

            remove
            {
                BreakJobResultArrived -= value;
            }
        }

        IDebugBreakJob IBreakPointTest.BreakJob
        {
            get { return m_BreakJob; }
        }

        IBreakpointState IBreakPointTest.BreakpointState
        {
            get { return BreakpointState; }
        }

        void IBreakPointTest.Check()
        {
            Check();
        }

        #endregion IBreakpointTest Implementation

        #region IBreakpointInternal Implementation

        IDebugBreakJob IBreakpointInternal.BreakJob
        {
            get { return m_BreakJob; }
        }

        bool IBreakpointInternal.Deinstall()
        {
            return Deinstall();
        }

        bool IBreakpointInternal.Install()
        {
            return Install();
        }

        bool IBreakpointInternal.Activate()
        {
            return Activate();
        }

        #endregion IBreakpointInternal Implementation

        #region IBreakpointEventRelay Implementation

        /// <summary>
        /// Attach a Breakjob to the breakpoint. The breakpoint will outlive the breakjob. So the breakjob is attached and detached by the breakpoint.
        /// </summary>
        private void AttachBreakJob(BreakpointType type, bool triggerAfterAddress, bool isVisible)
        {
            // A result that is not an IDebugBreakJob, or the job already attached, leaves the
            // breakpoint unchanged.
            IDebugBreakJob breakJob = m_DebugDevice.CreateJob(JobType.BREAK_JOB) as IDebugBreakJob;

            if (breakJob != null && breakJob != m_BreakJob)
            {
                // Any previous job is released first, and a new trigger handler is made for the
                // new job.
                DetachBreakJob();
                m_BreakJob = breakJob;
                m_TriggerHandler = new TriggerHandler(this, m_DebugDevice);

                // The breakpoint type chooses the state class; only temporary states also get the
                // device's IsPlusDevice flag.
                if (type != BreakpointType.NORMAL)
                {
                    BreakpointState = new TemporaryBreakpointState(m_BreakJob, triggerAfterAddress, isVisible, type, m_DebugDevice.IsPlusDevice);
                }
                else
                {
                    BreakpointState = new ValidBreakpointState(m_BreakJob, triggerAfterAddress, isVisible);
                }

                // Job results reach the state through BreakJob_JobResultAsync; this subscription
                // is removed again in DetachBreakJob.
                m_BreakJob.JobResultAsync += BreakJob_JobResultAsync;
            }
        }

        /// <summary>
        /// Detach the Breakjob from the breakpoint. The breakpoint will outlive the breakjob. So the breakjob is attached and detached by the breakpoint.
        /// </summary>
        private void DetachBreakJob()
        {
            if (m_BreakJob != null)
            {
                // Unsubscribed before disposal so that no result from the disposed job reaches a
                // state that is being dropped.
                m_BreakJob.JobResultAsync -= BreakJob_JobResultAsync;
                // the destructor of the breakjob deactivates it and deletes the jobobject. 
                BreakpointState = null;

                m_TriggerHandler = null;

                m_BreakJob.Dispose();
            }

            // Cleared even when no job was attached, so AttachBreakJob's comparison starts from
            // null.
            m_BreakJob = null;
        }

        void BreakStateStateResultAsync(object sender, JobResultArgs args)
        {
            if (BreakJobResultArrived != null)
            {
                BreakJobResultArrived(sender, args);
                return;
            }

            // STOPPED means the breakpoint was hit; the other results map one to one onto change
            // types, FAILED becomes an error event, and unlisted results are ignored.
            if (args.Result == JobResult.STOPPED)
            {
                BreakpointReached();
            }
            else if (args.Result == JobResult.ACTIVATED)
            {
                OnBreakpointChanged(ChangeType.ACTIVATED);
            }
            else if (args.Result == JobResult.DEACTIVATED)
            {
                OnBreakpointChanged(ChangeType.DEACTIVATED);
            }
            else if (args.Result == JobResult.INSTALLED)
            {
                OnBreakpointChanged(ChangeType.INSTALLED);
            }
            else if (args.Result == JobResult.DEINSTALLED)
            {
                OnBreakpointChanged(ChangeType.DEINSTALLED);
            }
            else if (args.Result == JobResult.FAILED)
            {
                OnBreakpointError(args.ErrorMessage);
            }
        }

        /// <summary>
        /// Raises the halted event, if anyone is subscribed, with this breakpoint as its only
        /// argument.
        /// </summary>
        private void OnBreakpointHalted()
        {
            if (BreakpointHaltedEvent != null)
            {
                BreakpointHaltedEvent(this);
            }
        }

        /// <summary>
        /// All state and property changes pass through here and are reported together with their
        /// ChangeType.
        /// </summary>
        private void OnBreakpointChanged(ChangeType changeType)
        {
            if (BreakpointChangedEvent != null)
            {
                BreakpointChangedEvent(this, changeType);
            }
        }

        /// <summary>
        /// Passes the failure's message cell on unchanged to the error event.
        /// </summary>
        private void OnBreakpointError(IMessageCell messageCell)
        {
            if (BreakpointErrorEvent != null)
            {
                BreakpointErrorEvent(this, messageCell);
            }
        }
        #endregion IBreakpointEventRelay Implementation

        private static IDebugCodeAddress CreateCodeAddress(IDebugDevice debugDevice, ICoreObject block, BlockClass blockType, int blockNumber, long sac, int statementLength)
        {
            ICodeBlock codeBlock = null;
            if (block != null)
            {
                codeBlock = BreakpointService.GetCodeBlock(block);
            }

            // With no block or code block, the default signature is used and the given block class
            // and number are passed on unchanged.
            DebugTimeSignature timestamp = new DebugTimeSignature();
            if (codeBlock != null)
            {
                // A resolved code block overrides the caller's class and number, so callers may
                // pass placeholders such as Unknown and 0.
                blockType = codeBlock.Blocktype;
                blockNumber = codeBlock.Number;
                timestamp = new DebugTimeSignature(
                    MemoryLayoutSignatureServiceUtil.Instance.GetSignatureFromTimeStamp(
                        DebugCodeAddress.GetTISCodeBlockSignature(codeBlock)));
            }

            return debugDevice.CreateCodeAddress(blockType, blockNumber, sac, statementLength, timestamp);
        }


        private void BreakJob_JobResultAsync(object sender, JobResultArgs args)
        {
            // Raw job results are not read here; the current state handles them and reports back
            // through StateResult, which this class subscribes to.
            BreakpointState.HandleJobResult(sender, args);
            return;
        }

        private void CheckDisposed()
        {
            // Called at the start of BreakpointReached and of the address accessors, so they throw
            // once the breakpoint is disposed.
            if (m_Disposed)
            {
                throw new ObjectDisposedException("BreakpointInfo");
            }
        }

        /// <summary>
        /// Determines the instruction address (sac) of the block at the given location. Only works on falling/ready devices where
        /// the connection is still open. If it returns false this doesnt't say the breakpoint is invalid, just the sac is not readable.
        /// Only true means we have an instruction address.
        /// </summary>
        /// <param name="address">The given breakpoint address providing block object and netId/UId.</param>
        /// <param name="sac">Returns the instruction address.</param>
        private static bool GetSacFromId(IBreakPointAddress address, out long sac, out int statementLength)
        {
            // Both out values default to -1, which callers get whenever no supplier exists or the
            // lookup fails.
            sac = -1;
            statementLength = -1;
            IDebugBreakPointSupplier breakpointSupplier = BreakpointService.GetBreakpointSupplier(address.Block);
            // False when the block has no breakpoint supplier; otherwise the result is whatever
            // the supplier's id lookup returns.
            return breakpointSupplier != null && breakpointSupplier.GetSacFromId(address.NetId, address.UId, out sac, out statementLength);
        }
    }
}
