namespace Siemens.Welrator.HwConfiguration.Basics.OmsKeyManager
{
    /// <summary>
    /// The kind of device whose key IOmsKeyProvider gives: the real controller or its simulation.
    /// Callers name the controller both PLC and Controller.
    /// </summary>
    public enum TargetDeviceType
    {
        PLC,
        Controller = PLC,
        PlcSim,
    }
}
