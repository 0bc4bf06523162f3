/*
 * Wraps an ITisValue buffer for one debug operand and exposes it as typed raw values, a formatted
 * display string and, for modify jobs, an input constant written into that buffer. Init or
 * Recreate must run first: they store the job and device, read the mnemonic setting and create the
 * value formatter, and InitInt then sizes the buffer from DataType and copies in any input
 * constant. Every setter clears the m_Formatted flag through Reset, and OutputString re-runs
 * FormatAll lazily, reading RawValueByteBuffer through an endian buffer reader. Failsafe
 * replacement values appended through IFailsafeEntry share this value's job, add their flags to
 * JobFlags and are detached together with it.
 */
using Siemens.Automation.CommonServices;
using Siemens.Automation.DomainModel;
using Siemens.Welrator.Lang.BlockLogic.SplTypeInfo;
using Siemens.Welrator.Lang.FLDiagram.DebugInfo;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Lang.Types.DOLInternal.TypeSystem;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.Platform.DOLExternal.ConstantValueHandling;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;
using Siemens.Welrator.Lang.ValueFormatting;
using Siemens.Welrator.PlcLanguages.TisServer;
using System;
using System.Collections.Generic;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Utilities;
using JobState = Siemens.Welrator.PlcLanguages.PLInterface.PLDebug.JobState;
using DebugJobState = Siemens.Welrator.PlcLanguages.PLInterface.PLDebug.JobState;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.PLDebug
{
    /// <summary>
    /// The type of the value is resolved through a fixed priority chain in DataType, and the
    /// formatted text is cached until a setter calls Reset. The object owns the constant it
    /// deposits in the device's IdentDepository and releases it when it replaces or clears that
    /// constant, when InitInt fails, and on Dispose.
    /// </summary>
    public class DebugValue : IDebugValue, IDisposable, IFailsafeEntry, IDebugMarkValue, ICloneable, IInternalDebugTraceValue, IDebugTraceValue, IDebugValueForSTL, IDebugValueInternal
    {
        /// <summary>
        /// Raw buffer that holds the operand's bytes. The raw value accessors dereference it
        /// without a null check, so it must be set through Init, Recreate or Clone before any of
        /// them is used.
        /// </summary>
        private ITisValue m_TisValue;
        /// <summary>
        /// Result of the most recent Init, Set or DetachJob call on a buffer. The constructor
        /// starts it at Ok, and each later step overwrites it, so it only reflects the last
        /// operation.
        /// </summary>
        private TisResult m_TisResult;
        /// <summary>
        /// Explicit type override set through the DataType setter; when it is non-null it wins over
        /// the address, the input constant and the buffer size.
        /// </summary>
        private TypeClass? m_OperandType;
        /// <summary>
        /// Explicit default format; when it is null, DefaultFormat falls back to the address, then
        /// the input constant, then the formatter.
        /// </summary>
        private Format? m_DefaultFormat;
        private DebugDevice m_Device;
        private DebugJob m_Job;
        private DebugDataAddress m_DataAddress;
        /// <summary>
        /// Cache flag for m_OutputString. Reset clears it and FormatAll sets it only on its last
        /// line, so any early return in FormatAll leaves it false and OutputString formats again on
        /// the next read.
        /// </summary>
        private bool m_Formatted;
        private string m_OutputString;
        private Format? m_OutputFormat;
        private FormatFlags? m_OutputFormatFlags;
        /// <summary>
        /// Constant deposited in m_Device.IdentDepository. It is set by the InputValue setter and
        /// by Recreate, and it is released by the setter, by a failed InitInt and by Dispose.
        /// </summary>
        private IConstant m_InputValue;
        /// <summary>
        /// Stays Invalid until Init reads the mnemonic setting or the Mnemonic setter assigns one.
        /// </summary>
        private Mnemonic m_Mnemonic;

        /// <summary>
        /// Created from m_Mnemonic in Init and in the Mnemonic setter and null before that.
        /// PossibleFormatList returns an empty list in that case, while the last branch of
        /// DefaultFormat and FormatAll call it directly.
        /// </summary>
        private IValueFormatter m_ValueFormatter;
        /// <summary>
        /// Extra values added through IFailsafeEntry.AppendEntry. It is null until the first
        /// append, its flags are ORed into JobFlags, and DetachJob detaches each entry and then
        /// sets the list back to null.
        /// </summary>
        private List<DebugValue> m_FailsafeReplaceList;

        public ITisValue TisValue { get { return m_TisValue; } }

        internal object BindTraceCookie { get; set; }

        /// <summary>
        /// Resolution order: the explicit operand type, then the data address type unless it is
        /// Void, then the input constant's type class, each mapped through HWTypeToBaseType. Only
        /// when none of these applies is the type guessed from the buffer size. For example, with
        /// no address and no input, a 4-byte buffer gives DWord and a 3-byte buffer gives Void.
        /// </summary>
        public TypeClass DataType
        {
            get
            {
                if (m_OperandType != null)
                {
                    return HWOperandTypeMapping.HWTypeToBaseType(m_OperandType.Value);
                }
                if (m_DataAddress != null && m_DataAddress.DataType != TypeClass.Void)
                {
                    return HWOperandTypeMapping.HWTypeToBaseType(m_DataAddress.DataType);
                }
                if (m_InputValue != null)
                {
                    return HWOperandTypeMapping.HWTypeToBaseType(m_InputValue.Type.TypeClass);
                }
                else if (m_TisValue != null)
                {
                    // Only the four plain bit-string widths are recognised from the size alone;
                    // any other size, such as a 12-byte buffer, yields Void.
                    switch (m_TisValue.Size)
                    {
                        case 1: return TypeClass.Byte;
                        case 2: return TypeClass.Word;
                        case 4: return TypeClass.DWord;
                        case 8: return TypeClass.LWord;
                        default: return TypeClass.Void;
                    }
                }
                return TypeClass.Void;
            }

            set
            {
                // Storing the override changes DataType and, with it, OperandWidth, the masking in
                // RawValueUnsignedInteger64 and the formatter's default format, so the cached text
                // is invalidated next.
                m_OperandType = value;
                Reset();
            }
        }

        /// <summary>
        /// Resolution order: the explicit format, then the data address default, then the input
        /// constant's format, and finally the formatter's default for the resolved DataType.
        /// </summary>
        public Format DefaultFormat
        {
            get
            {
                if (m_DefaultFormat != null)
                {
                    return m_DefaultFormat.Value;
                }
                else if (m_DataAddress != null)
                {
                    return m_DataAddress.DefaultFormat;
                }
                else if (m_InputValue != null)
                {
                    return m_InputValue.ConstantFormat;
                }
                return m_ValueFormatter.GetDefaultFormat(DataType);
            }

            set
            {
                m_DefaultFormat = value;
                Reset();
            }
        }

        /// <summary>
        /// A new list is built on each read, so callers may change it without affecting this value.
        /// Without a formatter the list is empty, which also makes OutputFormatValid false.
        /// </summary>
        public IList<Format> PossibleFormatList {
            get
            {
                if (m_ValueFormatter != null)
                {
                    return new List<Format>(m_ValueFormatter.GetPossibleFormats(DataType));
                }
                return new List<Format>();
            }
        }

        /// <summary>
        /// Uses the address range when an address is attached. For an input constant without an
        /// address, only Timer and Counter types get their own ranges, and every other case reports
        /// BitMemoryOperand.
        /// </summary>
        internal OperandRange Range
        {
            get
            {
                if (m_DataAddress != null)
                {
                    return m_DataAddress.Range;
                }
                else if (m_InputValue != null)
                {
                    if (DataType == TypeClass.Timer)
                    {
                        return OperandRange.TimerOperand;
                    }
                    else if (DataType == TypeClass.Counter)
                    {
                        return OperandRange.CounterOperand;
                    }
                }

                return OperandRange.BitMemoryOperand;
            }
        }

        public OperandWidth OperandWidth 
        {
            get
            {
                return DataType.TypeToWidth();
            }
        }

        /// <summary>
        /// Only the mnemonic and the result are set here; the device, job, formatter and buffer
        /// stay null until Init, Recreate or Clone runs.
        /// </summary>
        public DebugValue()
        {
            m_Mnemonic = Mnemonic.Invalid;
            m_TisResult = TisResult.Ok;
        }

        /// <summary>
        /// Returns -1 when there is no buffer. A positive raw age is scaled with integer division
        /// as raw/30 + 1 and capped at 100. Examples: raw 29 gives 1, raw 30 gives 2, raw 3000
        /// gives 101 and is capped to 100. Raw 0 and negative values pass through unchanged.
        /// StatusValid and FormatAll treat a negative result as no data read yet.
        /// </summary>
        public int Age
        {
            get
            {
                int val = -1;
                if (m_TisValue != null)
                {
                    val = m_TisValue.Age;

                }
                
                if (val > 0)
                {
                    // Because the division truncates before the +1, every positive raw age maps to
                    // at least 1, so only a raw age of 0 reports 0.
                    val = val / 30 + 1;
                }
                if (val > 100)
                {
                    return 100;
                }

                return val;
            }
        }

        public int ChangeCounter
        {
            get
            {
                if (m_TisValue != null)
                {
                    return m_TisValue.ChangeCounter;
                }

                return 0;
            }
        }

        /// <summary>
        /// The setter keeps only DebugDataAddress instances; any other IDebugDataAddress
        /// implementation is stored as null by the as-cast.
        /// </summary>
        public IDebugDataAddress DataAddress
        {
            get { return m_DataAddress; }
            set
            {
                m_DataAddress = value as DebugDataAddress;
                Reset();
            }
        }

        /// <summary>
        /// Starts from the buffer's flags reinterpreted as DebugValueJobFlags, then ORs in the
        /// JobFlags of each failsafe replacement. That property includes the replacement's own list
        /// in turn, so flags from nested replacements also reach the result.
        /// </summary>
        public DebugValueJobFlags JobFlags
        {
            get
            {
                DebugValueJobFlags hl = DebugValueJobFlags.None;
                if (m_TisValue != null)
                {
                    hl = (DebugValueJobFlags)m_TisValue.Flags;
                }
                if (m_FailsafeReplaceList != null)
                {
                    foreach (DebugValue dv in m_FailsafeReplaceList)
                    {
                        hl |= dv.JobFlags;
                    }
                }

                return hl;
            }
        }


        public Mnemonic Mnemonic
        {
            get { return m_Mnemonic; }
            set
            {
                m_Mnemonic = value;
                // Dereferences m_Device, so the device must already be set by Init; the new
                // formatter is used by DefaultFormat, PossibleFormatList and the next FormatAll.
                m_ValueFormatter = m_Device.DebugService.ValueFormatterFactory.CreateValueFormatter(m_Mnemonic);
                Reset();
            }
        }

        /// <summary>
        /// The setter ignores the new value when there is no buffer or the buffer's job is in
        /// error. A new constant is deposited before the previous one is released. A null value
        /// only releases and clears the current constant. After a successful deposit, InitInt
        /// writes the constant into the buffer; on success the output is formatted at once,
        /// otherwise the constant is released again and cleared.
        /// </summary>
        public IConstant InputValue
        {
            get
            {
                return m_InputValue;
            }
            set
            {
                // Reset runs before the guard, so the cached text is invalidated even when the new
                // value is then ignored.
                Reset();

                if (m_TisValue == null || (m_TisValue.Job != null && m_TisValue.Job.State == JobState.InError))
                {
                    return;
                }

                IConstant previousValue = m_InputValue;
                if (value != null)
                {
                    // Depositing may hand back something that is not an IConstant. In that case
                    // m_InputValue becomes null, the previous constant is still released, and the
                    // method returns without calling InitInt.
                    m_InputValue = m_Device.IdentDepository.DepositIdent(value) as IConstant;
                    if (previousValue != null)
                    {
                        m_Device.IdentDepository.ReleaseIdent(previousValue);
                    }
                    if (m_InputValue == null)
                    {
                        return;
                    }
                }
                else
                {
                    if (previousValue != null)
                    {
                        m_Device.IdentDepository.ReleaseIdent(previousValue);
                    }
                    m_InputValue = null;
                    return;
                }

                // InitInt re-initialises the buffer for the resolved type and copies the constant
                // into it; formatting straight away refreshes m_OutputString and sets m_Formatted.
                if (InitInt())
                {
                    FormatAll();
                }
                else
                {
                    m_Device.IdentDepository.ReleaseIdent(m_InputValue);
                    m_InputValue = null;
                }
            }
        }

        /// <summary>
        /// Formats lazily: the first read after any Reset runs FormatAll, and later reads return
        /// the cached string until the next setter call.
        /// </summary>
        public string OutputString
        {
            get
            {
                if (!m_Formatted)
                {
                    FormatAll();
                }
                return m_OutputString;
            }
        }

        /// <summary>
        /// True only when the effective OutputFormat, with its fallback to DefaultFormat, is one of
        /// the formats the formatter offers for the current DataType.
        /// </summary>
        public bool OutputFormatValid
        {
            get
            {
                return PossibleFormatList.Contains(OutputFormat);
            }
        }

        public Format OutputFormat
        {
            get
            {
                // An explicit format equal to ConstantValueFormatUndefined counts as unset, so the
                // getter falls back to DefaultFormat in the same way as for null.
                return (m_OutputFormat != null && m_OutputFormat.Value != Format.ConstantValueFormatUndefined) ? m_OutputFormat.Value : DefaultFormat;
            }

            set
            {
                m_OutputFormat = value;

                Reset();
            }
        }

        public FormatFlags OutputFormatFlags
        {
            get
            {
                // Reports zero, meaning no flags, until a value has been assigned.
                return m_OutputFormatFlags == null ? (FormatFlags)0 : m_OutputFormatFlags.Value;
            }

            set
            {
                m_OutputFormatFlags = value;

                Reset();
            }
        }

        public double RawValueDouble
        {
            get
            {
                int count;
                TisValueFlags TisValueFlags;
                // The element count and value flags returned by the buffer are discarded; only the
                // number is used.
                double val = m_TisValue.GetReal64(out count, out TisValueFlags);
                return val;
            }
            set
            {
                Reset();

                // Writing is refused with DebugServiceException while the job is InError or still
                // Created. A value without any job passes this check.
                if (m_Job != null && (m_Job.JobState == DebugJobState.InError || m_Job.JobState == DebugJobState.Created))
                {
                    throw new DebugServiceException("Wrong job state");
                }

                // Only 4-byte and 8-byte buffers accept a floating-point write. A 4-byte buffer
                // receives the value narrowed to float, and any other size keeps
                // InvalidOperationForDataType. Every non-Ok result, including that one, is
                // reported as ArgumentOutOfRangeException.
                TisResult result = TisResult.InvalidOperationForDataType;
                if (m_TisValue.Size == 4)
                {
                    result = m_TisValue.Set((float)value);
                }
                else if (m_TisValue.Size == 8)
                {
                    result = m_TisValue.Set(value);
                }

                if (result != TisResult.Ok)
                {
                    throw new ArgumentOutOfRangeException("value");
                }
            }
        }

        public int RawValueInteger
        {
            get
            {
                // Reads through RawValueInteger64, so a status bit on the address is extracted
                // here as well.
                return (int)RawValueInteger64;
            }
            set
            {
                Reset();

                if (m_Job != null && (m_Job.JobState == DebugJobState.InError || m_Job.JobState == DebugJobState.Created))
                {
                    throw new DebugServiceException("Wrong job state");
                }

                // The result check treats any failure from the buffer, whether range or type, as
                // ArgumentOutOfRangeException; the same pattern applies to every raw value setter
                // below.
                TisResult result = m_TisValue.Set(value);

                if (result != TisResult.Ok)
                {
                    throw new ArgumentOutOfRangeException("value");
                }
            }
        }

        public uint RawValueUnsignedInteger
        {
            get
            {
                // Reads through RawValueUnsignedInteger64, so the status-bit extraction and the
                // width masking apply before the cast.
                return (uint)RawValueUnsignedInteger64;
            }
            set
            {
                Reset();

                if (m_Job != null && (m_Job.JobState == DebugJobState.InError || m_Job.JobState == DebugJobState.Created))
                {
                    throw new DebugServiceException("Wrong job state");
                }

                TisResult result = m_TisValue.Set(value);

                if (result != TisResult.Ok)
                {
                    throw new ArgumentOutOfRangeException("value");
                }
            }
        }

        public long RawValueInteger64
        {
            get
            {
                int count;
                TisValueFlags TisValueFlags;
                long val = m_TisValue.GetInt64(out count, out TisValueFlags);

                // When the address names a status bit, only that single bit is returned. Example:
                // raw 0b0100 with StatusBit 2 gives (4 >> 2) & 1 = 1.
                if (m_DataAddress != null)
                {
                    if (m_DataAddress.StatusBit != null)
                    {
                        val = (val >> m_DataAddress.StatusBit.Value) & 1;
                    }
                }

                return val;
            }
            set
            {
                Reset();

                if (m_Job != null && (m_Job.JobState == DebugJobState.InError || m_Job.JobState == DebugJobState.Created))
                {
                    throw new DebugServiceException("Wrong job state");
                }

                TisResult result = m_TisValue.Set(value);

                if (result != TisResult.Ok)
                {
                    throw new ArgumentOutOfRangeException("value");
                }
            }
        }

        public ulong RawValueUnsignedInteger64
        {
            get
            {
                int count;
                TisValueFlags TisValueFlags;
                ulong val = m_TisValue.GetUInt64(out count, out TisValueFlags);

                // Unlike the signed getter, the unsigned value is also masked to the operand width
                // derived from DataType, and only when an address is attached. Example: raw 0x1234
                // for a Byte type gives 0x34. Widths other than 8, 16 and 32 keep all 64 bits.
                if (m_DataAddress != null)
                {
                    if (m_DataAddress.StatusBit != null)
                    {
                        val = (val >> m_DataAddress.StatusBit.Value) & 1;
                    }
                    ulong mask = ulong.MaxValue;
                    switch (OperandWidth)
                    {
                        case OperandWidth.Width8:
                            mask = 0xFF;
                            break;
                        case OperandWidth.Width16:
                            mask = 0xFFFF;
                            break;
                        case OperandWidth.Width32:
                            mask = 0xFFFFFFFF;
                            break;
                        default:
                            break;
                    }
                    val = val & mask;
                }

                return val;
            }
            set
            {
                Reset();

                if (m_Job != null && (m_Job.JobState == DebugJobState.InError || m_Job.JobState == DebugJobState.Created))
                {
                    throw new DebugServiceException("Wrong job state");
                }

                TisResult result = m_TisValue.Set(value);

                if (result != TisResult.Ok)
                {
                    throw new ArgumentOutOfRangeException("value");
                }
            }
        }

        /// <summary>
        /// Decodes a 12-byte buffer: bytes 0-1 hold the year, bytes 2-7 hold month, day, weekday,
        /// hours, minutes and seconds, and bytes 8-11 hold the nanoseconds. Any other buffer size
        /// returns a default struct.
        /// </summary>
        public S7DateLTime RawValueDateTimeLong
        {
            get
            {
                if (m_TisValue.Size == 12)
                {
                    int count;
                    TisValueFlags flags;
                    byte[] buf = m_TisValue.GetBuffer(out count, out flags);
                    S7DateLTime val = new S7DateLTime();
                    val.month = buf[2];
                    val.day = buf[3];
                    val.weekday = buf[4];
                    val.hours = buf[5];
                    val.minutes = buf[6];
                    val.seconds = buf[7];

                    // Only the year and nanosecond fields depend on byte order, and big-endian is
                    // used unless the address says little-endian. Example: year bytes 0x01, 0x02
                    // read as 0x0102 big-endian and as 0x0201 little-endian.
                    if (m_DataAddress != null && m_DataAddress.IsLittleEndian == true)
                    {
                        val.year = (UInt16)((buf[1] << 8) | buf[0]);
                        val.nanoseconds = ((UInt32)buf[11]) << 24 | ((UInt32)buf[10]) << 16 | ((UInt32)(buf[9])) << 8 | (UInt32)buf[8];
                    }
                    else
                    {
                        val.year = (UInt16)((buf[0] << 8) | buf[1]);
                        val.nanoseconds = ((UInt32)buf[8]) << 24 | ((UInt32)buf[9]) << 16 | ((UInt32)(buf[10])) << 8 | (UInt32)buf[11];
                    }

                    return val;
                }
                else
                {
                    return new S7DateLTime();
                }
            }
            set
            {
                Reset();

                if (m_Job != null && (m_Job.JobState == DebugJobState.InError || m_Job.JobState == DebugJobState.Created))
                {
                    throw new DebugServiceException("Wrong job state");
                }

                // Builds the same 12-byte layout the getter reads and InitInt's DTL case writes,
                // so a round trip through set and get keeps every field.
                byte[] val = new byte[12];
                if (m_DataAddress != null && m_DataAddress.IsLittleEndian == true)
                {
                    val[0] = (byte)(value.year);
                    val[1] = (byte)(value.year >> 8);
                    val[8] = (byte)value.nanoseconds;
                    val[9] = (byte)(value.nanoseconds >> 8);
                    val[10] = (byte)(value.nanoseconds >> 16);
                    val[11] = (byte)(value.nanoseconds >> 24);
                }
                else
                {
                    val[0] = (byte)(value.year >> 8);
                    val[1] = (byte)(value.year);
                    val[8] = (byte)(value.nanoseconds >> 24);
                    val[9] = (byte)(value.nanoseconds >> 16);
                    val[10] = (byte)(value.nanoseconds >> 8);
                    val[11] = (byte)value.nanoseconds;
                }
                val[2] = value.month;
                val[3] = value.day;
                val[4] = value.weekday;
                val[5] = value.hours;
                val[6] = value.minutes;
                val[7] = value.seconds;

                TisResult result = m_TisValue.Set(val);

                if (result != TisResult.Ok)
                {
                    throw new ArgumentOutOfRangeException("value");
                }
            }
        }

        public byte[] RawValueByteBuffer
        {
            get
            {
                // Returns null when there is no buffer or its size is not positive. Callers such
                // as CompareValues, Recreate and IsFitForDataAddress read .Length on the result
                // directly.
                if (m_TisValue == null || m_TisValue.Size <= 0)
                {
                    return null;
                }
                
                int count;
                TisValueFlags flags;
                byte[] buf = m_TisValue.GetBuffer(out count, out flags);

                if (m_DataAddress != null)
                {
                    // With a status bit on the address, the bytes are replaced by the extracted
                    // bit: every byte is zeroed and the bit goes into the last byte. Example: a
                    // 2-byte buffer whose selected bit is set becomes {0, 1}.
                    if (m_DataAddress.StatusBit != null)
                    {
                        int val = RawValueInteger;
                        for (int i = 0; i < buf.Length; i++)
                        {
                            buf[i] = 0;
                        }
                        buf[buf.Length - 1] = (byte)val;
                    }
                }
                return buf;
            }
            set
            {
                Reset();

                if (m_Job != null && (m_Job.JobState == DebugJobState.InError || m_Job.JobState == DebugJobState.Created))
                {
                    throw new DebugServiceException("Wrong job state");
                }

                TisResult result = m_TisValue.Set(value);

                if (result != TisResult.Ok)
                {
                    throw new ArgumentOutOfRangeException("value");
                }
            }
        }

        /// <summary>
        /// Succeeds only on a value that has an address but no job and no buffer yet; otherwise it
        /// returns FailedTisValueError. The job is cast to DebugModifyJob, so any other job type
        /// throws InvalidCastException. The job is remembered only when Append reports Ok.
        /// </summary>
        public AppendJobResult AppendJob(IDebugJob job, out ModifyCollision[] collisions)
        {
            collisions = null;
            if (m_DataAddress == null || m_Job != null || m_TisValue != null)
            {
                return AppendJobResult.FailedTisValueError;
            }

            AppendJobResult res = ((DebugModifyJob)job).Append(m_DataAddress, this, out collisions);

            if ( res == AppendJobResult.Ok)
            {
                m_Job = job as DebugJob;
            }

            return res;
        }

        public bool AttachDataAddress(IDebugDataAddress address)
        {
            // The cache flag is cleared even when the method then rejects the address.
            m_Formatted = false;
            if (address == null)
            {
                return false;
            }

            // A non-null message means the current buffer contents do not fit the address. The
            // check reads m_TisValue, so a buffer must already exist.
            if (IsFitForDataAddress(address) != null)
            {
                return false;
            }

            // The address is stored before InitInt runs. If InitInt then fails the method returns
            // false, but the address stays attached.
            DataAddress = address;
            if (InitInt())
            {
                FormatAll();
                return true;
            }
            return false;
        }

        /// <summary>
        /// Needs both a job and a buffer. When failsafe replacements exist, only their buffers are
        /// detached here; Ok and DataValueIsNotAttached both count as success. This value leaves
        /// the job only if every replacement succeeded, and m_TisResult ends up holding the last
        /// replacement's result.
        /// </summary>
        public bool DetachJob()
        {
            if (m_Job == null || m_TisValue == null)
            {
                return false;
            }
            
            //failsafe detach
            if (m_FailsafeReplaceList != null && m_FailsafeReplaceList.Count > 0)
            {
                bool detachResult = true;

                foreach (DebugValue dv in m_FailsafeReplaceList)
                {
                    m_TisResult = dv.TisValue.DetachJob();
                    if (m_TisResult != TisResult.Ok && m_TisResult != TisResult.DataValueIsNotAttached)
                    {
                        detachResult = false;
                    }
                }
                if (detachResult)
                {
                    m_FailsafeReplaceList = null;
                    m_Job.DetachValue(this);
                    m_Job = null;
                    return true;
                }
                // detachResult is false at this point, so the job and the replacement list are
                // kept.
                return detachResult;
            }
            m_TisResult = m_TisValue.DetachJob();

            // DataValueIsNotAttached is accepted, so detaching a buffer that was never attached
            // still removes this value from the job.
            if ((m_TisResult == TisResult.Ok) || (m_TisResult == TisResult.DataValueIsNotAttached))
            {
                m_Job.DetachValue(this);
                m_Job = null;    
                return true;
            }
            else
            {
                return false;
            }
        }

        public void InvalidateJobFlag()
        {
        }

        /// <summary>
        /// Returns null when the value fits and a logged feedback message otherwise. The address
        /// must be a DebugDataAddress and m_TisValue must be set. The branches are tested in order
        /// and the first match decides, so the earlier signed-decimal and real-number checks take
        /// priority over the later type-mismatch rules.
        /// </summary>
        public IMessageCell IsFitForDataAddress(IDebugDataAddress address)
        {
            if (address == null)
            {
                throw new ArgumentNullException("address");
            }

            DebugDataAddress da = address as DebugDataAddress;
			
            // A register address fits whenever the sizes agree. Example: a 32-bit register operand
            // fits a 4-byte buffer without any range check.
            if ((da.Register != RegisterMask.NoRegister) && (m_TisValue.Size == address.Operand.BitSize / 8))
            {
                return null;
            }

            ITisDataAddress tisDataAddress = da.GetTisDataAddressModify();

            bool fit = false;

            // The format that picks this branch comes from the input constant when there is one,
            // and from the output format otherwise.
            if (InputValue != null ? InputValue.ConstantFormat == Format.SignedIntegerDecimalFormat : OutputFormat == Format.SignedIntegerDecimalFormat)
            {
                // Only 1, 2, 4 or 8-byte buffers are range-checked here; any other length leaves
                // fit false.
                if (RawValueByteBuffer.Length == 1 || RawValueByteBuffer.Length == 2 || RawValueByteBuffer.Length == 4 || RawValueByteBuffer.Length == 8)
                {
                    long lval = RawValueInteger64;
                    switch (tisDataAddress.Width)
                    {
                        case Width.Width1: fit = 0 <= lval && lval <= 1; break;
                        // Each width accepts the union of its signed and unsigned ranges. Example:
                        // Width8 accepts -128 through 255, so both 200 and -100 fit.
                        case Width.Width8: fit = sbyte.MinValue <= lval && lval <= byte.MaxValue; break;
                        case Width.Width16: fit = short.MinValue <= lval && lval <= ushort.MaxValue; break;
                        case Width.Width32: fit = int.MinValue <= lval && lval <= uint.MaxValue; break;
                        default: fit = m_TisValue.IsFitForDataAddress(tisDataAddress); break;
                    }
                }
            }
            else if (m_TisValue.BufferType == TisBufferType.Lreal && tisDataAddress.Width == Width.Width64)
            {
                fit = true;
            }
            else if (m_TisValue.BufferType == TisBufferType.Lreal && tisDataAddress.Width == Width.Width32 && float.MinValue <= RawValueDouble && RawValueDouble <= float.MaxValue)
            {
                fit = true;
            }
            else if (da.DataType == TypeClass.String && m_TisValue.BufferType != TisBufferType.String)
            {
                // Needs a string constant, a byte-wide address and room for the 2 header bytes.
                // Example: a 10-byte buffer needs Count of at least 12.
                if (InputValue.ConstantValue != null && InputValue.ConstantValue.DataType == TypeClass.String)
                {
                    if (InputValue.ConstantValue.StringVal != null && tisDataAddress.Width == Width.Width8 && tisDataAddress.Count >= m_TisValue.Size + 2)
                    {
                        fit = true;
                    }
                }
            }
            else if (da.DataType == TypeClass.WString && m_TisValue.BufferType != TisBufferType.Wstring)
            {
                if (InputValue.ConstantValue != null && InputValue.ConstantValue.DataType == TypeClass.WString)
                {
                    // Count is in 16-bit elements, so it is doubled and compared with the size
                    // plus 4 header bytes. Example: a 20-byte buffer needs Count of at least 12.
                    if (InputValue.ConstantValue.StringVal != null && tisDataAddress.Width == Width.Width16 && tisDataAddress.Count * 2 >= m_TisValue.Size + 4)
                    {
                        fit = true;
                    }
                }
            }
            else if (da.DataType == TypeClass.DT && DataType != TypeClass.DT)
            {
                fit = false;
            }
            else if (da.DataType == TypeClass.DTL && DataType != TypeClass.DTL)
            {
                fit = false;
            }
            else if (DataType == TypeClass.DTL && da.DataType != TypeClass.DTL)
            {
                fit = false;
            }
            else if (DataType == TypeClass.String && da.DataType != TypeClass.String && da.DataType != TypeClass.WString)
            {
                // The monitored text length is the buffer size minus the 2-byte header, and it
                // must be between 1 and the address size. Example: a 6-byte buffer gives 4, which
                // fits when da.Size is at least 4.
                int monitorLength = m_TisValue.Size - 2;
                if (monitorLength > 0 && monitorLength <= da.Size)
                {
                    fit = true;
                }
                else
                {
                    fit = false;
                }
            }
            else if (DataType == TypeClass.WString && da.DataType != TypeClass.String && da.DataType != TypeClass.WString)
            {
                // Same rule with a 4-byte header. Example: a 12-byte buffer gives 8.
                int monitorLength = m_TisValue.Size - 4;
                if (monitorLength > 0 && monitorLength <= da.Size)
                {
                    fit = true;
                }
                else
                {
                    fit = false;
                }
            }
            else if (DataType == TypeClass.DT && da.DataType != TypeClass.DT)
            {
                fit = false;
            }

            else if ((da.DataType == TypeClass.AnyPointer || da.DataType == TypeClass.Variant) &&
                 (DataType != TypeClass.AnyPointer && DataType != TypeClass.Variant))
            {
                fit = false;
            }
            else if (da.DataType == TypeClass.Pointer && DataType != TypeClass.Pointer && DataType != TypeClass.AreaPointer)
            {
                fit = false;
            }
            else
            {
                // Every combination not handled above is decided by the buffer's own fit check.
                fit = m_TisValue.IsFitForDataAddress(tisDataAddress);
            }
            if (fit)
            {
                return null;
            }
            else
            {
                // The failure is logged as a message through the address's device and returned to
                // the caller as the reason.
                return da.Device.DebugService.FeedbackContext.Log("FeedbackBlocklogic", "BL_DEBUG_VALUE_RANGE", DisplayStrategy.Message);
            }
        }

        /// <summary>
        /// Both values need a raw buffer, because RawValueByteBuffer is null without one. When
        /// either buffer is longer than 8 bytes, the values are ordered by length first and then
        /// byte by byte: lengths 10 and 12 give -2. Shorter values are compared through
        /// RawValueInteger64, giving -1, 0 or 1.
        /// </summary>
        public int CompareValues(IDebugValue val)
        {
            if (val == null)
            {
                throw new ArgumentNullException("val");
            }
            int retVal = 0;

            //compare raw values.
            //when the value is an array compare one-by-one.
            if (RawValueByteBuffer.Length > 8 || val.RawValueByteBuffer.Length > 8)
            {
                // Returns the raw length difference rather than -1 or 1, so callers must test only
                // the sign.
                retVal = RawValueByteBuffer.Length - val.RawValueByteBuffer.Length;

                if (retVal != 0)
                {
                    return retVal;
                }

                for (int i = 0; i < RawValueByteBuffer.Length; i++)
                {
                    // Bytes are unsigned, so the difference ranges from -255 to 255. Example: 0x10
                    // against 0x20 gives -16.
                    retVal = RawValueByteBuffer[i] - val.RawValueByteBuffer[i];
                    if (retVal != 0)
                    {
                        return retVal;
                    }
                }
            }
            else
            {
                // Short buffers go through RawValueInteger64, so a status bit on either address
                // reduces the comparison to that single bit.
                retVal = RawValueInteger64.CompareTo(val.RawValueInteger64);
            }

            return retVal;
        }

        /// <summary>
        /// True only when data has been read (Age not negative), the reading succeeded, and one of
        /// the three access results is set. A denied access or a connection error also counts, so a
        /// valid status means the access produced a result, not that the value itself is usable.
        /// </summary>
        public bool StatusValid
        {
            get
            {
                // Provider has valid data
                bool b = this.Age >= 0;

                b = b && (JobFlags.HasFlag(DebugValueJobFlags.JobReadingSucceeded));

                b = b && (
                    JobFlags.HasFlag(DebugValueJobFlags.AccessResultOk)
                    || JobFlags.HasFlag(DebugValueJobFlags.AccessResultDenied)
                    || JobFlags.HasFlag(DebugValueJobFlags.AccessResultConnectionError)
                    );
                return b;
            }
        }

        #region IFailsafeEntry Members

        IOperand IFailsafeEntry.Address
        {
            get { return m_DataAddress.Operand; }
        }

        /// <summary>
        /// Works only under a modify job. It creates an address and a value through the device and
        /// rejects the pair when the address does not fit the job type or the value does not fit
        /// the address. The new value gets this job and device through Init, and only the
        /// AttachDataAddress call made after Init decides the result. On success the value joins
        /// m_FailsafeReplaceList.
        /// </summary>
        bool IFailsafeEntry.AppendEntry(IOperand address, IConstant value, object location)
        {
            DebugModifyJob job = m_Job as DebugModifyJob;

            if (job == null)
            {
                return false;
            }

            DebugDataAddress da = (DebugDataAddress)m_Device.CreateDataAddress(address);
            DebugValue dv = (DebugValue)m_Device.CreateDebugValue(value);

            if (da.IsFitForJob(job.JobType, false) != null || dv.IsFitForDataAddress(da) != null)
            {
                return false;
            }

            // This first attach runs before Init has set the device and formatter, and its result
            // is not checked.
            dv.AttachDataAddress(da);

            dv.Init(job, m_Device);

            if (!dv.AttachDataAddress(da))
            {
                return false;
            }

            if (m_FailsafeReplaceList == null)
            {
                m_FailsafeReplaceList = new List<DebugValue>();
            }

            m_FailsafeReplaceList.Add(dv);
            return true;
        }

        object IFailsafeEntry.Location
        {
            get
            {
                return m_DataAddress.Location;
            }
        }

        /// <summary>
        /// Returns an array copy, so callers cannot change the list; it is null when nothing has
        /// been appended.
        /// </summary>
        IFailsafeEntry[] IFailsafeEntry.ReplaceList
        {
            get 
            {
                if (m_FailsafeReplaceList != null)
                {
                    IFailsafeEntry[] replValue = m_FailsafeReplaceList.ToArray();
                    return replValue;
                }
                return null;
            }
        }

        IConstant IFailsafeEntry.Value
        {
            get 
            {
                return m_InputValue;
            }
        }

        #endregion IFailsafeEntry Members

        #region IDebugMarkValue Members

        string IDebugMarkValue.AddressString
        {
            get { return m_DataAddress.AbsDispString; }
        }

        /// <summary>
        /// Reads the job from the buffer, not from m_Job, so a mark value created without a job
        /// reports Undefined.
        /// </summary>
        JobType IDebugMarkValue.JobType
        {
            get
            {
                if (m_TisValue != null && m_TisValue.Job != null)
                {
                    return m_TisValue.Job.JobType;
                }
                return JobType.Undefined;
            }
        }

        #endregion IDebugMarkValue Members

        #region IDisposable Members

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// The deposited constant is released only on an explicit Dispose and only when a device
        /// with a depository is available.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing && m_InputValue != null && m_Device != null && m_Device.IdentDepository != null)
            {
                m_Device.IdentDepository.ReleaseIdent(m_InputValue);
                m_InputValue = null;
            }
        }

        #endregion IDisposable Members

        #region ICloneable Members

        /// <summary>
        /// The copy is created by the device from the current buffer bytes. Only DataAddress is
        /// assigned afterwards, and it is the same address object, so the input constant, formats
        /// and replacement list are not carried over here.
        /// </summary>
        object ICloneable.Clone()
        {
            int count;
            TisValueFlags flags;
            IDebugValue retVal = m_Device.CreateDebugValue(m_TisValue.GetBuffer(out count, out flags));
            DebugValue retValue = retVal as DebugValue;
            if (retValue != null)
            {
                retValue.DataAddress = DataAddress;
            }

            return retVal;
        }

        #endregion ICloneable Members

        /// <summary>
        /// Reading OutputString here can trigger FormatAll when the cache is stale.
        /// </summary>
        public override string ToString()
        {
            string retVal = String.Empty;

            if (m_DataAddress != null)
            {
                if (m_DataAddress.Register != RegisterMask.NoRegister)
                {
                    retVal += String.Format("{0} ", m_DataAddress.Register.ToString());
                }
                else
                {
                    retVal += m_DataAddress.ToString();
                }

                retVal += " ,";
            }

            retVal += String.Format("Out = {0}, ", OutputString != null ? OutputString : "NULL");

            if (InputValue != null)
            {
                retVal += String.Format("In = {0}, ", InputValue.Display());
            }

            retVal += String.Format("Format = {0} ({1}), OutputValid = {2}, Age = {3}, Flags = {4}",
                OutputFormat,
                OutputFormatFlags,
                OutputFormatValid,
                Age,
                JobFlags);

            retVal += ", {" + this.GetType().ToString() + "}";

            return retVal;
        }

        /// <summary>
        /// Sets the job, device, mnemonic and formatter but leaves the buffer untouched. The
        /// mnemonic is read from the application settings as an int and cast, and the method always
        /// returns true.
        /// </summary>
        internal bool Init(DebugJob job, DebugDevice device)
        {
            m_Job = job;
            m_Device = device;
            m_Mnemonic = (Mnemonic)device.DebugService.SettingsService.GetValue<int>("General/Application/Mnemonic");
            m_ValueFormatter = m_Device.DebugService.ValueFormatterFactory.CreateValueFormatter(m_Mnemonic);

            return true;
        }

        internal bool Init(ITisValue val, DebugJob job, DebugDevice device)
        {
            Init(job, device);
            m_TisValue = val;
            // InitInt sizes the new buffer from the resolved DataType and writes any input
            // constant already present.
            return InitInt();
        }

        internal void InitMarkValue(ITisValue val, DebugDevice device)
        {
            // A mark value has no job, so JobType and the job-state checks in the raw setters see
            // none.
            Init(val, null, device);
            
            DebugDataAddress da = new DebugDataAddress(device);
            // The address is rebuilt from the buffer's own data address before being assigned,
            // which also invalidates the cached text.
            da.Recreate(val.DataAddress);

            DataAddress = da;
        }

        internal bool Recreate(ITisValue val, DebugJob job)
        {
            // Init runs before the null check, so the job, device and formatter are replaced even
            // when false is returned.
            Init(job, job.Device as DebugDevice);
            DebugDataAddress da = new DebugDataAddress(m_Device);

            if (val == null)
            {
                return false;
            }

            if (da.Recreate(val.DataAddress))
            {
                DataAddress = da;
                m_TisValue = val;
                IInitInfo initInfo = ((IParseConstants)m_Device.DebugService.OnlineSupport).CreateInitInfo();
                // Lengths 1, 2, 4 and 8 are passed as one 64-bit number; every other length, such
                // as a 12-byte DTL or a 3-byte buffer, is passed as raw bytes. For example, a
                // 4-byte DWord buffer goes through Value64, while a 12-byte one goes through
                // StringVal.
                if (RawValueByteBuffer.Length > 8 || RawValueByteBuffer.Length == 3 ||
                    RawValueByteBuffer.Length == 5 || RawValueByteBuffer.Length == 6 ||
                    RawValueByteBuffer.Length == 7)
                {
                    initInfo.StringVal = RawValueByteBuffer;
                }
                else
                {
                    initInfo.Value64 = RawValueUnsignedInteger64;
                }
                initInfo.DataType = DataType;
                // OutputString formats afresh here because the DataAddress setter cleared the
                // cache. The constant is parsed from that text together with the init info, so it
                // reflects the value currently in the buffer.
                m_InputValue = m_Device.IdentDepository.DepositConstant(OutputString, initInfo, OutputFormatFlags);
            }
            else
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Builds a new value on the given buffer and job, attaches the same address and replays
        /// each failsafe entry. It returns null as soon as the attach or any replay fails.
        /// </summary>
        internal DebugValue Clone(ITisValue tisValue, DebugJob cloneJob)
        {
            DebugValue dv = new DebugValue();
            dv.Init(tisValue, cloneJob, m_Device);

            if (!dv.AttachDataAddress(m_DataAddress))
            {
                return null;
            }

            IFailsafeEntry[] replaceList = ((IFailsafeEntry)this).ReplaceList;
            if (replaceList != null)
            {
                foreach (IFailsafeEntry ent in replaceList)
                {
                    if (!((IFailsafeEntry)dv).AppendEntry(ent.Address, ent.Value, ent.Location))
                    {
                        return null;
                    }
                }
            }
            return dv;
        }

        /// <summary>
        /// Only the cache flag is cleared; the next OutputString read rebuilds the text.
        /// </summary>
        public void Reset()
        {
            m_Formatted = false;
        }

        /// <summary>
        /// Returns false when there is no buffer, and returns true without touching it when there
        /// is neither an input constant nor an address. Otherwise the buffer is sized for the
        /// resolved type and, if a constant exists, filled from it. Any failing Init or Set makes
        /// it return false.
        /// </summary>
        private bool InitInt()
        {
            if (m_TisValue == null)
            {
                return false;
            }

            TypeClass globalType = this.DataType;

            if (m_InputValue == null && m_DataAddress == null)
            {
                return true;
            }

            if (m_InputValue != null)
            {
                // A real constant is matched to a single-element address of 32 or 64 bits.
                // Example: an LReal constant written to a 32-bit address initialises a Real
                // buffer.
                if (m_InputValue.Type.TypeClass == TypeClass.LReal ||
                    m_InputValue.Type.TypeClass == TypeClass.Real)
                {
                    if (m_DataAddress != null && m_DataAddress.TisDataAddress != null)
                    {
                        if (m_DataAddress.TisDataAddress.Width == Width.Width32 &&
                            m_DataAddress.TisDataAddress.Count == 1)
                        {
                            globalType = TypeClass.Real;
                        }

                        if (m_DataAddress.TisDataAddress.Width == Width.Width64 &&
                            m_DataAddress.TisDataAddress.Count == 1)
                        {
                            globalType = TypeClass.LReal;
                        }
                    }
                }
            }

            switch (globalType)
            {
                case TypeClass.AnyPointer:
                case TypeClass.Variant:

                    // Any and Variant values use a 10-byte buffer.
                    m_TisResult = m_TisValue.Init(TisBufferType.Byte, 10);
                    if (m_TisResult != TisResult.Ok)
                    {
                        return false;
                    }

                    if (m_InputValue == null)
                    {
                        return true;
                    }
                    else if (m_InputValue.Type.TypeClass == TypeClass.AnyPointer ||
                        m_InputValue.Type.TypeClass == TypeClass.Variant)
                    {
                        // Layout of the 10 bytes: syntax id, data type, a 2-byte count, a 2-byte
                        // DB number and a 4-byte pointer, all multi-byte fields most significant
                        // byte first.
                        S7Any anyVal = m_InputValue.ConstantValue.AnyVal;
                        byte[] anyBuf = new byte[10];
                        anyBuf[0] = anyVal.syntax_id;
                        anyBuf[1] = anyVal.datatyp;
                        anyBuf[2] = (byte)(anyVal.count >> 8);
                        anyBuf[3] = (byte)(anyVal.count);
                        anyBuf[4] = (byte)(anyVal.pointer_val.DbNumber >> 8);
                        anyBuf[5] = (byte)(anyVal.pointer_val.DbNumber);
                        anyBuf[6] = (byte)(anyVal.pointer_val.Ptr >> 24);
                        anyBuf[7] = (byte)(anyVal.pointer_val.Ptr >> 16);
                        anyBuf[8] = (byte)(anyVal.pointer_val.Ptr >> 8);
                        anyBuf[9] = (byte)(anyVal.pointer_val.Ptr);
                        m_TisResult = m_TisValue.Set(anyBuf);
                        if (m_TisResult != TisResult.Ok)
                        {
                            return false;
                        }
                    }
                    else if (m_InputValue.Type.TypeClass == TypeClass.String && m_InputValue.ConstantValue.StringVal.Length == 10)
                    {
                        m_TisResult = m_TisValue.Set(m_InputValue.ConstantValue.StringVal);
                        if (m_TisResult != TisResult.Ok)
                        {
                            return false;
                        }
                    }
                    else
                    {
                        return false;
                    }
                    break;
                case TypeClass.String:
                    // A String buffer needs a string constant with bytes; there is no empty
                    // initialisation for this type.
                    if (m_InputValue == null || m_InputValue.ConstantValue == null || m_InputValue.Type.TypeClass != TypeClass.String || m_InputValue.ConstantValue.StringVal == null)
                    {
                        return false;
                    }

                    byte[] val1 = m_InputValue.ConstantValue.StringVal;
                    // When a byte-wide address has room for the whole constant, the first header
                    // byte is set to Count minus 2. Example: Count 12 gives 10.
                    if (m_DataAddress != null && m_DataAddress.TisDataAddress != null && m_DataAddress.TisDataAddress.Width == Width.Width8 &&
                        m_DataAddress.TisDataAddress.Count >= m_InputValue.ConstantValue.StringVal.Length)
                    {
                        //length correction for fixed length array debug monitor operation
                        val1[0] = (byte)(m_DataAddress.TisDataAddress.Count - 2);
                    }

                    // The buffer length excludes the 2 header bytes. Example: a 12-byte string
                    // constant gives a buffer of 10.
                    m_TisResult = m_TisValue.Init(TisBufferType.String, m_InputValue.ConstantValue.StringVal.Length - 2);
                    if (m_TisResult != TisResult.Ok)
                    {
                        return false;
                    }

                    m_TisResult = m_TisValue.Set(val1);
                    if (m_TisResult != TisResult.Ok)
                    {
                        return false;
                    }
                    break;
                case TypeClass.WString:
                    if (m_InputValue == null || m_InputValue.ConstantValue == null || m_InputValue.ConstantValue.DataType != TypeClass.WString || m_InputValue.ConstantValue.StringVal == null)
                    {
                        return false;
                    }

                    byte[] val = m_InputValue.ConstantValue.StringVal;
                    // Count is in 16-bit elements. When the address has room, the first two header
                    // bytes receive Count minus 2, most significant byte first. Example: Count 12
                    // gives 0x00, 0x0A.
                    if (m_DataAddress != null && m_DataAddress.TisDataAddress != null && m_DataAddress.TisDataAddress.Width == Width.Width16 &&
                        m_DataAddress.TisDataAddress.Count * 2 >= m_InputValue.ConstantValue.StringVal.Length)
                    {
                        //length correction for fixed length array debug monitor operation
                        UInt16 corr = (UInt16)(m_DataAddress.TisDataAddress.Count - 2);
                        val[0] = (byte)(corr >> 8);
                        val[1] = (byte)corr;
                    }

                    // Four header bytes are removed and the rest is halved into characters.
                    // Example: a 24-byte constant gives 10 characters.
                    m_TisResult = m_TisValue.Init(TisBufferType.Wstring,
                        (m_InputValue.ConstantValue.StringVal.Length - 4) / 2);
                    if (m_TisResult != TisResult.Ok)
                    {
                        return false;
                    }

                    m_TisResult = m_TisValue.Set(val);
                    if (m_TisResult != TisResult.Ok)
                    {
                        return false;
                    }
                    break;
                case TypeClass.Bool:

                    // Bool uses a single-bit buffer filled from the constant's byte value.
                    m_TisResult = m_TisValue.Init(TisBufferType.Bit, 1);
                    if (m_TisResult != TisResult.Ok)
                    {
                        return false;
                    }

                    if (m_InputValue == null)
                    {
                        return true;
                    }
                    m_TisResult = m_TisValue.Set((int)m_InputValue.ConstantValue.ByteValue);
                    if (m_TisResult != TisResult.Ok)
                    {
                        return false;
                    }

                    break;
                case TypeClass.Date:
                    // Date uses 2 bytes filled from the 16-bit integer value of the constant.
                    m_TisResult = m_TisValue.Init(TisBufferType.Byte, 2);
                    if (m_TisResult != TisResult.Ok)
                    {
                        return false;
                    }

                    if (m_InputValue == null)
                    {
                        return true;
                    }
                    m_TisResult = m_TisValue.Set((int)m_InputValue.ConstantValue.S7IntVal);
                    if (m_TisResult != TisResult.Ok)
                    {
                        return false;
                    }
                    break;

                case TypeClass.TimeOfDay:
                case TypeClass.Time:
                    // Time and TimeOfDay use 4 bytes filled from the 32-bit integer value.
                    m_TisResult = m_TisValue.Init(TisBufferType.Byte, 4);
                    if (m_TisResult != TisResult.Ok)
                    {
                        return false;
                    }

                    if (m_InputValue == null)
                    {
                        return true;
                    }
                    m_TisResult = m_TisValue.Set(m_InputValue.ConstantValue.DintVal);
                    break;

                case TypeClass.LInt:
                case TypeClass.LTime:
                    // LInt and LTime use 8 bytes filled from the 64-bit integer value.
                    m_TisResult = m_TisValue.Init(TisBufferType.Byte, 8);
                    if (m_TisResult != TisResult.Ok)
                    {
                        return false;
                    }

                    if (m_InputValue == null)
                    {
                        return true;
                    }
                    m_TisResult = m_TisValue.Set(m_InputValue.ConstantValue.LIntVal);
                    break;

                case TypeClass.DT:
                    // The 8-byte date-and-time value is copied field by field, one byte each, in
                    // the order year, month, day, hours, minutes, seconds and the two millisecond
                    // bytes.
                    m_TisResult = m_TisValue.Init(TisBufferType.Byte, 8);
                    if (m_TisResult != TisResult.Ok)
                    {
                        return false;
                    }

                    if (m_InputValue == null)
                    {
                        return true;
                    }

                    S7DateTime dateTime = m_InputValue.ConstantValue.DateAndTimeVal;
                    byte[] buf = new byte[8];
                    buf[0] = dateTime.year;
                    buf[1] = dateTime.month;
                    buf[2] = dateTime.day;
                    buf[3] = dateTime.hours;
                    buf[4] = dateTime.minutes;
                    buf[5] = dateTime.seconds;
                    buf[6] = dateTime.msecs;
                    buf[7] = dateTime.ms_wd;
                    m_TisResult = m_TisValue.Set(buf);
                    if (m_TisResult != TisResult.Ok)
                    {
                        return false;
                    }
                    break;
                case TypeClass.LDT:
                    m_TisResult = m_TisValue.Init(TisBufferType.Int64, 1);
                    if (m_TisResult != TisResult.Ok)
                    {
                        return false;
                    }

                    if (m_InputValue == null)
                    {
                        return true;
                    }
                    m_TisResult = m_TisValue.Set(m_InputValue.ConstantValue.LIntVal);
                    if (m_TisResult != TisResult.Ok)
                    {
                        return false;
                    }
                    break;
                case TypeClass.DTL:
                    m_TisResult = m_TisValue.Init(TisBufferType.Byte, 12);
                    if (m_TisResult != TisResult.Ok)
                    {
                        return false;
                    }

                    if (m_InputValue == null)
                    {
                        return true;
                    }

                    // Only a DTL constant can fill a DTL buffer; any other constant type fails.
                    if (m_InputValue.Type.TypeClass != TypeClass.DTL)
                    {
                        return false;
                    }

                    S7DateLTime dateLTime = m_InputValue.ConstantValue.DateAndLTimeVal;
                    byte[] buf1 = new byte[12];

                    // Uses the same byte order rule as the RawValueDateTimeLong setter, so
                    // monitoring and modifying read and write the same layout.
                    if (m_DataAddress != null && m_DataAddress.IsLittleEndian == true)
                    {
                        buf1[0] = (byte)(dateLTime.year);
                        buf1[1] = (byte)(dateLTime.year >> 8);
                        buf1[8] = (byte)dateLTime.nanoseconds;
                        buf1[9] = (byte)(dateLTime.nanoseconds >> 8);
                        buf1[10] = (byte)(dateLTime.nanoseconds >> 16);
                        buf1[11] = (byte)(dateLTime.nanoseconds >> 24);
                    }
                    else
                    {
                        buf1[0] = (byte)(dateLTime.year >> 8);
                        buf1[1] = (byte)(dateLTime.year);
                        buf1[8] = (byte)(dateLTime.nanoseconds >> 24);
                        buf1[9] = (byte)(dateLTime.nanoseconds >> 16);
                        buf1[10] = (byte)(dateLTime.nanoseconds >> 8);
                        buf1[11] = (byte)dateLTime.nanoseconds;
                    }
                    buf1[2] = dateLTime.month;
                    buf1[3] = dateLTime.day;
                    buf1[4] = dateLTime.weekday;
                    buf1[5] = dateLTime.hours;
                    buf1[6] = dateLTime.minutes;
                    buf1[7] = dateLTime.seconds;

                    m_TisResult = m_TisValue.Set(buf1);
                    if (m_TisResult != TisResult.Ok)
                    {
                        return false;
                    }

                    break;
                // S5Time and Word16 use 2 bytes filled from the word value.
                case TypeClass.S5Time:
                case TypeClass.Word16:
                    m_TisResult = m_TisValue.Init(TisBufferType.Byte, 2);
                    if (m_TisResult != TisResult.Ok)
                    {
                        return false;
                    }

                    if (m_InputValue == null)
                    {
                        return true;
                    }
                    m_TisResult = m_TisValue.Set((int)m_InputValue.ConstantValue.WordVal);
                    if (m_TisResult != TisResult.Ok)
                    {
                        return false;
                    }

                    break;

                case TypeClass.Char:
                    m_TisResult = m_TisValue.Init(TisBufferType.Int8, 1);
                    if (m_TisResult != TisResult.Ok)
                    {
                        return false;
                    }

                    if (m_InputValue == null)
                    {
                        return true;
                    }
                    m_TisResult = m_TisValue.Set((int)m_InputValue.ConstantValue.ByteValue);
                    if (m_TisResult != TisResult.Ok)
                    {
                        return false;
                    }
                    break;
                case TypeClass.WChar:
                    m_TisResult = m_TisValue.Init(TisBufferType.Int16, 1);
                    if (m_TisResult != TisResult.Ok)
                    {
                        return false;
                    }

                    if (m_InputValue == null)
                    {
                        return true;
                    }
                    // WChar uses a 16-bit buffer filled from the constant's character value.
                    m_TisResult = m_TisValue.Set((int)m_InputValue.ConstantValue.CharValue);
                    if (m_TisResult != TisResult.Ok)
                    {
                        return false;
                    }
                    break;

                case TypeClass.Int:
                case TypeClass.SInt:
                case TypeClass.S7Int:
                case TypeClass.S7SInt:
                    // The 16-bit integer family shrinks to an 8-bit buffer when the address is
                    // byte-wide. This reads TisDataAddress whenever an address is attached.
                    if (m_DataAddress != null && m_DataAddress.TisDataAddress.Width == Width.Width8)
                    {
                        m_TisResult = m_TisValue.Init(TisBufferType.Int8, 1);
                    }
                    else
                    {
                        m_TisResult = m_TisValue.Init(TisBufferType.Int16, 1);
                    }

                    if (m_TisResult != TisResult.Ok)
                    {
                        return false;
                    }

                    if (m_InputValue == null)
                    {
                        return true;
                    }
                    m_TisResult = m_TisValue.Set((int)m_InputValue.ConstantValue.S7IntVal);
                    if (m_TisResult != TisResult.Ok)
                    {
                        return false;
                    }

                    break;
                case TypeClass.DInt:
                case TypeClass.S7DInt:
                    m_TisResult = m_TisValue.Init(TisBufferType.Int32, 1);
                    if (m_TisResult != TisResult.Ok)
                    {
                        return false;
                    }

                    if (m_InputValue == null)
                    {
                        return true;
                    }
                    // DInt uses a 32-bit buffer filled from the 32-bit integer value.
                    m_TisResult = m_TisValue.Set(m_InputValue.ConstantValue.DintVal);
                    if (m_TisResult != TisResult.Ok)
                    {
                        return false;
                    }

                    break;

                case TypeClass.LTOD:
                case TypeClass.LDate:
                    // LTOD and LDate use a 64-bit buffer filled from the 64-bit integer value.
                    m_TisResult = m_TisValue.Init(TisBufferType.Int64, 1);
                    if (m_TisResult != TisResult.Ok)
                    {
                        return false;
                    }

                    if (m_InputValue == null)
                    {
                        return true;
                    }
                    m_TisResult = m_TisValue.Set(m_InputValue.ConstantValue.LIntVal);
                    if (m_TisResult != TisResult.Ok)
                    {
                        return false;
                    }
                    break;

                case TypeClass.Byte:
                case TypeClass.USInt:
                    // Byte and USInt use an 8-bit buffer filled from the byte value.
                    m_TisResult = m_TisValue.Init(TisBufferType.Int8, 1);
                    if (m_TisResult != TisResult.Ok)
                    {
                        return false;
                    }

                    if (m_InputValue == null)
                    {
                        return true;
                    }

                    m_TisResult = m_TisValue.Set((int)m_InputValue.ConstantValue.ByteValue);
                    if (m_TisResult != TisResult.Ok)
                    {
                        return false;
                    }

                    break;

                case TypeClass.Word:
                case TypeClass.Block_FB:
                case TypeClass.Block_FC:
                case TypeClass.Block_DB:
                case TypeClass.Block_SDB:
                case TypeClass.Counter:
                case TypeClass.Timer:
                case TypeClass.EventState:
                case TypeClass.EventSignal:
                case TypeClass.AckState:
                case TypeClass.UInt:
                    // Every type in this group is stored as one 16-bit element filled from the
                    // word value.
                    m_TisResult = m_TisValue.Init(TisBufferType.Int16, 1);
                    if (m_TisResult != TisResult.Ok)
                    {
                        return false;
                    }

                    if (m_InputValue == null)
                    {
                        return true;
                    }
                    m_TisResult = m_TisValue.Set((int)m_InputValue.ConstantValue.WordVal);
                    if (m_TisResult != TisResult.Ok)
                    {
                        return false;
                    }
                    break;

                case TypeClass.DWord:
                case TypeClass.UDInt:
                    m_TisResult = m_TisValue.Init(TisBufferType.Int32, 1);
                    if (m_TisResult != TisResult.Ok)
                    {
                        return false;
                    }

                    if (m_InputValue == null)
                    {
                        return true;
                    }
                    // The unsigned double word is widened to long before Set, so values above
                    // int.MaxValue keep their full magnitude.
                    m_TisResult = m_TisValue.Set((long)m_InputValue.ConstantValue.DwordVal);
                    if (m_TisResult != TisResult.Ok)
                    {
                        return false;
                    }
                    break;
                case TypeClass.LWord:
                case TypeClass.ULInt:
                    // LWord and ULInt use a 64-bit buffer filled from the 64-bit integer value.
                    m_TisResult = m_TisValue.Init(TisBufferType.Int64, 1);
                    if (m_TisResult != TisResult.Ok)
                    {
                        return false;
                    }

                    if (m_InputValue == null)
                    {
                        return true;
                    }
                    m_TisResult = m_TisValue.Set(m_InputValue.ConstantValue.LIntVal);
                    if (m_TisResult != TisResult.Ok)
                    {
                        return false;
                    }
                    break;

                case TypeClass.Real:

                    m_TisResult = m_TisValue.Init(TisBufferType.Real, 1);
                    if (m_TisResult != TisResult.Ok)
                    {
                        return false;
                    }

                    if (m_InputValue == null)
                    {
                        return true;
                    }
                    // A real constant is written as a floating value; any other constant is
                    // written through its 32-bit integer value.
                    if (m_InputValue.Type.TypeClass == TypeClass.Real ||
                        m_InputValue.Type.TypeClass == TypeClass.LReal)
                    {
                        m_TisResult = m_TisValue.Set((double)m_InputValue.ConstantValue.RealVal);
                    }
                    else
                    {
                        m_TisResult = m_TisValue.Set(m_InputValue.ConstantValue.DintVal);
                    }
                    if (m_TisResult != TisResult.Ok)
                    {
                        return false;
                    }

                    break;

                case TypeClass.LReal:
                    m_TisResult = m_TisValue.Init(TisBufferType.Lreal, 1);
                    if (m_TisResult != TisResult.Ok)
                    {
                        return false;
                    }

                    if (m_InputValue == null)
                    {
                        return true;
                    }
                    // A real constant is written as a 64-bit floating value; any other constant is
                    // written through its 64-bit integer value.
                    if (m_InputValue.Type.TypeClass == TypeClass.LReal ||
                        m_InputValue.Type.TypeClass == TypeClass.Real)
                    {
                        m_TisResult = m_TisValue.Set(m_InputValue.ConstantValue.LRealVal);
                    }
                    else
                    {
                        m_TisResult = m_TisValue.Set(m_InputValue.ConstantValue.LIntVal);
                    }
                    if (m_TisResult != TisResult.Ok)
                    {
                        return false;
                    }

                    break;

                case TypeClass.AreaPointer:
                    // AreaPointer uses 4 bytes filled from the 32-bit integer value.
                    m_TisResult = m_TisValue.Init(TisBufferType.Byte, 4);
                    if (m_TisResult != TisResult.Ok)
                    {
                        return false;
                    }

                    if (m_InputValue == null)
                    {
                        return true;
                    }
                    m_TisResult = m_TisValue.Set(m_InputValue.ConstantValue.DintVal);
                    if (m_TisResult != TisResult.Ok)
                    {
                        return false;
                    }
                    break;

                case TypeClass.Pointer:
                    m_TisResult = m_TisValue.Init(TisBufferType.Byte, 6);
                    if (m_TisResult != TisResult.Ok)
                    {
                        return false;
                    }

                    if (m_InputValue == null)
                    {
                        return true;
                    }
                    if (m_InputValue.Type.TypeClass == TypeClass.Pointer)
                    {
                        // Layout of the 6 bytes: a 2-byte DB number followed by a 4-byte pointer,
                        // most significant byte first.
                        byte[] pointerBuf = new byte[6];
                        pointerBuf[0] = (byte)(m_InputValue.ConstantValue.PointerVal.DbNumber >> 8);
                        pointerBuf[1] = (byte)(m_InputValue.ConstantValue.PointerVal.DbNumber);
                        pointerBuf[2] = (byte)(m_InputValue.ConstantValue.PointerVal.Ptr >> 24);
                        pointerBuf[3] = (byte)(m_InputValue.ConstantValue.PointerVal.Ptr >> 16);
                        pointerBuf[4] = (byte)(m_InputValue.ConstantValue.PointerVal.Ptr >> 8);
                        pointerBuf[5] = (byte)(m_InputValue.ConstantValue.PointerVal.Ptr);
                        m_TisResult = m_TisValue.Set(pointerBuf);
                        if (m_TisResult != TisResult.Ok)
                        {
                            return false;
                        }
                    }
                    else if (m_InputValue.Type.TypeClass == TypeClass.String && m_InputValue.ConstantValue.StringVal.Length == 6)
                    {
                        m_TisResult = m_TisValue.Set(m_InputValue.ConstantValue.StringVal);
                        if (m_TisResult != TisResult.Ok)
                        {
                            return false;
                        }
                    }
                    else
                    {
                        // Any other constant becomes a pointer with DB number 0 and its 32-bit
                        // value in bytes 2-5. Example: 0x10 gives {0, 0, 0, 0, 0, 0x10}.
                        byte[] dintBuf = new byte[6];
                        dintBuf[0] = 0;
                        dintBuf[1] = 0;
                        dintBuf[2] = (byte)(m_InputValue.ConstantValue.DintVal >> 24);
                        dintBuf[3] = (byte)(m_InputValue.ConstantValue.DintVal >> 16);
                        dintBuf[4] = (byte)(m_InputValue.ConstantValue.DintVal >> 8);
                        dintBuf[5] = (byte)(m_InputValue.ConstantValue.DintVal);
                        m_TisResult = m_TisValue.Set(dintBuf);
                        if (m_TisResult != TisResult.Ok)
                        {
                            return false;
                        }
                    }
                    break;
                case TypeClass.Void:
                default:
                    // Unrecognised types succeed only when there is no constant to write.
                    if (m_InputValue == null)
                    {
                        return true;
                    }

                    return false;
            }

            // m_InputValue is non-null here, because every case returns when it is null or breaks
            // only after using it. A string constant written into a non-string buffer is finally
            // set from its 64-bit unsigned value, cast to long.
            if ((m_InputValue.ConstantValue.DataType == TypeClass.String && globalType != TypeClass.String ) ||
                (m_InputValue.ConstantValue.DataType == TypeClass.WString && globalType != TypeClass.WString ))
            {
                m_TisResult = m_TisValue.Set((long)m_InputValue.ConstantValue.ULIntVal);
                if (m_TisResult != TisResult.Ok)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Clears the output first, so an early return leaves an empty string and leaves
        /// m_Formatted false. The text is produced by the formatter from an endian reader over
        /// RawValueByteBuffer, using the address's type info or, without an address, type info
        /// built from DataType.
        /// </summary>
        internal void FormatAll()
        {
            m_OutputString = string.Empty;

            if (m_TisValue == null)
            {
                return;
            }

            // Without an input constant, a negative Age means nothing has been read yet, so there
            // is nothing to display.
            if (m_InputValue == null && Age < 0)
            {
                return;
            }
            
            bool littleEndianDTL = false;

            // Only a 12-byte DTL buffer on a little-endian address is read little-endian; every
            // other value is read with the default byte order, matching the layout written by
            // InitInt.
            if (DataType == TypeClass.DTL)
            {
                if (m_TisValue.Size == 12)
                {
                    if (m_DataAddress != null)
                    {
                        littleEndianDTL = m_DataAddress.IsLittleEndian;
                    }
                }
            }

            ITisEndianBuffer tisEndianBuffer = m_Device.DebugService.TisServer.CreateEndianBuffer(littleEndianDTL);
            tisEndianBuffer.Buffer = RawValueByteBuffer;

            IValueReader endianBufferValueReader = new EndianBufferValueReader(tisEndianBuffer);
            ISplTypeInfo splTypeInfo = m_DataAddress?.SplTypeInfo ?? SplTypeInfoFactory.Instance.Create(DataType, null);
            // The effective OutputFormat already falls back to DefaultFormat, so the formatter
            // always receives a concrete format.
            Format format = OutputFormat;
            m_OutputString = m_ValueFormatter.Format(endianBufferValueReader, splTypeInfo, format, OutputFormatFlags);
            
            m_Formatted = true;
        }        
    }
}
