namespace Siemens.Welrator.PlcLanguages.BlockLogic.Openness
{
    /// <summary>
    /// The create parameter service of the PLC languages (named by CreateParameterProviderDlcImplementor).
    /// </summary>
    public interface ICreateParameterService
    {
    }
}
