namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// The simple types of the PLC languages (named by AssignedProDiagFBPropertyAdapter, CreateParameterProviderDlcImplementor, IDynamicAttribute).
    /// </summary>
    public interface ISimpleTypes
    {
    }
}
