namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// The error code of the PLC languages (named by PlusGenerator.11).
    /// </summary>
    public interface IErrorCode
    {
    }
}
