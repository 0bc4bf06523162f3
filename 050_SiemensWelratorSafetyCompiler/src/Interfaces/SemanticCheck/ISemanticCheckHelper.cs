using Siemens.Welrator.Safety.Compiler.SemanticCheck;
using Siemens.Welrator.Safety.Interface.Feedback;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.TreeBuilder;
using Siemens.Welrator.Safety.Interface.TreeBuilder.Nodes;

namespace Siemens.Welrator.Safety.Compiler.Interfaces.SemanticCheck
{
    /// <summary>
    /// Builds names and feedback entries that point the user at the offending block.
    /// </summary>
    internal interface ISemanticCheckHelper
    {
        /// <summary>
        /// Gets block name and block number.
        /// </summary>
        /// <param name="dataMember">Block with based block number and block name</param>
        string GetFullQualifiedName(IFDataMember dataMember);

        /// <summary>
        /// Gets the definition to create a block feedback for the errors and warnings
        /// from an usage
        /// </summary>
        /// <param name="blockUsage">the block usage with the member and the target</param>
        IFeedbackEditorDefinition GetFeedbackEditorDefinition(IBlockUsages blockUsage);

        /// <summary>
        /// Creates a block feedback for a plain node
        /// </summary>
        IFeedbackEntry GetCodeBlockFeedbackSection(ISemanticContext semanticContext,
            IFBlock erroneousBlock, IFBlock usedInBlock, int networkId, IFNode node);

        /// <summary>
        /// Creates a block feedback for a usage
        /// </summary>
        /// <param name="blockUsage">the block usage with the member and the target</param>
        IFeedbackEntry GetCodeBlockFeedbackSection(ISemanticContext semanticContext,
            IBlockUsages blockUsage);
    }
}
