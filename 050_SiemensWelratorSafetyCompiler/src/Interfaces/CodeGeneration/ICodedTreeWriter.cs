/*
 * Declares three operations on a coded tree, each reporting through progress feedback: writing the
 * tree with compile data, writing its data blocks, and updating the block interface.
 */
using Siemens.Welrator.Safety.Interface.Trees.Coded;
using Siemens.Welrator.Safety.Compiler.Plus.Datas;
using Siemens.Welrator.Safety.Compiler.Interfaces.Feedback;

namespace Siemens.Welrator.Safety.Compiler.Interfaces.CodeGeneration
{
    internal interface ICodedTreeWriter
    {
        void WriteTree(ICodedTree codedTree, IProgressFeedback progressFeedback, IFCompileData fCompileData);

        void WriteDatablocks(ICodedTree codedTree, IProgressFeedback progressFeedback);

        void UpdateBlockInterface(ICodedTree codedTree, IProgressFeedback progressFeedback);
    }
}
