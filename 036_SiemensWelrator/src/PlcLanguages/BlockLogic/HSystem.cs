namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// The role of a PLC in a redundant (H) system, or the kind of PLC, as the target information gives it.
    /// </summary>
    public enum HSystem
    {
        Undefined,
        NoRedundancy,
        SystemController,
        StandbyController,
        Secondary,
        Secondary_Plc,
        PLC2,
        H1,
        Hot2,
        Simatic,
        Symbolic,
    }
}
