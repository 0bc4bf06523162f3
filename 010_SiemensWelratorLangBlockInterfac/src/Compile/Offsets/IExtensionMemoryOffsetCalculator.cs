using Siemens.Welrator.PlcLanguages.Public.BlockInterface;

namespace Siemens.Welrator.Lang.BlockInterface.Compile.Offsets
{
    /// <summary>
    /// Interface for extension memory offset calculation. 
    /// </summary>
    internal interface IExtensionMemoryOffsetCalculator : INewOffsetCalculation
    {
        /// <summary>
        /// Performs preparation of the internal data structures for the calculator. 
        /// Prepare() has to be called first, the Extended MemoryArea has to be activated for extension memory calculation.
        /// </summary>
        /// <returns>Represents the size required for extension memory by the current interface.</returns>
        OffsetRealmSizes ActivateExtensionMemory();

        /// <summary>
        /// Checked after calculation; Result receives the messages.
        /// </summary>
        bool HasError { get; }
        CompileResult Result { get; set; }
    }
}
