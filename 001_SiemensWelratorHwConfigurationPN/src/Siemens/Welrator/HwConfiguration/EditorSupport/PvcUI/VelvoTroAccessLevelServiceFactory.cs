using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.HwConfiguration.EditorSupport.PvcUI
{
    /// <summary>
    /// Creates the access level service that fits a PLC.
    /// </summary>
    public interface VelvoTroAccessLevelServiceFactory
    {
        VelvoTroAccessLevelService CreatePlcAccessLevelService(ICoreObject coreObject);
    }
}
