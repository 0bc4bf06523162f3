namespace Siemens.Welrator.HwConfiguration.PNFunctions.Ptcp
{
    /// <summary>Whether an interface takes part in PTCP time synchronization as IO controller or as a device linked to one.</summary>
    public enum IoRole
    {
        IoController = 0,
        Controller = 0,
        LinkedDevice = 1,
        Device = 1
    }
}
