namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// The code maintenance info of the PLC languages (named by PlusExpandUtilities.5).
    /// </summary>
    public class CodeMaintenanceInfo
    {
    }
}
