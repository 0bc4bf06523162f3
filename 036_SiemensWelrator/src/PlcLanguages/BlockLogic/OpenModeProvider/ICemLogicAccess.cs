namespace Siemens.Welrator.PlcLanguages.BlockLogic.OpenModeProvider
{
    /// <summary>
    /// The cem logic access of the PLC languages (named by ICemLogicService).
    /// </summary>
    public interface ICemLogicAccess
    {
    }
}
