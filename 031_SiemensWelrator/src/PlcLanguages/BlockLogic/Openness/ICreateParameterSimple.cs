namespace Siemens.Welrator.PlcLanguages.BlockLogic.Openness
{
    /// <summary>
    /// The create parameter simple of the PLC languages (named by CreateParameterProviderDlcImplementor, UDTCreateParameterProviderDlcImplementor).
    /// </summary>
    public interface ICreateParameterSimple
    {
    }
}
