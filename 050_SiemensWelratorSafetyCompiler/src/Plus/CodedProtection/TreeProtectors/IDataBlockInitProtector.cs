using Siemens.Welrator.Safety.Interface.Trees.Coded;

namespace Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.TreeProtectors
{
    /// <summary>
    /// Interface responsible to protect data block initilizations.
    /// </summary>
    internal interface IDataBlockInitProtector
    {
        /// <summary>
        /// Insert protection elements to the block initialization sequence of a given instruction block.
        /// </summary>
        /// <param name="dataBlockEvtalinble">The instruction block to be protected.</param>
        /// <param name="codedTree">The coded tree the instruction block is part of.</param>
        void Protect(IBlockEvtalinble dataBlockEvtalinble, ICodedTree codedTree);
    }
}
