/*
 * Registers the coded main safety instance of the plain tree's runtime group as a system block
 * used by that group in a given coded tree. The plain tree is fixed at construction and the coded
 * tree is passed per call.
 */
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.Trees.Coded;
using Siemens.Welrator.Safety.Interface.TreeBuilder;

namespace Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.FrameMake.Tasks
{
    internal class RegisterMainSafetyMultiInstancesOnCodedTreeTask : IRegisterOfNonCompilerBlocksOnCodedTree
    {
        private readonly IPlainTree m_PlainTree;

        public RegisterMainSafetyMultiInstancesOnCodedTreeTask(IPlainTree plainTree)
        {
            m_PlainTree = plainTree;
        }

        public void RegisterOnCodedTree(ICodedTree codedTree)
        {
            var mainSafetyMultiInstance = m_PlainTree.Runtimegroup.MainBlocks.CodedMainSafetyInstance;

            // The coded tree resolves the callable for the instance; the result is recorded
            // against the same runtime group.
            codedTree.UsedSystemBlocks.AddCodedSystemBlockForRuntimegroup(codedTree.GetCallableFor(mainSafetyMultiInstance), m_PlainTree.Runtimegroup);
        }
    }
}
