namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// The data type section of a block: whether its members are reached only by symbol (optimized access).
    /// </summary>
    internal interface IDataTypeSection
    {
        bool OnlySymbolicAccess { get; }
    }
}
