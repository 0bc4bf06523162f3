using System.Collections.Generic;
using System.Globalization;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.BRIVOBEX.OpennessSupport
{
    /// <summary>
    /// Interface for multi-lingual line comments.
    /// </summary>
    internal interface ISCLOpennessMultilingualLineCommentInserted : ISCLOpennessNode
    {
        /// <summary>
        /// Comment id. 
        /// </summary>
        int CommentId { get; }

        /// <summary>
        /// Multi-lingual comment list, keyed by culture.
        /// </summary>
        IDictionary<CultureInfo, string> MlcList { get; }
    }
}
