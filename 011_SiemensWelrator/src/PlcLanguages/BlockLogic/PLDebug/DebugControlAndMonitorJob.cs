/*
 * Builds, runs and decodes one online job that either reads (monitors) or writes (modifies) a list
 * of debug values on a PLC connection. Values are added first through one of the two Append
 * overloads, which keep running request and result byte counts within the device PDU size. Install
 * then serializes the list into a request buffer, registers a callback chosen from the trigger,
 * and creates an OAM job that it may also start. The callback keeps the returned buffer in
 * m_Buffer, and Read later parses it into each value's TIS value and flags. Start, Stop and Remove
 * switch bits in m_JobState and report through SendJobResult.
 */
using System;
using System.Collections.Generic;
using Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;
using Siemens.Automation.OnlineAccess.OnlineInterface;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.TisServer;
using Siemens.Automation.CommonServices;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.PLDebug
{
    /// <summary>
    /// Class implements the Jobs for the online debug service.
    /// </summary>
    public class DebugControlAndMonitorJob : DebugJob, IDebugMonitorJob, IDebugModifyJob
    {
        /// <summary>
        /// Casts Device to DebugDevice and its connection with "as", so a connection that is not an
        /// ISPS7Connection yields null and Install fails on the first member access.
        /// </summary>
        private ISPS7Connection Connection
        {
            get
            {
                return ((DebugDevice)this.Device).Connection as ISPS7Connection;
            }
        }

        /// <summary>
        /// Conversion table for AnyPoiner syntax to PLCTypes
        /// </summary>
        private struct TypeInfo
        {
            public Byte DataType;
            public UInt16 Length;
            public TypeInfo(Byte dataType, UInt16 length)
            {
                this.DataType = dataType;
                this.Length = length;
            }
        }

        // Only necessary for Monitor values and plc debug trigger
        private static Dictionary<Byte, TypeInfo> m_ConversionTable;

        /// <summary>
        /// Order of this list is the order of entries in both the request buffer and the response
        /// buffer, so Read depends on it not changing between Install and a callback.
        /// </summary>
        private DebugValueList m_ValueList;
        /// <summary>
        /// Running byte counts of request and response, checked against TisCapabilities.iPduSize
        /// before each Append; seeded by Init.
        /// </summary>
        private UInt32 m_RequestSize;
        private UInt32 m_ResultSize;
        private IOamJob m_OamJob;
        /// <summary>
        /// Last buffer delivered by the OAM callback; Read parses it and returns 0 while it is
        /// still null.
        /// </summary>
        private Byte[] m_Buffer;
        /// <summary>
        /// Bit flags: Installed, Started and Measuring are ORed in and cleared independently.
        /// </summary>
        private JobState m_JobState;
        private Boolean m_CheckOverlaps = true;


        /// <summary>
        /// Contructor
        /// </summary>
        public DebugControlAndMonitorJob()
        {
            // A new job has no flags set, so Start, Stop and Remove throw or fail until Install
            // has run.
            m_JobState = JobState.Unallocated;
            m_ValueList = new DebugValueList();
        }

        /// <summary>
        /// Type constructor
        /// </summary>
        static DebugControlAndMonitorJob()
        {
            // Char and String both map to WChar with length 1, and TIMER uses a literal type byte
            // instead of a PLCTypeId member.
            m_ConversionTable = new Dictionary<byte, TypeInfo>();
            m_ConversionTable.Add((Byte)IECDataTypeSyntaxId.Bool, new TypeInfo((byte)PLCTypeId.Bool, 1));
            m_ConversionTable.Add((Byte)IECDataTypeSyntaxId.Byte, new TypeInfo((byte)PLCTypeId.IntegerU, 8));
            m_ConversionTable.Add((Byte)IECDataTypeSyntaxId.Char, new TypeInfo((byte)PLCTypeId.WChar, 1));
            m_ConversionTable.Add((Byte)IECDataTypeSyntaxId.Word, new TypeInfo((byte)PLCTypeId.IntegerU, 16));
            m_ConversionTable.Add((Byte)IECDataTypeSyntaxId.Int, new TypeInfo((byte)PLCTypeId.IntegerS, 16));
            m_ConversionTable.Add((Byte)IECDataTypeSyntaxId.Dword, new TypeInfo((byte)PLCTypeId.IntegerU, 32));
            m_ConversionTable.Add((Byte)IECDataTypeSyntaxId.Dint, new TypeInfo((byte)PLCTypeId.IntegerS, 32));
            m_ConversionTable.Add((Byte)IECDataTypeSyntaxId.Real, new TypeInfo((byte)PLCTypeId.FloatingPoint, 4));
            m_ConversionTable.Add((Byte)IECDataTypeSyntaxId.Date, new TypeInfo((byte)PLCTypeId.Date, 2));
            m_ConversionTable.Add((Byte)IECDataTypeSyntaxId.TimeOfDay, new TypeInfo((byte)PLCTypeId.TimeOfDay, 4));
            m_ConversionTable.Add((Byte)IECDataTypeSyntaxId.Time, new TypeInfo((byte)PLCTypeId.Time, 4));
            m_ConversionTable.Add((Byte)IECDataTypeSyntaxId.S5Time, new TypeInfo((byte)PLCTypeId.S5Time, 2));
            m_ConversionTable.Add((Byte)IECDataTypeSyntaxId.TIMER, new TypeInfo(52, 8));
            m_ConversionTable.Add((Byte)IECDataTypeSyntaxId.DateAndTime, new TypeInfo((byte)PLCTypeId.DateAndTime, 8));
            m_ConversionTable.Add((Byte)IECDataTypeSyntaxId.String, new TypeInfo((byte)PLCTypeId.WChar, 1));
        }

        #region IDebugMonitorJob Members

        /// <summary>
        /// Requires that Append has filled the list and that Trigger is a DebugTrigger; the casts
        /// below throw otherwise.
        /// </summary>
        public override void Install()
        {
            if ((this.JobState & JobState.Installed) == JobState.Installed)
            {
                throw new DebugServiceException("Job already installed!");
            }

            TriggerMode mode = ((DebugTrigger)this.Trigger).TriggerMode;
            TriggerEvent eve = ((DebugTrigger)this.Trigger).Event;
            int wtime = ((DebugTrigger)this.Trigger).WaitTime;

            // create item for value access
            IOamControlVariables daccess = this.Connection.ControlAndMonitor.CreateControlVariables();

            // Only three trigger combinations are accepted: cyclic callback with permanent mode
            // and CpuLwlChanged with cyclic or once-append use the poll callback, and
            // OnCpuStateChanged with cyclic or once-append uses the change callback. Anything else
            // throws before an OAM job exists.
            if (((eve == TriggerEvent.OnCpuCyclicCallback)
                && (mode == TriggerMode.TriggerPermanent))
                || ((eve == TriggerEvent.CpuLwlChanged)
                && ((mode == TriggerMode.TriggerCyclic) || (mode == TriggerMode.TriggerOnceAppend))))
            {
                daccess.ClientInfo.OnlinePoll.RegisterCallback(this.OnJobResultAsync, OamClientInfoFlags.FlagImmediate, null);
            }
            else if ((eve == TriggerEvent.OnCpuStateChanged)
                && ((mode == TriggerMode.TriggerCyclic) || (mode == TriggerMode.TriggerOnceAppend)))
            {
                daccess.ClientInfo.OnlineChange.RegisterCallback(this.OnJobResultAsync, OamClientInfoFlags.FlagImmediate, null);
            }
            else
            {
                throw new DebugServiceException("Trigger event not suppported!");
            }

            // Build job
            if (this.JobType == (JobType.ReadValues))
            {
                daccess.JobItemCommand = OamControlVariablesJobItemCommand.OamControlVariablesJobItemCommandReadVariables;
                daccess.ReadRequestData.VariablesCount = (Byte)m_ValueList.GetSize();
                daccess.ReadRequestData.RequestBuffer = this.CreateRequestBuffer();
            }
            else
            {
                daccess.JobItemCommand = OamControlVariablesJobItemCommand.OamControlVariablesJobItemCommandWriteVariables;
                daccess.WriteRequestData.VariablesCount = ((Byte)m_ValueList.GetSize());
                daccess.WriteRequestData.RequestBuffer = this.CreateRequestBuffer();
            }

            // Cyclic and once-append modes get a cyclic OAM job and all others a continuous one;
            // wtime is passed through unchanged.
            if ((mode == TriggerMode.TriggerCyclic) || (mode == TriggerMode.TriggerOnceAppend))
            {
                this.m_OamJob = Connection.JobControl.CreateJob(OamJobType.JobTypeCyclic, wtime, false, OamJobFlags.OamJobNoFlags);
            }
            else
            {
                this.m_OamJob = Connection.JobControl.CreateJob(OamJobType.JobTypeContinuous, wtime, false, OamJobFlags.OamJobNoFlags);
            }

            JobResultArgs args = new JobResultArgs();

            // Add read item and trigger
            int oamError = this.m_OamJob.Items.Add(daccess);

            // A failed Add does not throw: the job is disposed and nulled, Installed stays unset
            // and a Fatal result is reported.
            if (oamError != 0)
            {
                this.m_OamJob.Dispose();
                this.m_OamJob = null;
                args.Result = JobResult.Fatal;
                args.ErrorMessage = this.LogOamError(oamError);
                this.SendJobResult(args);
                return;
            }

            args.Result = JobResult.Succeeded;
            this.m_JobState |= JobState.Installed;

            // Only permanent mode with the cyclic callback, cyclic mode and once-replace mode
            // start at once; any other accepted mode stays Installed only and needs Start.
            if (((mode == TriggerMode.TriggerPermanent)
                && (eve == TriggerEvent.OnCpuCyclicCallback))
                || ((mode == TriggerMode.TriggerCyclic)
                || (mode == TriggerMode.TriggerOnceReplace)))
            {
                oamError = this.m_OamJob.Start();
                // If starting fails, Installed stays set while Started does not, so Remove is
                // still allowed.
                if (oamError != 0)
                {
                    args.Result = JobResult.Fatal;
                    args.ErrorMessage = this.LogOamError(oamError);
                    this.SendJobResult(args);
                    return;
                }

                this.m_JobState |= JobState.Started;
            }

            // On the success path exactly one Succeeded result is sent, after both bits are set.
            this.SendJobResult(args);
        }

        public override JobState JobState
        {
            get { return m_JobState; }
        }

        /// <summary>
        /// Returns the number of values whose flags or data changed since the last call. Each
        /// response entry begins with a status byte; read jobs follow it with a type byte, a 16-bit
        /// length, the data and padding to an even offset.
        /// </summary>
        public override ulong Read()
        {
            ulong diffs = 0;

            // Fields are read through le and rewritten through a buffer created from
            // BitConverter.IsLittleEndian, which converts each multi-byte element between the
            // response byte order and the host byte order.
            ITisEndianBuffer le = ((DebugDevice)this.Device).DebugService.TisServer.CreateEndianBuffer(false);

            Byte[] buffer = m_Buffer;
            if (buffer == null)
            {
                return 0;
            }
            le.Buffer = buffer;

            foreach (DebugValue val in m_ValueList)
            {
                TisValueFlags flags = 0;
                // Starts with BufferConsistence; the four known status codes keep it and add their
                // error flag (status 0x0A gives BufferConsistence|AddressError), and any other
                // status byte clears it.
                flags |= TisValueFlags.BufferConsistence;

                Byte varType = le.ReadUInt8();
                switch (varType)
                {
                    case 0xFF:
                        flags |= TisValueFlags.AccessError;
                        break;

                    case 0xF0:
                        flags |= TisValueFlags.TypeError;
                        break;

                    case 0x0B:
                        flags |= TisValueFlags.AreaError;
                        break;

                    case 0x0A:
                        flags |= TisValueFlags.AddressError;
                        break;

                    default:
                        flags &= ~TisValueFlags.BufferConsistence;
                        break;
                }

                // The previous flags, ignoring Changed, are compared with the new ones, so a flag
                // transition alone counts as a change.
                if ((val.TisValue.Flags & ~TisValueFlags.Changed) != flags)
                {
                    flags |= TisValueFlags.Changed;
                }

                // Write jobs carry only a status byte per entry, so only their flags are updated.
                if (this.JobType == JobType.ReadValues)
                {
                    Byte[] newValues = new Byte[val.TisValue.Size];

                    Byte type = le.ReadUInt8();
                    UInt16 length = le.ReadUInt16();
                    S7Any? p = ((DebugDataAddress)val.DataAddress).GetAnyPointer();
                    if (p == null)
                    {
                        throw new DebugServiceException("Can't get anypointer for address!");
                    }

                    // A type or length mismatch only clears BufferConsistence; parsing still uses
                    // the any-pointer count, e.g. Dint with count 2 expects IntegerS and length
                    // 64.
                    Byte expectedType = m_ConversionTable[p.Value.datatyp].DataType;
                    Int32 expectedLength = m_ConversionTable[p.Value.datatyp].Length
                         * p.Value.count;

                    if ((type != expectedType) || (length != expectedLength))
                    {
                        flags &= ~TisValueFlags.BufferConsistence;
                    }

                    Int32 count = p.Value.count;

                    // Convert Endianess
                    ITisEndianBuffer writeBuffer = ((DebugDevice)this.Device).DebugService.TisServer.CreateEndianBuffer(BitConverter.IsLittleEndian);

                    // Multi-byte types are re-encoded element by element in 2-, 4- or 8-byte
                    // groups, and the result replaces newValues.
                    switch (p.Value.datatyp)
                    {
                        case (Byte)IECDataTypeSyntaxId.Word:
                        case (Byte)IECDataTypeSyntaxId.Int:
                        case (Byte)IECDataTypeSyntaxId.Date:
                        case (Byte)IECDataTypeSyntaxId.S5Time:
                            for (int i = 0; i < count; i++)
                            {
                                writeBuffer.WriteUInt16(le.ReadUInt16());
                            }
                            newValues = writeBuffer.Buffer;
                            break;
                        case (Byte)IECDataTypeSyntaxId.Dword:
                        case (Byte)IECDataTypeSyntaxId.Dint:
                        case (Byte)IECDataTypeSyntaxId.Real:
                        case (Byte)IECDataTypeSyntaxId.TimeOfDay:
                        case (Byte)IECDataTypeSyntaxId.Time:
                            for (int i = 0; i < count; i++)
                            {
                                writeBuffer.WriteUInt32(le.ReadUInt32());
                            }
                            newValues = writeBuffer.Buffer;
                            break;

                        case (Byte)IECDataTypeSyntaxId.TIMER:
                        case (Byte)IECDataTypeSyntaxId.DateAndTime:
                            for (int i = 0; i < count; i++)
                            {
                                writeBuffer.WriteUInt64(le.ReadUInt64());
                            }
                            newValues = writeBuffer.Buffer;
                            break;

                        case (Byte)IECDataTypeSyntaxId.Bool:
                        case (Byte)IECDataTypeSyntaxId.Byte:
                        case (Byte)IECDataTypeSyntaxId.Char:
                        default:
                            // The raw bytes are copied, and advancing by Length-1 and then reading
                            // one byte moves past exactly Length bytes; a 1-byte Bool leaves the
                            // position just after its byte.
                            Array.Copy(le.Buffer, le.Pos, newValues, 0, newValues.Length);
                            le.Pos = le.Pos + (newValues.Length - 1);
                            le.ReadUInt8(); // Padding
                            break;
                    }

                    // Padding check
                    if (((le.Pos % 2) > 0)
                        && (le.Pos < le.Buffer.Length))
                    {
                        le.ReadUInt8(); // Padding
                    }

                    // A byte-wise comparison with the previous raw value; the first differing byte
                    // marks Changed.
                    for (int i = 0; i < newValues.Length; i++)
                    {
                        if (newValues[i] != val.RawValueByteBuffer[i])
                        {
                            flags |= TisValueFlags.Changed;
                            break;
                        }
                    }

                    // Put new values to TIS
                    val.TisValue.Set(newValues);
                    val.Reset();
                }

                // diffs counts values, not bytes, so a value that has both changed flags and
                // changed data adds one.
                if ((flags & TisValueFlags.Changed) != 0)
                {
                    ++diffs;
                }

                // Put new flags to TIS
                val.TisValue.SetFlags(flags);
            }

            return diffs;
        }

        public override void Remove()
        {
            // Requires Installed; the Started bit is cleared here too, so a started job can be
            // removed directly.
            if ((this.JobState & JobState.Installed) == 0)
            {
                throw new DebugServiceException("Job is not installed!");
            }

            // The OAM job is disposed and both the Installed and Started bits are cleared.
            m_OamJob.Dispose();
            m_JobState &= ~(JobState.Installed | JobState.Started);

            JobResultArgs jeArgs = new JobResultArgs();
            jeArgs.Result = JobResult.Removed;
            this.SendJobResult(jeArgs);
        }

        public override void Start()
        {
            // Uses the OAM job created by Install; a failure reports Fatal and leaves Started
            // clear.
            if ((this.JobState & JobState.Started) != 0)
            {
                throw new DebugServiceException("Job is already started!");
            }

            JobResultArgs jeArgs = new JobResultArgs();

            int oamError = this.m_OamJob.Start();
            if (oamError != 0)
            {
                jeArgs.Result = JobResult.Fatal;
                jeArgs.ErrorMessage = this.LogOamError(oamError);
                this.SendJobResult(jeArgs);
                return;
            }

            m_JobState |= JobState.Started;

            jeArgs.Result = JobResult.Started;
            this.SendJobResult(jeArgs);
        }

        public override void Stop()
        {
            // On success Started is cleared and the result sent is JobResult.Removed, while
            // Installed is kept so Start can run again.
            if ((this.JobState & JobState.Started) == 0)
            {
                throw new DebugServiceException("Job is not started!");
            }

            JobResultArgs jeArgs = new JobResultArgs();

            int oamError = this.m_OamJob.Stop();
            if (oamError != 0)
            {
                jeArgs.Result = JobResult.Fatal;
                jeArgs.ErrorMessage = this.LogOamError(oamError);
                this.SendJobResult(jeArgs);
                return;
            }

            m_JobState &= ~JobState.Started;

            jeArgs.Result = JobResult.Removed;
            this.SendJobResult(jeArgs);
        }

        /// <summary>
        /// The Owning device must check for deactivated devices. This is not done here because of 
        /// object dependencies.
        /// </summary>
        public AppendJobResult Append(IDebugDataAddress dataAddress, out IDebugValue debugValue)
        {
            if (this.JobType != (JobType.ReadValues))
            {
                throw new DebugServiceException("Wrong job type!");
            }

            if (dataAddress == null)
            {
                throw new ArgumentNullException("dataAddress");
            }

            debugValue = null;

            DebugDevice device = (DebugDevice)this.Device;

            // JobResult
            AppendJobResult result;

            // Create new value
            DebugValue newValue = new DebugValue();
            ITisValue p = device.DebugService.TisServer.CreateTisValue();
            // Bits are rounded up to whole bytes, e.g. a BitSize of 12 gives 1 plus a remainder of
            // 4, so size is 2.
            Int32 size = (Int32)(dataAddress.Operand.BitSize / 8);
            if ((dataAddress.Operand.BitSize % 8) > 0)
            {
                size++;
            }

            p.Init(TisBufferType.TisBigEndianBuffer, size);
            newValue.Init(p, this, device);
            newValue.DataAddress = dataAddress;

            // Each read entry costs 12 request bytes and 4 + size response bytes. After Init
            // (result 14), an Int of size 2 gives 14 + 4 + 2 = 20; a Bool of size 1 then gives 25,
            // which the next Append first rounds up to 26.
            if (((m_RequestSize + 12) > device.TisCapabilities.iPduSize)
                || ((m_ResultSize + 4 + p.Size) > device.TisCapabilities.iPduSize))
            {
                result = AppendJobResult.TisLimitationError;
                return result;
            }

            m_RequestSize += 12;

            // Keeps each response entry starting at an even offset, matching the padding Read
            // skips.
            if ((m_ResultSize % 2) > 0)
            {
                m_ResultSize++;
            }
            m_ResultSize += (UInt32)(4 + p.Size);

            m_ValueList.Append(newValue);
            debugValue = newValue;

            result = AppendJobResult.Succeeded;
            return result;
        }
        #endregion

        #region IDebugMonitorJob Members
        /// <summary>
        /// The monitor view and the modify view expose the same list instance.
        /// </summary>
        IDebugValueList IDebugMonitorJob.GetValueList()
        {
            return m_ValueList;
        }

        /// <summary>
        /// Property to control the optimization of debug jobs.
        /// At the moment debug jobs cant be optimized - Property has no use
        /// </summary>
        public Siemens.Welrator.Lang.Debug.DOLExternal.MonitoringOptimizationLevel OptimizeLevel
        {
            get
            {
                return Siemens.Welrator.Lang.Debug.DOLExternal.MonitoringOptimizationLevel.Normal;
            }
            set
            {
                // nothing to be done
            }
        }

        /// <summary>
        /// Replacing, cloning and recreating jobs are not supported, and each of these methods
        /// throws.
        /// </summary>
        public void Replace(IDebugMonitorJob cloneJob)
        {
            throw new NotSupportedException();
        }
        #endregion

        #region IDebugModifyJob Members

        /// <summary>
        /// The Owning device must check for deactivated devices. This is not done here because of 
        /// object dependencies.
        /// </summary>
        public AppendJobResult Append(IDebugDataAddress dataAddress, IDebugValue debugValue, out ModifyCollision[] collisions)
        {
            collisions = null;

            if (this.JobType != JobType.WriteValues)
            {
                throw new DebugServiceException("Wrong job type!");
            }

            if (dataAddress == null)
            {
                throw new ArgumentNullException("dataAddress");
            }

            if (debugValue == null)
            {
                throw new ArgumentNullException("debugValue");
            }

            if (m_CheckOverlaps)
            {
                collisions = m_ValueList.CheckCollisions(dataAddress);

                if (m_CheckOverlaps && collisions != null)
                {
                    return AppendJobResult.Collision;
                }
            }

            // Checks the request only; write jobs keep no response size, because the response
            // carries just status bytes.
            if ((m_RequestSize + 12 + 4 + ((DebugValue)debugValue).TisValue.Size) > ((DebugDevice)Device).TisCapabilities.iPduSize)
            {
                return AppendJobResult.TisLimitationError;
            }

            // The size is taken before AttachDataAddress and counted only once the attach
            // succeeds.
            UInt32 requestedSize = (UInt32)(4 + 12 + ((DebugValue)debugValue).TisValue.Size);

            // Init && check
            ((DebugValue)debugValue).Init(this, (DebugDevice)Device);
            // A failed attach returns Undefined and leaves the list and m_RequestSize unchanged,
            // although Init has already run on the value.
            if (!((DebugValue)debugValue).AttachDataAddress(dataAddress))
            {
                return AppendJobResult.Undefined;
            }

            m_RequestSize += requestedSize;
            m_ValueList.Append((DebugValue)debugValue);

            return AppendJobResult.Succeeded;
        }
        #endregion

        #region IDebugModifyJob Members

        IDebugValueList IDebugModifyJob.GetValueList()
        {
            return m_ValueList;
        }

        #endregion

        #region IDebugModifyJob Members


        /// <summary>
        /// When false, Append(dataAddress, debugValue, out collisions) skips CheckCollisions, so
        /// collisions stays null.
        /// </summary>
        public bool CheckOverlaps
        {
            get
            {
                return this.m_CheckOverlaps;
            }
            set
            {
                this.m_CheckOverlaps = value;
            }
        }

        public IDebugModifyJob Clone()
        {
            throw new NotSupportedException();
        }

        public void Recreate()
        {
            throw new NotSupportedException();
        }

        public void Replace(IDebugModifyJob cloneJob)
        {
            throw new NotSupportedException();
        }

        #endregion

        #region internal stuff

        /// <summary>
        /// Read jobs seed both counters with their header sizes (request 12, result 14); write jobs
        /// seed only the request. This must run before Append.
        /// </summary>
        internal override void Init(DebugDevice device, JobType type)
        {
            if (type == JobType.ReadValues)
            {
                m_RequestSize = 12;
                m_ResultSize = 12 + 2;
            }
            else
            {
                m_RequestSize = 12;
            }

            base.Init(device, type);
        }

        /// <summary>
        /// After disposal m_ValueList is null, so Read, Append and CreateRequestBuffer would throw
        /// NullReferenceException.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (this.m_OamJob != null)
                {
                    this.m_OamJob.Dispose();
                }

                if (m_ValueList != null)
                {
                    m_ValueList.Dispose();
                    m_ValueList = null;
                }
            }

            base.Dispose(disposing);
        }

        internal override bool DetachValue(DebugValue val)
        {
            return m_ValueList.Remove(val);
        }
        #endregion

        #region private stuff

        /// <summary>
        /// Break and start-failure messages return without touching m_Buffer or raising a result.
        /// Other messages store the buffer, and any message outside the changed, polled and
        /// completed-since-change kinds is passed on as TisResultAccessError.
        /// </summary>
        private void OnJobResultAsync(OamCallbackMessage message, Int32 Flags, Int32 referenceCount, Byte[] buffer, DateTime timeStamp, TimeSpan elapsedTime, Object oamSource, Object ClientSource)
        {
            TisResultArgs result = new TisResultArgs();

            switch (message)
            {
                case OamCallbackMessage.OamCallbackMessageCyclicBreak:
                case OamCallbackMessage.OamCallbackMessageContinuousBrake:
                case OamCallbackMessage.OamCallbackMessageStartFailed:
                    return;
            }

            if ((message != OamCallbackMessage.OamCallbackMessageContinuousChanged)
                && (message != OamCallbackMessage.OamCallbackMessageContinuousPolled)
                && (message != OamCallbackMessage.OamCallbackMessageCyclicCompletedSinceJobChanged))
            {
                result.Result = TisResult.TisResultAccessError;
            }

            m_Buffer = buffer;

            // Measure CPU jitter
            if (this.Trigger is DebugTrigger)
            {
                TriggerMode mode = ((DebugTrigger)this.Trigger).TriggerMode;
                if ((mode == TriggerMode.TriggerPermanent) || (mode == TriggerMode.TriggerOnceReplace))
                {
                    this.m_JobState |= JobState.Measuring;
                }
            }

            // Forwards to the two-argument OnJobResultAsync overload so that listeners can call
            // Read.
            this.OnJobResultAsync(this, result);
        }

        /// <summary>
        /// Each value gives a 12-byte entry (two fixed bytes and a 10-byte any pointer), which
        /// matches the 12 that both Append overloads add per value. For write jobs, the value data
        /// follows after all pointers.
        /// </summary>
        private Byte[] CreateRequestBuffer()
        {
            ITisEndianBuffer le = ((DebugDevice)this.Device).DebugService.TisServer.CreateEndianBuffer(false);

            foreach (DebugValue val in m_ValueList)
            {
                le.WriteUInt8(18);
                le.WriteUInt8(10);
                S7Any? p = ((DebugDataAddress)val.DataAddress).GetAnyPointer();
                if (p == null)
                {
                    throw new DebugServiceException("Can't get anypointer for address!");
                }

                Byte[] anyPtr = new Byte[10];
                // Count and DB number are written high byte first in two bytes, and Ptr in four
                // bytes, e.g. count 0x0102 becomes 0x01, 0x02.
                anyPtr[0] = p.Value.syntax_id;
                anyPtr[1] = p.Value.datatyp;
                anyPtr[2] = (Byte)(p.Value.count >> 8);
                anyPtr[3] = (Byte)(p.Value.count);
                anyPtr[4] = (Byte)(p.Value.pointer_val.DbNumber >> 8);
                anyPtr[5] = (Byte)(p.Value.pointer_val.DbNumber);
                anyPtr[6] = (Byte)(p.Value.pointer_val.Ptr >> 24);
                anyPtr[7] = (Byte)(p.Value.pointer_val.Ptr >> 16);
                anyPtr[8] = (Byte)(p.Value.pointer_val.Ptr >> 8);
                anyPtr[9] = (Byte)(p.Value.pointer_val.Ptr);
                le.WriteByteArray(anyPtr);
            }

            if (this.JobType == JobType.WriteValues)
            {
                foreach (DebugValue val in m_ValueList)
                {
                    // Each write data block starts at an even offset, padded with one zero byte
                    // when needed.
                    if (le.Pos % 2 > 0)
                    {
                        le.WriteUInt8(0); // Padding
                    }

                    S7Any? p = ((DebugDataAddress)val.DataAddress).GetAnyPointer();
                    if (p == null)
                    {
                        throw new DebugServiceException("Can't get anypointer for address!");
                    }

                    Byte dataType = m_ConversionTable[p.Value.datatyp].DataType;
                    Int32 dataLength = m_ConversionTable[p.Value.datatyp].Length
                         * p.Value.count;

                    // A 4-byte block header (a fixed byte, the PLC type and the 16-bit length)
                    // matches the extra 4 counted by the modify Append; e.g. Int with count 2
                    // writes length 32 and then two 16-bit elements.
                    le.WriteUInt8(255);
                    le.WriteUInt8(dataType);
                    le.WriteUInt16((UInt16)dataLength);

                    Int32 count = p.Value.count;

                    // Convert Endianess
                    ITisEndianBuffer writeBuffer = ((DebugDevice)this.Device).DebugService.TisServer.CreateEndianBuffer(BitConverter.IsLittleEndian);
                    // Reads the value's raw bytes in host order, so each element is re-encoded
                    // into le's byte order.
                    writeBuffer.Buffer = val.RawValueByteBuffer;

                    switch (p.Value.datatyp)
                    {
                        case (Byte)IECDataTypeSyntaxId.Word:
                        case (Byte)IECDataTypeSyntaxId.Int:
                        case (Byte)IECDataTypeSyntaxId.Date:
                        case (Byte)IECDataTypeSyntaxId.S5Time:
                            for (int i = 0; i < count; i++)
                            {
                                le.WriteUInt16(writeBuffer.ReadUInt16());
                            }
                            break;
                        case (Byte)IECDataTypeSyntaxId.Dword:
                        case (Byte)IECDataTypeSyntaxId.Dint:
                        case (Byte)IECDataTypeSyntaxId.Real:
                        case (Byte)IECDataTypeSyntaxId.TimeOfDay:
                        case (Byte)IECDataTypeSyntaxId.Time:
                            for (int i = 0; i < count; i++)
                            {
                                le.WriteUInt32(writeBuffer.ReadUInt32());
                            }
                            break;

                        case (Byte)IECDataTypeSyntaxId.TIMER:
                        case (Byte)IECDataTypeSyntaxId.DateAndTime:
                            for (int i = 0; i < count; i++)
                            {
                                le.WriteUInt64(writeBuffer.ReadUInt64());
                            }
                            break;

                        case (Byte)IECDataTypeSyntaxId.Bool:
                        case (Byte)IECDataTypeSyntaxId.Byte:
                        case (Byte)IECDataTypeSyntaxId.Char:
                        default:
                            // Byte-sized and unmapped types copy the whole raw buffer unchanged.
                            le.WriteByteArray(writeBuffer.Buffer);
                            break;
                    }
                }
            }

            return le.Buffer;
        }

        private IMessageCell LogOamError(int oamError)
        {
            // Logs the OAM error code through the device's feedback context and returns the
            // message cell that callers put into ErrorMessage.
            IDebugFeedbackService service = new DebugFeedbackService(((DebugDevice)this.Device).DebugService.FeedbackContext);
            return service.LogOamError(oamError);
        }
        #endregion
    }
}
