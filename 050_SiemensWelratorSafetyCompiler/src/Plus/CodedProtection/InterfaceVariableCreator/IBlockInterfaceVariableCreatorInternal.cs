using Siemens.Welrator.Safety.Interface.Trees.Coded;

namespace Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.InterfaceVariableCreator
{
    /// <summary>
    /// Interface to protect a whole coded tree.
    /// </summary>
    internal interface IBlockInterfaceVariableCreatorInternal : IBlockInterfaceVariableCreator
    {
        /// <summary>
        /// Protects all F blocks of a coded tree.
        /// </summary>
        /// <param name="codedTree">The coded tree itself to protect.</param>
        void ProtectFobInterfaces(ICodedTree codedTree);
    }
}
