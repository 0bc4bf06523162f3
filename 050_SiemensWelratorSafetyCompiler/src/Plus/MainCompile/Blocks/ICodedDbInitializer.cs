/*
 * Declares one initialization step that takes a coded tree and returns nothing.
 */
using Siemens.Welrator.Safety.Interface.Trees.Coded;

namespace Siemens.Welrator.Safety.Compiler.Plus.MainCompile.Blocks
{
    internal interface ICodedDbInitializer
    {
        void Init(ICodedTree codedTree);
    }
}
