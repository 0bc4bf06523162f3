/*
 * Creates a text list manager for a given graph code block.
 */
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.PlcLanguages.GraphBlockLogic
{
    public interface IGraphTextListManagerFactory
    {
        IGraphTextListManager CreateGraphTextListManagerForBlock(ICodeBlock graphBlock);
    }
}
