namespace Siemens.Welrator.PlcLanguages.BlockLogic.Openness
{
    /// <summary>
    /// The create parameter property adapter of the PLC languages (named by CreateParameterProviderDlcImplementor, UDTCreateParameterProviderDlcImplementor).
    /// </summary>
    public interface ICreateParameterPropertyAdapter
    {
    }
}
