namespace Siemens.Welrator.Safety.Compiler.Plus.CodeGeneration
{
    /// <summary>
    /// Encapsulates methods to update the interface of a block.
    /// </summary>
    internal interface IBlockInterfaceUpdater
    {
        /// <summary>
        /// Updates the interfaces.
        /// </summary>
        void UpdateInterfaces();
    }
}
