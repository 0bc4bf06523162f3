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
    // Members the safety parts name that this copy lacked (values follow the last one; a spelling of a member it has names that member).
    GLOBAL_CONTEXT_CALL_DECIDENT = 27,
    GLOBAL_CONTEXT_CALL_WRITTEN = 28,
    GLOBAL_CONTEXT_READ = 29,
    GLOBAL_CONTEXT_WRITTEN = 30,
}
