namespace Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.FrameMake
{
    using Interface.FOM;
    using Interface.Trees.Coded;
    using ICodedTree = global::Siemens.Welrator.Safety.Interface.Trees.Coded.ICodedTree;
    using IFBlock = global::Siemens.Welrator.Safety.Interface.FOM.IFBlock;

    /// <summary>
    /// For generating the ob fail safe 
    /// </summary>
    internal interface IFailsafeOBGenerator
    {
        /// <summary>
        /// Generates the fob.
        /// </summary>
        /// <param name="codedTree">The coded tree.</param>
        /// <returns>The generated instruction block without FOB bon parameter.</returns>
        IFBlock GenerateFOB(ICodedTree codedTree);
    }
}
