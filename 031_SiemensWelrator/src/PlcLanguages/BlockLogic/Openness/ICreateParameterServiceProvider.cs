namespace Siemens.Welrator.PlcLanguages.BlockLogic.Openness
{
    /// <summary>
    /// The create parameter service provider of the PLC languages (named by CreateParameterProviderDlcImplementor, UDTCreateParameterProviderDlcImplementor).
    /// </summary>
    public interface ICreateParameterServiceProvider
    {
    }
}
