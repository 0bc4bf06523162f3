namespace Siemens.Welrator.Safety.Interface.DataContracts;

/// <summary>
/// Enum for the direction of the read operation of a read sub-item on its logical predecessor direction.
/// </summary>
public enum GlobalContextDirectionType
{
    /// <summary>
    /// Only Undefined has an explicit value; the values after it follow declaration order.
    /// </summary>
    Undefined = 0,
    Static,
    PreCall,
    PostCall,
    PreCallState,
    PostCallState,
    DCorr,

    /// <summary>
    /// Signals, that this access is done under the init signal
    /// </summary>
    StaticInitOnlyState,

    /// <summary>
    /// The directions the coded compiler's global-data trees name (callers give no values: implicit ones).
    /// </summary>
    None,
    CallIcorr,
    CallOcorr,
    CallOcorrWrite,
    DisplayCcorr,
    DisplayCcorrWrite,
    GLOBAL,
    Input,
    InstanceInit,
    LogicalSum,
    MultipleInStateOut,
    Out,
    Read,
    ReadWrite,
    ReadWriteInitObserve,
    State,
    Unknown,
    Variable,
    Write,
}
