namespace Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues
{
    /// <summary>Values of the PnInterfaceType attribute: how an interface takes part in PROFINET IO.</summary>
    public enum PnInterfaceType
    {
        Standard = 0,
        PnInterfaceType_IoController = 1,
        Controller = 1,
        AsController = 1,
        PnInterfaceType_IoDevice = 2,
        Device = 2,
        AsDevice = 2,
        Slave = 2,
        X500 = 3
    }
}
