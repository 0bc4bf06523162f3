using System;
using Siemens.Automation.CommonServices;
using Siemens.Automation.DomainModel;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;
using Siemens.Welrator.Lang.Platform.DOLExternal.ConstantValueHandling;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;

namespace Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;

// A second JobCut; the one built stands in JobCut.cs beside this file.
#if JOBCUT_OF_IDEBUGVALUE
/// <summary>
/// HasSurvived is 129, far apart from the other two members, so do not compare these values by
/// order.
/// </summary>
[PublicUse()]
public enum JobCut
{
    Dying, //the job is to be thrown out
    Surviving, //the job will not be thrown out
    HasSurvived = 129 //the job will still be thrown out if a patterned job is added
}
#endif

/// <summary>
/// A single value read or written by a job; it holds the raw data plus its formatting.
/// </summary>
[PublicUse()]
public interface IDebugValue : IDisposable
{
    TypeClass DataType { get; set; }

    Format DefaultFormat { get; set; }

    IConstant InputValue { get; set; }

    /// <summary>
    /// Read only. Output string in format defined by OutputFormat. Numbers will
    /// be right justified.
    /// </summary>
    string OutputString { get; }

    Format OutputFormat { get; set; }

    FormatFlags OutputFormatFlags { get; set; }

    /// <summary>
    /// Read only; use InvalidateJobFlag to reset it.
    /// </summary>
    DebugValueJobFlags JobFlags { get; }

    /// <summary>
    /// Returns age of value or job in seconds.
    /// </summary>
    int Age { get; }

    /// <summary>
    /// Returns change counter.
    /// </summary>
    int ChangeCounter { get; }

    /// <remarks>in C#, use Unchecked.Int for conversion</remarks>
    int RawValueInteger { get; set; }

    /// <summary>
    /// Decimal (DINT, INT, UINT), Bool, Byte, Word, Strings, Timer
    /// </summary>
    uint RawValueUnsignedInteger { get; set; }

    /// <summary>
    /// decimal64 (LInt, ULInt, LWord)
    /// </summary>
    long RawValueInteger64 { get; set; }

    /// <remarks>in C#, use Unchecked.Unchecked.Auto... for conversion</remarks>
    ulong RawValueUnsignedInteger64 { get; set; }


    /// <summary>
    /// BCD32 (DWord)
    /// </summary>
    double RawValueDouble { get; set; }

    /// <summary>
    /// DTL (S7Date_Time)
    /// </summary>
    S7DateLTime RawValueDateTimeLong { get; set; }

    /// <summary>
    /// DT (S7Date_Time), Strings, Date, Time_of_day_12ms, IEC_date, TOD, IEC_time, Unsigned, Bit, DateAndTime
    /// </summary>
    byte[] RawValueByteBuffer { get; set; }

    /// <summary>
    /// Value determines validity of formatting 
    /// </summary>
    bool OutputFormatValid { get; }

    /// <summary>
    /// Null until an address has been attached.
    /// </summary>
    IDebugDataAddress DataAddress { get; }

    Mnemonic Mnemonic { get; set; }

    bool StatusValid { get; }

    /// <summary>
    /// Returns a message when the address does not fit and null when it does; check before
    /// AttachDataAddress.
    /// </summary>
    IMessageCell IsFitForDataAddress(IDebugDataAddress address);

    bool AttachDataAddress(IDebugDataAddress address);

    /// <summary>
    /// Collisions with other jobs come back as an out array, just as in the modify job's Append.
    /// </summary>
    AppendJobResult AppendJob(IDebugJob job, out ModifyCollision[] collisions);

    /// <summary>
    /// Use this only after successfully appending another job, the "older" job will be removed,
    /// if you call this method with the job of the attach debug value.
    /// </summary>
    bool DetachJob();

    /// <summary>
    /// Compares the Raw Values of two debug values - no string, but real value
    /// Format is not significant for comparing
    /// Compare needs the same data type to compare.
    ///   false: if at least one value is not valid
    ///  -1: if smaller
    ///  0: if equal
    ///  1: if greater
    /// </summary>
    int CompareValues(IDebugValue value);

    /// <summary>
    ///  Immediately invalidates the Jobflag value and set it to default (DebugJob = CleanRead = Inactive) value
    /// </summary>
    void InvalidateJobFlag();
}
