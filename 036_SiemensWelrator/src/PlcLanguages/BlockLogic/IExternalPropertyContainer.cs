namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// The external property container of the PLC languages (named by PlcBlockWriteProtectionProvider).
    /// </summary>
    public interface IExternalPropertyContainer
    {
    }
}
