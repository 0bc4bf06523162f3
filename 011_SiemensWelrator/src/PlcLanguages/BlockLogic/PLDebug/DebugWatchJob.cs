namespace Siemens.Welrator.PlcLanguages.BlockLogic.PLDebug
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Runtime.CompilerServices;

    using PLInterface = Siemens.Welrator.PlcLanguages.PLInterface;
    using DOLClient = Siemens.Welrator.Lang.BlockInterface.DOL.Services.MemoryLayoutSignature;
    using Siemens.Welrator.PlcLanguages.TisServer;
    using Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;

    /// <summary>
    /// Implements the abstract class <see cref="DebugJob">DebugJob</see> for handling debug_watch_job's.
    /// </summary>
    public class DebugWatchJob : DebugJob, PLInterface.PLDebug.IDebugWatchJob
    {
        #region private attribute

        /// <summary>
        /// Represents a list of watch points.
        /// </summary>
        private List<DebugWatchPoint> m_WatchPointList;

        /// <summary>
        /// Represents a code block of LAD/FUP/STL language.
        /// </summary>
        private BlockLogic.ICodeBlock m_CodeBlock;

        /// <summary>
        /// Represents an index to optimize record area.
        /// </summary>
        private long m_FirstInstruction;

        /// <summary>
        /// Represents an index to optimize record area.
        /// </summary>
        private long m_LastInstruction;

        /// <summary>
        /// Represents a list of jump pairs.
        /// </summary>
        private List<JumpLabelPair> m_BackJumps;

        /// <summary>
        /// Represents the list of embedded monitor values.
        /// </summary>
        private DebugValueList m_EmbeddedValueList;

        #endregion//private attribute

        #region internal properties

        /// <summary>
        /// Gets the code block.
        /// </summary>
        internal BlockLogic.ICodeBlock CodeBlock
        {
            get
            {
                return m_CodeBlock;
            }
        }

        /// <summary>
        /// Gets the first code address from debug job.
        /// </summary>
        internal DebugCodeAddress BeginCodeAddress
        {
            get
            {
                if (m_CodeBlock == null)
                    return null;

                int statementLength = 0;
                // Only classic PLCs need the real length of the first statement. Other devices get
                // a length of 0.
                if (m_CodeBlock.PLC.IsClassicPLC)
                    statementLength = m_CodeBlock.DebugBlockInformation.GetStatementLength(0);
                // Instruction 0 is the start of the block. The time signature ties the address to
                // the block's current stamp.
                DebugCodeAddress codeAddress = (DebugCodeAddress)Device.CreateCodeAddress(
                    m_CodeBlock.Blocktype,
                   m_CodeBlock.Number,
                    0,
                    statementLength,
                    new DebugTimeSignature(DOLClient.MemoryLayoutSignatureServiceUtil.Instance.GetSignatureFromTimeStamp(DebugCodeAddress.GetTISCodeBlockSignature(m_CodeBlock))));

                return codeAddress;
            }
        }

        #endregion//internal properties

        #region construction

        /// <summary>
        /// Initializes a new instance of the <see cref="DebugWatchJob"/> class.
        /// </summary>
        public DebugWatchJob()
        {
            m_WatchPointList = null;

            m_CodeBlock = null;

            m_FirstInstruction = -1;
            m_LastInstruction = -1;
        }

        /// <summary>
        /// Detaches the watch point.
        /// </summary>
        internal bool DetachWatchPoint(DebugWatchPoint watchPoint)
        {
            // Unknown points are ignored and leave the range unchanged. Otherwise the range is
            // recomputed from the points that remain, and it falls back to -1 when the list is
            // empty.
            if (!m_WatchPointList.Remove(watchPoint))
                return false;

            long begin = -1;
            long end = -1;
            foreach (DebugWatchPoint point in m_WatchPointList)
            {
                // A negative begin means no point has been seen yet, so the first point always
                // sets it.
                if ((begin < 0) || (point.CodeAddress.Instruction < begin))
                    begin = point.CodeAddress.Instruction;

                if (point.CodeAddress.Instruction > end)
                    end = point.CodeAddress.Instruction;
            }

            m_FirstInstruction = begin;
            m_LastInstruction = end;

            return true;
        }

        #endregion//construction

        #region implementation of IDebugWatchJob interface

        /// <summary>
        /// Gets or sets a value indicating whether the cycle snychronous watch job should observe every cycle or appends corrupt data on a cycle jump.
        /// </summary>
        /// <value><c>true</c> if cycle snychronous watch job will observe every cycle; otherwise, <c>false</c>.</value>
        public bool MultipleRecording
        {
            get { return ((ITisWatchJob)TisJob).MultipleRecording; }
            set
            {
                var tisRetVal = ((ITisWatchJob)TisJob).SetMultipleRecording(value);
                if (tisRetVal != TisResult.TisOk)
                    throw new DebugServiceException("SetMultipleRecording failed with result: " + tisRetVal);
            }
        }

        /// <summary>
        /// Adds a watch entry for a code address.
        /// </summary>
        /// <remarks>
        /// The description of this member function can be found in "Debugger - Plug-in/external operations -Interfaces Topic 057" 
        /// for time driven job versions and in "Debugger - Plug-in/external operations -Interfaces Topic 018" for event synchron versions</remarks>
        /// <param name="codeAddress">The code address.</param>
        /// <param name="watchPoint">The watch point object.</param>
        /// <returns>The result of the append operation.</returns>
        public PLInterface.PLDebug.AppendJobResult AppendWatchPoint(IDebugCodeAddress codeAddress, out IDebugWatchPoint watchPoint)
        {
            // PLUS devices use no register mask. Classic devices record Accu1 by default.
            if (Device.IsPlusDevice)
                return AppendWatchPoint(codeAddress, 0, out watchPoint);
            else
                return AppendWatchPoint(codeAddress, PLInterface.PLDebug.RegisterMask.Accu1, out watchPoint);

        }

        /// <summary>
        /// Appends the watch point.
        /// </summary>
        /// <param name="codeAddress">The code addr.</param>
        /// <param name="registerMask">for classic stl the the cr ar 1 together acc 1 acc 2.</param>
        /// <param name="watchPoint">The watch point.</param>
        /// <returns>The result of the append operation.</returns>
        public PLInterface.PLDebug.AppendJobResult AppendWatchPoint(PLInterface.PLDebug.IDebugCodeAddress codeAddress, PLInterface.PLDebug.RegisterMask registerMask, out IDebugWatchPoint watchPoint)
        {
            watchPoint = null;

            // The list is created lazily, so Dispose and Install must handle a null list.
            if (m_WatchPointList == null)
                m_WatchPointList = new List<DebugWatchPoint>();

            DebugWatchPoint point = null;
            PLInterface.PLDebug.AppendJobResult ret = AppendJobResult.Sucess;

            if (TisJob != null)
            {
                switch (Protocol)
                {
                    case JobType.WatchArea:
                        ret = AppendArea(codeAddress, registerMask, out point);
                        break;
                    case JobType.WatchPoint:
                        ret = AppendPoint(codeAddress, registerMask, out point);
                        break;
                    default:
                        ret = AppendJobResult.JobNotExisting;
                        // Only area and point protocols are supported. Any other protocol throws
                        // instead of returning.
                        throw new DebugServiceException("Protocol must be Watcharea or Watchpoint");
                }

                if ((ret == AppendJobResult.Sucess) && (point != null))
                    watchPoint = point;
            }
            else
                return AppendJobResult.JobNotExisting;

            return ret;
        }

        /// <summary>
        /// Appends a data address for embedded monitor watch job. Use only for embedded watch jobs with event
        /// MONITOR_EMBEDDED.
        /// </summary>
        /// <remarks>
        /// The description of this member function can be found in "Debugger - Plug-in/external operations -Interfaces Topic 057" 
        /// for time driven job versions and in "Debugger - Plug-in/external operations -Interfaces Topic 018" for event synchron versions</remarks>
        /// <param name="dataAddress">A valid data address.</param>
        /// <param name="location">Trigger to read the debug value.</param>
        /// <param name="debugValue">receives the debug value.</param>
        /// <returns>The result of the append operation.</returns>
        public PLInterface.PLDebug.AppendJobResult AppendEmbeddedMonitor(PLInterface.PLDebug.IDebugDataAddress dataAddress, TriggerEvent location, out PLInterface.PLDebug.IDebugValue debugValue)
        {
            debugValue = null;

            if (dataAddress == null)
                return PLInterface.PLDebug.AppendJobResult.JobNotExisting;

            // Embedded monitors are read only at the start or end of a classic cycle. Other
            // trigger events are rejected.
            if ((location != TriggerEvent.ClassicCycleBegin) && (location != TriggerEvent.ClassicCycleEnd))
                return AppendJobResult.JobNotExisting;

            if (m_EmbeddedValueList == null)
                m_EmbeddedValueList = new DebugValueList();

            TisServer.ITisDataAddress tisDataAddress = ((DebugDataAddress)dataAddress).GetTisDataAddressWatch();

            if (tisDataAddress == null)
                return AppendJobResult.JobNotExisting;

            // On classic devices an instance-range address cannot be monitored on its own. It is
            // attached to a watch point at the block start instead.
            if (!Device.IsPlusDevice && (tisDataAddress.Range == Range.FB_INSTANCE))
            {
                IDebugWatchPoint watchPoint;

                PLInterface.PLDebug.AppendJobResult ret = AppendWatchPoint(BeginCodeAddress,out watchPoint);
                if (ret == AppendJobResult.Sucess)
                {
                    ret = watchPoint.AppendDataAddress(dataAddress, out debugValue);
                }

                return ret;
            }

            if (TisJob != null)
            {
                TisServer.ITisValue pTisValue = null;

                TisServer.TisResult tisRetVal = ((ITisWatchJob)TisJob).AppendEmbeddedMonitor(tisDataAddress, location, out pTisValue);

                if (tisRetVal != TisResult.TisOk)
                {
                    // A wrong job type is reported separately. Every other server error becomes
                    // ErrValue.
                    if (tisRetVal == TisResult.TisErr_JobTypeWrong)
                        return PLInterface.PLDebug.AppendJobResult.WrongJobType;
                    else
                        return PLInterface.PLDebug.AppendJobResult.ErrValue;
                }

                DebugValue newDebugValue = new DebugValue();
                newDebugValue.Init(pTisValue, this, (DebugDevice)Device);

                newDebugValue.DataAddress = dataAddress;

                m_EmbeddedValueList.Append(newDebugValue);

                debugValue = newDebugValue;

                return AppendJobResult.Sucess;
            }
            else
                return PLInterface.PLDebug.AppendJobResult.JobNotExisting;
        }

        /// <summary>
        /// Writes the debug value to the data address at the trigger event, as AppendEmbeddedMonitor
        /// reads one: only at the start or end of a classic cycle.
        /// </summary>
        /// <param name="dataAddress">A valid data address.</param>
        /// <param name="location">Trigger to write the debug value.</param>
        /// <param name="debugValue">The value to write.</param>
        /// <returns>The result of the append operation.</returns>
        public PLInterface.PLDebug.AppendJobResult AppendEmbeddedModify(PLInterface.PLDebug.IDebugDataAddress dataAddress, TriggerEvent location, PLInterface.PLDebug.IDebugValue debugValue)
        {
            if (dataAddress == null || debugValue == null)
                return PLInterface.PLDebug.AppendJobResult.JobNotExisting;

            if ((location != TriggerEvent.ClassicCycleBegin) && (location != TriggerEvent.ClassicCycleEnd))
                return AppendJobResult.JobNotExisting;

            if (m_EmbeddedValueList == null)
                m_EmbeddedValueList = new DebugValueList();

            TisServer.ITisDataAddress tisDataAddress = ((DebugDataAddress)dataAddress).GetTisDataAddressModify();

            if (tisDataAddress == null || TisJob == null)
                return AppendJobResult.JobNotExisting;

            TisServer.TisResult tisRetVal = ((ITisWatchJob)TisJob).AppendEmbeddedModify(tisDataAddress, location, ((DebugValue)debugValue).TisValue);

            if (tisRetVal != TisResult.TisOk)
            {
                if (tisRetVal == TisResult.TisErr_JobTypeWrong)
                    return PLInterface.PLDebug.AppendJobResult.WrongJobType;
                else
                    return PLInterface.PLDebug.AppendJobResult.ErrValue;
            }

            ((DebugValue)debugValue).DataAddress = dataAddress;
            m_EmbeddedValueList.Append((DebugValue)debugValue);

            return AppendJobResult.Sucess;
        }

        /// <summary>
        /// Gets the entry point.
        /// </summary>
        public PLInterface.PLDebug.IDebugWatchPoint EntryPoint
        {
            get
            {
                // Only classic watch jobs have an entry point. Other jobs return null.
                ITisClassicWatchJob watch = TisJob as ITisClassicWatchJob;
                if (watch != null)
                {
                    TisServer.ITisWatchPoint entryPoint = null;
                    TisResult tisReturn = watch.GetEntryPoint(out entryPoint);
                    if (tisReturn == TisResult.TisOk)
                    {
                        TisServer.ITisCodeAddress tisCodeAddr = entryPoint.GetCodeAddress();

                        DebugCodeAddress codeAddress = new DebugCodeAddress(this.Device as DebugDevice);
                        codeAddress.Recreate(tisCodeAddr);

                        DebugWatchPoint watchPoint = new DebugWatchPoint();
                        watchPoint.Init(entryPoint, codeAddress, this);

                        return watchPoint;
                    }
                }
                return null;
            }
        }

        /// <summary>
        /// Gets the protocol.
        /// </summary>
        /// <remarks>
        /// The description of this member function can be found in "Debugger - Plug-in/external operations -Interfaces Topic 058".
        /// </remarks>
        public PLInterface.PLDebug.JobType Protocol
        {
            get
            {
                ITisClassicWatchJob watch = TisJob as ITisClassicWatchJob;
                // Jobs that are not classic always report the point protocol.
                if (watch == null)
                    return JobType.WatchPoint;

                return (JobType)watch.Protokoll;
            }
        }


        /// <summary>
        /// It works only for a device with PLUS mode and returns a list of call stack information. 
        /// If it is called for another device the returned value is null.
        /// </summary>
        /// <remarks>
        /// The description of this member function can be found in "Debugger - Plug-in/external operations -Interfaces Topic 057" 
        /// for time driven job versions and in "Debugger - Plug-in/external operations -Interfaces Topic 018" for event synchron versions</remarks>
        /// <param name="obNumber">The number of the OB, from which the current event is called .</param>
        /// <param name="coreNumber">The id of the core, that the event was triggered.</param>
        /// <returns>
        /// Upon successfull execution the function returns a list of at least one element.
        /// </returns>
        public PLInterface.PLDebug.IDebugStackList GetCallstack(out Int32 obNumber, out Int32 coreNumber)
        {
            ITisPlusWatchJob plusWatch = TisJob as ITisPlusWatchJob;
            if (plusWatch != null)
            {
                ITisStackList callstack = plusWatch.GetCallstack(out obNumber, out coreNumber);
                DebugStackList debugstack = new DebugStackList();

                debugstack.Init(this.Device as DebugDevice, callstack);

                return debugstack;
            }

            // The out values are set to 0 and null is returned when the job is not a PLUS job.
            obNumber = 0;
            coreNumber = 0;

            return null;
        }

        #endregion//implementation of IDebugWatchJob interface

        #region public function

        /// <summary>
        /// Sets the code block of the watch job.
        /// </summary>
        /// <param name="codeBlock">
        /// The code block to use.
        /// </param>
        public void SetCodeBlock(BlockLogic.ICodeBlock codeBlock)
        {
            m_CodeBlock = codeBlock;

            if (!Device.IsPlusDevice)
            {
                int length;
                long offset = 0;

                // The list is rebuilt on every call, so jumps from an earlier block do not remain.
                // On PLUS devices it stays null, and AppendArea enumerates it.
                m_BackJumps = new List<JumpLabelPair>();

                // Walks every statement of the classic block by adding each statement's length to
                // the offset. The walk ends when no statement exists at the next offset.
                for (BlockLogic.IExpandedStatement stat = ((IDebugBlockInfoInternal)m_CodeBlock.DebugBlockInformation).GetStatementPlusLength(offset, out length); stat != null; offset += length, stat = ((IDebugBlockInfoInternal)m_CodeBlock.DebugBlockInformation).GetStatementPlusLength(offset, out length))
                {
                    int toOffset = -1;

                    // for Statements JL-JC and JU
                    if ((int)stat.Operation >= (int)BlockLogic.IIOperation.tJL && (int)stat.Operation < (int)BlockLogic.IIOperation.tJMB)
                    {
                        // Backward jump target: the signed byte field counts 2-byte words, added
                        // to the statement's own address. With ByteNumber -3 at address 20, the
                        // target is 14.
                        toOffset = (int)(((short)stat.ByteNumber) * 2 + (long )stat.Address);
                    }
                    // for Statement JMB
                    else if ((int)stat.Operation == (int)BlockLogic.IIOperation.tJMB)
                        toOffset = (int)((((short)stat.ByteNumber) + 1) * 4 + (long )stat.Address);
                    // A pair is kept only when the target lies at or before the jump statement
                    // itself. A zero or negative target is not a backward jump into the block and
                    // is ignored.
                    if (toOffset > 0 && toOffset <= offset)
                    {
                        m_BackJumps.Add(new JumpLabelPair(offset, toOffset));
                    }
                }
            }
        }

        /// <summary>
        /// Gets the first instruction.
        /// </summary>
        public long FirstInstruction
        {
            get
            {
                return m_FirstInstruction;
            }
        }

        /// <summary>
        /// Gets the last instruction.
        /// </summary>
        public long LastInstruction
        {
            get
            {
                return m_LastInstruction;
            }
        }

        /// <summary>
        /// Gets or sets the way of behaviour for cycle time monitoring in case of cycle violation.
        /// </summary>
        /// <remarks>
        /// The description of this member function can be found in "Debugger - Plug-in/external operations -Interfaces Topic 057"
        /// </remarks>
        public PLInterface.PLDebug.IgnoreCycleTimeViolation IgnoreCycleTimeViolation
        {
            get
            {
                ITisPlusWatchJob watch = TisJob as ITisPlusWatchJob;
                // A null job, or any unmapped value, reads as None. Combined Force and Ignore maps
                // to IgnoreCycleTimeViolations.
                switch (watch?.ForceExecution)
                {
                    case TisForceExecution.Stop:
                        return PLInterface.PLDebug.IgnoreCycleTimeViolation.None;
                    case TisForceExecution.Ignore:
                        return PLInterface.PLDebug.IgnoreCycleTimeViolation.IgnoreWarning;
                    case TisForceExecution.Force:
                        return PLInterface.PLDebug.IgnoreCycleTimeViolation.IgnoreRTErrors;
                    case TisForceExecution.ForceIgnore:
                        return PLInterface.PLDebug.IgnoreCycleTimeViolation.IgnoreCycleTimeViolations;
                    default:
                        return PLInterface.PLDebug.IgnoreCycleTimeViolation.None;
                }
            }
            set
            {
                // Stop is the base value that flags are added to. Setting
                // IgnoreCycleTimeViolations alone leaves it unchanged unless its bits include the
                // other flags.
                TisForceExecution force = TisForceExecution.Stop;

                if (value.HasFlag(PLInterface.PLDebug.IgnoreCycleTimeViolation.IgnoreWarning))
                    force = force | TisForceExecution.Ignore;

                if (value.HasFlag(PLInterface.PLDebug.IgnoreCycleTimeViolation.IgnoreRTErrors))
                    force = force | TisForceExecution.Force;

                ITisPlusWatchJob watch = TisJob as ITisPlusWatchJob;
                // The setting is silently dropped for jobs that are not PLUS jobs.
                if (watch != null)
                {
                    TisResult tisRetVal = watch.SetForceExecution(force);

                    if (tisRetVal != TisResult.TisOk)
                        throw new DebugServiceException("SetForceExecution failed with result: " + tisRetVal);
                }
            }
        }

        #endregion//public function

        #region protectedmethods

        /// <summary>
        /// Releases the unmanaged resources used by the Component and optionally releases the managed resources.
        /// </summary>
        /// <param name="disposing">
        /// true to release both managed and unmanaged resources; false to release only unmanaged resources.
        /// </param>
        protected override void Dispose(bool disposing)
        {
            // The list is released only on explicit disposing. Points that were handed out are not
            // disposed here.
            if (disposing && (m_WatchPointList != null))
            {
                m_WatchPointList.Clear();
                m_WatchPointList = null;
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Initializes the specified device.
        /// </summary>
        /// <param name="device">The device.</param>
        /// <param name="type">The type.</param>
        internal override void Init(DebugDevice device, JobType type)
        {
            base.Init(device, type);
        }

        /// <summary>
        /// Instals this instance.
        /// </summary>
        /// <exception cref="DebugServiceException">
        /// </exception>
        public override void Install()
        {
            // The trigger must always point at the block start before installing.
            this.Trigger.Event = TriggerEvent.Program;
            this.Trigger.CodeAddress = this.BeginCodeAddress;

            // An empty job still gets a start-of-block watch point on PLUS devices. On classic
            // devices it needs embedded monitors, or install is aborted.
            if ((m_WatchPointList == null) || (m_WatchPointList.Count == 0))
            {
                if (Device.IsPlusDevice)
                {
                    if (m_CodeBlock == null)
                    {
                        SendErrorMessage("BL_DEBUG", Automation.CommonServices.DisplayStrategy.Never);
                        return;
                    }
                    ITisWatchPoint tisWatchPoint = null;

                    ITisWatchJob tisJob = TisJob as ITisWatchJob;
                    if (tisJob == null)
                    {
                        SendErrorMessage("BL_DEBUG", Automation.CommonServices.DisplayStrategy.Never);
                        return;
                    }

                    Siemens.Welrator.PlcLanguages.PLInterface.PLDebug.RegisterMask mask = Siemens.Welrator.PlcLanguages.PLInterface.PLDebug.RegisterMask.RegGrp_None;

                    // A classic PLC on a PLUS device still records Accu1. Its value is cast byte
                    // by byte between the two mask types.
                    if (m_CodeBlock.PLC.IsClassicPLC)
                        mask = (Siemens.Welrator.PlcLanguages.PLInterface.PLDebug.RegisterMask)((byte)PLInterface.PLDebug.RegisterMask.Accu1);


                    TisResult tisRetVal = tisJob.AppendWatchPoint(this.BeginCodeAddress.TisCodeAddress, mask, out tisWatchPoint);

                    if (tisRetVal != TisResult.TisOk)
                    {
                        SendErrorMessage("BL_DEBUG", Automation.CommonServices.DisplayStrategy.Never);
                        return;
                    }
                }
                else if (m_EmbeddedValueList == null || m_EmbeddedValueList.GetSize() == 0)
                {
                    SendErrorMessage("NT_BL_DEBUG_WATCHED_AREA_EMPTY", Automation.CommonServices.DisplayStrategy.Never);
                    return;
                }
            }

            base.Install();
            return;
        }

        /// <summary>
        /// Removes this instance.
        /// </summary>
        public override void Remove()
        {
            base.Remove();
        }

        /// <summary>
        /// Starts this instance.
        /// </summary>
        public override void Start()
        {
            base.Start();
        }

        /// <summary>
        /// Stops this instance.
        /// </summary>
        public override void Stop()
        {
            base.Stop();
        }

        /// <summary>
        /// Processes the job results.
        /// </summary>
        /// <param name="args">The args.</param>
        internal override void ProcessJobResults(JobResultArgs args)
        {
            // Stored values are cleared only when the server reports changes, so old data does not
            // show against new results.
            if (args.Changes > 0)
            {
                // reset all watchpoints after internal server changes
                if ((m_WatchPointList != null) && (m_WatchPointList.Count > 0))
                {
                    foreach (DebugWatchPoint wp in m_WatchPointList)
                    {
                        wp.ResetValues();
                    }
                }

                if (m_EmbeddedValueList != null)
                {
                    m_EmbeddedValueList.ResetValues();
                }
            }
        }

        /// <summary>
        /// Sends an error message to the central message system.
        /// </summary>
        /// <param name="tisResult">TIS result.</param>
        /// <param name="tisErrorCode">TIS error code.</param>
        /// <param name="parameters">Parameters.</param>
        protected override void SendErrorMessage(TisServer.TisResult tisResult, Int64 tisErrorCode = 0, params string[] parameters)
        {
            // A disposed job sends no messages. The block name is read from m_CodeBlock, which
            // must be set by then.
            if (IsDisposed)
                return;

            // The caller's parameters are replaced by the block name alone.
            string blockname = m_CodeBlock.Name;

            base.SendErrorMessage(tisResult, tisErrorCode, blockname);
        }

        #endregion//protectedmethods

        #region private functions

        /// <summary>
        /// Appends the point.
        /// </summary>
        /// <param name="codeAddress">The adress where the watch should be add.</param>
        /// <param name="registerMask">masks the different regisers.</param>
        /// <param name="watchPoint">receives the appented watchpoint.</param>
        /// <returns>The result of the append operation.</returns>
        private PLInterface.PLDebug.AppendJobResult AppendPoint(PLInterface.PLDebug.IDebugCodeAddress codeAddress, PLInterface.PLDebug.RegisterMask registerMask, out DebugWatchPoint watchPoint)
        {
            watchPoint = null;

            TisServer.ITisWatchPoint tisWatchPoint = null;
            Siemens.Welrator.PlcLanguages.PLInterface.PLDebug.RegisterMask mask = Siemens.Welrator.PlcLanguages.PLInterface.PLDebug.RegisterMask.RegGrp_None;

            TisServer.ITisCodeAddress tisCodeAddress = ((DebugCodeAddress)codeAddress).TisCodeAddress;
            if (!Device.IsPlusDevice)
            {
                // for classic check the cr mask to set acc 1 and 2
                if (registerMask >= PLInterface.PLDebug.RegisterMask.All)
                {
                    registerMask |= PLInterface.PLDebug.RegisterMask.Accu1;
                }

                mask = (Siemens.Welrator.PlcLanguages.PLInterface.PLDebug.RegisterMask)((byte)registerMask);
                // An empty mask on a classic device is replaced by a default group, so the point
                // still records status and accumulators.
                if (mask == Siemens.Welrator.PlcLanguages.PLInterface.PLDebug.RegisterMask.RegGrp_None)
                    mask = Siemens.Welrator.PlcLanguages.PLInterface.PLDebug.RegisterMask.Extern_AndStatusAndAcc;
            }

            TisResult tisRetVal = ((ITisWatchJob)TisJob).AppendWatchPoint(tisCodeAddress, mask, out tisWatchPoint);
            switch (tisRetVal)
            {
                case TisResult.TisOk:
                    watchPoint = new DebugWatchPoint();
                    watchPoint.Init(tisWatchPoint, (DebugCodeAddress)codeAddress, this);
                    // The caller's requested registers are merged into the mask the point already
                    // has.
                    watchPoint.Mask = watchPoint.Mask | registerMask;

                    // The first and last instructions track the smallest and largest watched
                    // instruction. -1 means no point has been added yet.
                    if ((m_FirstInstruction < 0) || (codeAddress.Instruction < m_FirstInstruction))
                        m_FirstInstruction = codeAddress.Instruction;

                    if (codeAddress.Instruction > m_LastInstruction)
                        m_LastInstruction = codeAddress.Instruction;

                    m_WatchPointList.Add(watchPoint);
                    return PLInterface.PLDebug.AppendJobResult.Sucess;

                // The server already holds this address. The matching local point is returned as a
                // success, so repeated appends give the same object.
                case TisResult.TisErr_DataAlreadyExists:
                    foreach (DebugWatchPoint point in m_WatchPointList)
                    {
                        if (((DebugCodeAddress)point.CodeAddress).TisAddressEquals((DebugCodeAddress)codeAddress))
                        {
                            watchPoint = point;
                            return PLInterface.PLDebug.AppendJobResult.Sucess;
                        }
                    }

                    // The server reports a duplicate but no local point matches, so the append is
                    // treated as failed.
                    return PLInterface.PLDebug.AppendJobResult.JobNotExisting;
                case TisResult.TisErr_JobTypeWrong:
                    return PLInterface.PLDebug.AppendJobResult.WrongJobType;
                default:
                    return PLInterface.PLDebug.AppendJobResult.JobNotExisting;
            }
        }

        /// <summary>
        /// Appends the area.
        /// </summary>
        /// <param name="codeAddress">The adress where the watch should be add.</param>
        /// <param name="registerMask">masks the different regisers.</param>
        /// <param name="watchPoint">receives the appented watchpoint.</param>
        /// <returns>The result of the append operation.</returns>
        private PLInterface.PLDebug.AppendJobResult AppendArea(PLInterface.PLDebug.IDebugCodeAddress codeAddress, PLInterface.PLDebug.RegisterMask registerMask, out DebugWatchPoint watchPoint)
        {
            watchPoint = null;

            // When the job records every cycle, or nothing has been added yet, back jumps do not
            // limit the area.
            if (!this.MultipleRecording && (m_WatchPointList.Count > 0))
            {
                foreach (JumpLabelPair pair in m_BackJumps)
                {
                    // An area is refused when it would hold both a backward jump and its label.
                    // Such a range repeats statements in one cycle, and without multiple recording
                    // those repeats would append corrupt data.
                    if ((m_LastInstruction >= pair.Jump) || (codeAddress.Instruction >= pair.Jump))
                    {
                        if ((m_FirstInstruction <= pair.Label) || (codeAddress.Instruction <= pair.Label))
                            return PLInterface.PLDebug.AppendJobResult.ErrValue;
                    }
                }
            }

            PLInterface.PLDebug.AppendJobResult res = AppendJobResult.Sucess;
            DebugCodeAddress address = (DebugCodeAddress)codeAddress;

            // The area must stay contiguous. A new address before the current range first fills
            // every statement between it and the old first instruction.
            if ((m_FirstInstruction >= 0) && (address.Instruction < m_FirstInstruction))
            {
                res = FillArea(address.TisCodeAddress.Instruction, m_FirstInstruction);
                if (res != AppendJobResult.Sucess)
                    return res;
            }
            // The same applies above the range: the statements between the old last instruction
            // and the new address are filled first, and then the address itself is added.
            if ((m_LastInstruction >= 0) && (address.Instruction > m_LastInstruction))
            {
                res = FillArea(m_LastInstruction, address.TisCodeAddress.Instruction);
                if (res != AppendJobResult.Sucess)
                    return res;
            }

            res = AppendPoint(codeAddress, registerMask, out watchPoint);
            return res;
        }

        /// <summary>
        /// Fills the area.
        /// </summary>
        /// <param name="begin">The begin.</param>
        /// <param name="end">The finish.</param>
        /// <returns>The result of the append operation.</returns>
        private PLInterface.PLDebug.AppendJobResult FillArea(long begin, long end)
        {
            // Both ends are excluded. The walk starts one statement after begin and stops before
            // end, because both ends are added separately.
            int length = m_CodeBlock.DebugBlockInformation.GetStatementLength(begin);
            long offset = begin + length;

            List<DebugWatchPoint> newPoints = new List<DebugWatchPoint>();

            while (offset < end)
            {
                length = m_CodeBlock.DebugBlockInformation.GetStatementLength(offset);

                DebugCodeAddress address = (DebugCodeAddress)Device.CreateCodeAddress(
                    m_CodeBlock.Blocktype,
                   m_CodeBlock.Number,
                    offset,
                    length,
                    new DebugTimeSignature());

                DebugWatchPoint watchPoint = null;
                PLInterface.PLDebug.AppendJobResult res = AppendPoint(address, 0, out watchPoint);

                // A failure rolls back only the points added by this call. Points that already
                // existed stay in the job.
                if (res != AppendJobResult.Sucess)
                {
                    foreach (DebugWatchPoint point in newPoints)
                    {
                        point.Detach();
                        point.Dispose();
                    }

                    return res;
                }

                newPoints.Add(watchPoint);
                // The offset always moves by the statement length. A zero length would keep this
                // loop on the same offset.
                offset += length;
            }

            return AppendJobResult.Sucess;
        }

        #endregion//private functions

        #region nested type JumpLabelPair

        /// <summary>
        /// The struct holds one jump and corresponding label of a classic DB- FB- FC- OB-block
        /// </summary>
        private struct JumpLabelPair
        {
            /// <summary>
            /// The jump offset
            /// </summary>
            public long Jump;

            /// <summary>
            /// The offset of the corresponding label
            /// </summary>
            public long Label;

            /// <summary>
            /// Initializes a new instance of the <see cref="JumpLabelPair"/> struct.
            /// </summary>
            /// <param name="jump">The offset, where the jump is set.</param>
            /// <param name="label">The corresponding offset, that should be jumped to.</param>
            public JumpLabelPair(long jump, long label)
            {
                this.Jump = jump;
                this.Label = label;
            }
        }

        #endregion//nested type JumpLabelPair
    }
}
