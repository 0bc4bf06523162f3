namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.IPI.Enums
{
    /// <summary>
    /// Selects the kind of handler; with default numbering Cpu is 0 and Cp is 1.
    /// </summary>
    internal enum IpiHandlerType
    {
        Cpu,

        Cp
    }
}
