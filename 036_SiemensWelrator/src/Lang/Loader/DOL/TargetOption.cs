namespace Siemens.Welrator.Lang.Loader.DOL;

/// <summary>
/// This enum determines where the loadable should be created for.
/// </summary>
public enum TargetOption
{
    /// <summary>
    /// None target option.
    /// </summary>
    None,

    /// <summary>
    /// Real PLC.
    /// </summary>
    Plc,

    /// <summary>
    /// PLCSim.
    /// </summary>
    PlcSim
}
