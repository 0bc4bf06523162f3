namespace Siemens.Welrator.PlcLanguages.BlockLogic._BusinessLogic._OOP.Interfaces
{
    /// <summary>
    /// The method placement values of the PLC languages, as MethodService name them.
    /// </summary>
    public enum MethodPlacement
    {
        External,
        Undefined
    }
}
