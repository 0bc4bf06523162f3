namespace Siemens.Welrator.PlcLanguages.BlockLogic.Libraries.Toolbox
{
    /// <summary>
    /// The type of dependency change values of the PLC languages, as ByCopyIECPLVersionLogicObject name them.
    /// </summary>
    public enum TypeOfDependencyChange
    {
        OnlyVersionChange
    }
}
