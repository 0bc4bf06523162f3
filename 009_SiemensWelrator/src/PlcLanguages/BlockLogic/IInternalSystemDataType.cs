namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// A system data type, as the block logic keeps it.
    /// </summary>
    internal interface IInternalSystemDataType
    {
    }
}
