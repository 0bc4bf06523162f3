using System;
using System.Collections.Generic;
using Siemens.Automation.CommonServices;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Openness
{
    /// <summary>
    /// Used for binding OTC Proxy object "TokenAndCommentsOpns"
    /// Represents pair of (Token, Single comment or multiple comment sections), or
    /// single comment or multiple comment sections
    /// </summary>
    public class TokenAndCommentsOpns
    {
        /// <summary>
        /// Gets or sets the token.
        /// </summary>
        /// <value>The token.</value>
        public TokenOpns Token { get; set; }

        /// <summary>
        /// Gets or sets the comment g list.
        /// </summary>
        /// <value>The comment g list.</value>
        public IList<CommentGOpns> CommentGList { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is comment G list defined.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is comment G list defined; otherwise, <c>false</c>.
        /// </value>
        public Boolean IsCommentGListDefined { get; set; }
    }
}
