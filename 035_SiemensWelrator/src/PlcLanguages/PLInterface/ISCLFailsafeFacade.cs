using Siemens.Automation.DomainServices;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using System;
using System.Collections.Generic;
#pragma warning disable 1570, 1584, 1591, 1573, 419

namespace Siemens.Welrator.PlcLanguages.PLInterface
{
    /// <summary>
    /// Works on the BRIVOBEX text of one code block, which is given through Init.
    /// </summary>
    [PublicUse]
    public interface ISCLFailsafeFacade
    {
        /// <summary>
        /// The BRIVOBEX text can be read and replaced as a whole.
        /// </summary>
        string BRIVOBEXPlainText { get;  set; }

        void Init(ICodeBlock codeBlock);

        /// <summary>
        /// Returns the text between the given begin and end tags.
        /// </summary>
        string BRIVOBEXGetTextpart(String beginTag, String endTag);

        /// <summary>
        /// Replaces an Ident in BRIVOBEX with a global tag, returns false on invalid input
        /// </summary>
        bool BRIVOBEXReplaceByMember(IIdent source, IBLTag globalTag);

        /// <summary>
        /// Replaces an Ident in BRIVOBEX with a constant as string, returns false on invalid input
        /// </summary>
        bool BRIVOBEXReplaceByConstantString(IIdent source, string constant);

        /// <summary>
        /// Dictionary with UIDs as keys and Idents as values
        /// </summary>
        void BRIVOBEXGetVariablesOfStatement(int lineNr, out IDictionary<int, IIdent> variables);

        /// <summary>
        /// Dictionary with UIDs as keys and Strings as values
        /// </summary>
        void BRIVOBEXGetConstantsOfStatement(int lineNr, out IDictionary<int, string> variables);       
    }
}
