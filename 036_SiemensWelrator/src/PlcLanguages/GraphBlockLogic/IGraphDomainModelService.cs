using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.PlcLanguages.GraphBlockLogic
{
    /// <summary>
    /// Builds domain models either from an existing code block or from a parent, name and number
    /// without a built block.
    /// </summary>
    public interface IGraphDomainModelService
    {
        /// <summary>
        /// Create the GraphDomainModel.
        /// </summary>
        /// <param name="codeBlock">The built code block.</param>
        IGraphDomainModel CreateGraphDomainModel(ICodeBlock codeBlock, bool forImport = false, bool disableErrorLogging = false);
        /// <summary>
        /// Create the graph domain model. (Used for XRef with customized codeblock access function)
        /// </summary>
        /// <param name="parent">The parent.</param>
        /// <param name="name">The name.</param>
        /// <param name="number">The number.</param>
        /// <param name="graphPlus">if set to <c>true</c> [graph plus].</param>
        IGraphDomainModel CreateGraphDomainModel(ICoreObject parent, string name, int number, bool graphPlus);
    }
}
