namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// The class of the PLC languages (named by CreateParameterProviderDlcImplementor, PropertyAdapterWrapper, StartValuePropertyAdapter).
    /// </summary>
    public interface IClass
    {
    }
}
