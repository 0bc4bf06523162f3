namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// The logic object of the PLC languages.
    /// </summary>
    public interface ILogicObject
    {
    }
}
