namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// The attribute service of the PLC languages (named by AssignedProDiagFBPropertyAdapter, PropertyAdapterAssignedProDiagFBForOpns, PropertyAdapterBase).
    /// </summary>
    public interface IAttributeService
    {
    }
}
