using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Compiler.Plus
{
    /// <summary>
    /// Encapsulates methods to update a block interface with failsafe informations.
    /// </summary>
    internal interface IInterfaceUpdate
    {
        /// <summary>
        /// Updates the interface of the of the given <paramref name="blockBase"/> with failsafe informations.
        /// </summary>
        /// <param name="blockBase">The block base.</param>
        /// <returns>True if the block interface was updated.</returns>
        bool UpdateBlock(IFBlock blockBase);

        /// <summary>
        /// Updates the interface of the of the given <paramref name="dataBlock"/> with failsafe informations.
        /// </summary>
        /// <param name="dataBlock">The datablock.</param>
        /// <returns>True if the block interface was updated.</returns>
        bool UpdateBlock(IFDataBlock dataBlock);

        /// <summary>
        /// Updates the interface of the of the given <paramref name="codeBlock"/> with failsafe informations.
        /// </summary>
        /// <param name="codeBlock">The codeblock.</param>
        /// <returns>True if the block interface was updated.</returns>
        bool UpdateBlock(IFCodeBlock codeBlock);
    }
}
