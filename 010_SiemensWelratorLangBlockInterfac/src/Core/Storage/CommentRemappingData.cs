using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.Lang.BlockInterface.Core.Storage
{
    /// <summary>
    /// Pairs a comment text with its MlcId string; both are fixed once created.
    /// </summary>
    internal sealed class CommentRemappingData
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="CommentRemappingData" /> class.
        /// </summary>
        /// <param name="comment">The comment.</param>
        /// <param name="mlcId">The MLC identifier.</param>
        internal CommentRemappingData(CoreTextAttribute comment, string mlcId)
        {
            Comment = comment;
            MlcId = mlcId;
        }

        internal CoreTextAttribute Comment { get; }

        internal string MlcId { get; }


    }
}
