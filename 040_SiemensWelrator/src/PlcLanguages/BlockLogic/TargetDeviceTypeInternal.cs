namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// The device kinds PlusPlcSecurityInfo asks keys for; cast to the key provider's TargetDeviceType, whose
    /// values they keep.
    /// </summary>
    internal enum TargetDeviceTypeInternal
    {
        Plc,
        PlcSim,
    }
}
