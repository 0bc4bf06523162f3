namespace Siemens.Welrator.HwConfiguration.Model.PnIO
{
    /// <summary>Values of the operating mode attribute of a PROFINET IO interface, as the model keeps them.</summary>
    public enum PnIoOperationModeValues
    {
        IDeviceSameMSButDifferentIOSystem
    }
}
