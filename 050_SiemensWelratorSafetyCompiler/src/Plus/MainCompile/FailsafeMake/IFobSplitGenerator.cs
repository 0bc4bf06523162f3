/*
 * Declares one step that generates FOB splits from a coded tree for an F CPU.
 */
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.Trees.Coded;

namespace Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake
{
    internal interface IFobSplitGenerator
    {
        void Generate(ICodedTree codedTree, IFCpu fCpu);
    }
}
