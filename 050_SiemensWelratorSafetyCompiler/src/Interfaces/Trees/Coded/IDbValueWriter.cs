using Siemens.Welrator.Safety.Interface.Trees.Coded;

namespace Siemens.Welrator.Safety.Compiler.Interfaces.Trees.Coded
{
    /// <summary>
    /// Writes the values that belong to the block evtalinble exposed below.
    /// </summary>
    internal interface IDbValueWriter
    {
        void WriteValues();

        IBlockEvtalinble BlockEvtalinble { get; }

        /// <summary>
        /// Lets callers skip WriteValues for blocks that have nothing to write.
        /// </summary>
        bool HasValuesToWrite { get; }

    }
}
