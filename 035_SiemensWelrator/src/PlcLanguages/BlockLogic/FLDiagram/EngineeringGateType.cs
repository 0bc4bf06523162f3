namespace Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram
{
    /// <summary>
    /// Gate types of the engineering side that <see cref="GateType"/> lacks; a macro's gate type is compared with them
    /// through its integer value (050's D-offset protector: a call without operation).
    /// </summary>
    public enum EngineeringGateType
    {
        // A value clear of GateType's, set on no macro here.
        PcallNop = 0x10000,
    }
}
