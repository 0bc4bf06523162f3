namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// The hsystem values of the PLC languages, as TargetInfoContainer, VELVOTROInfo name them.
    /// </summary>
    public enum HSystem
    {
        NoRedundancy,
        PLC2,
        Secondary,
        Secondary_Plc,
        Simatic,
        StandbyController,
        Symbolic,
        SystemController,
        Undefined
    }
}
