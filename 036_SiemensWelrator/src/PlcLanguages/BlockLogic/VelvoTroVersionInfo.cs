namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// The version information of a PLC target (its family and firmware version), as the target information gives it.
    /// </summary>
    public interface VelvoTroVersionInfo
    {
    }
}
