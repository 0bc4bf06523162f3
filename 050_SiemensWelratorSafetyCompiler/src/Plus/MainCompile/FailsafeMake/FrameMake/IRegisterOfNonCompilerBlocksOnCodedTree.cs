namespace Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.FrameMake
{
    using Interface.Trees.Coded;
    using ICodedTree = global::Siemens.Welrator.Safety.Interface.Trees.Coded.ICodedTree;

    /// <summary>
    /// It is responsible to register blocks on the coded tree for non compiler blocks.
    /// </summary>
    /// <seealso cref="Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.FrameMake.WithNonCompilerCodedFunctions.RegisterOnCodedTreeWithNonCompilerCodedFunctions" />
    /// <seealso cref="Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.FrameMake.WithNonCompilerCodedFunctions.RegisterOnCodedTreeWithNonCompilerCodedFunctionsForBackUp" />
    internal interface IRegisterOfNonCompilerBlocksOnCodedTree
    {
        /// <summary>
        /// Registers the on coded tree.
        /// </summary>
        /// <param name="codedTree">The coded tree.</param>
        void RegisterOnCodedTree(ICodedTree codedTree);
    }
}
