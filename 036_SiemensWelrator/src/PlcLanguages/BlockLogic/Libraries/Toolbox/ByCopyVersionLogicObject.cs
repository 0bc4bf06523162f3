namespace Siemens.Welrator.PlcLanguages.BlockLogic.Libraries.Toolbox
{
    /// <summary>
    /// The by copy version logic object of the PLC languages (named by ByCopyIECPLVersionLogicObject).
    /// </summary>
    public class ByCopyVersionLogicObject
    {
    }
}
