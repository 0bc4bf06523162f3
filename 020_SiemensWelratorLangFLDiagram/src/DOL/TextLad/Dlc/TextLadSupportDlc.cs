/*
 * Exposes TextLad support through the DLC mechanism. Clone produces a new instance attached to the
 * given working context. The two getters hand out supporters on each call: one is built by a
 * factory from a compile unit, and the other is looked up as a language service on a code block.
 */
using System;
using Siemens.Automation.Basics;
using Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Support;
using Siemens.Welrator.Lang.FLDiagram.DOLInternal.TextLad;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Dlc
{
    internal class TextLadSupportDlc : DlcBase, ITextLadSupportDlc
    {
        #region methods
        protected override IDlc Clone(IWorkingContext workingContext)
        {
            // A null context is rejected before any instance is made, so Clone never returns an
            // unattached copy.
            if (workingContext == null) { throw new ArgumentNullException(nameof(workingContext)); }

            var result = new TextLadSupportDlc();
            ((IDlc)result).Attach(workingContext);
            return result;
        }
        /// <summary>
        /// Creates a new TextLadSupporter for the given CompileUnit.
        /// </summary>
        /// <param name="compileUnit"></param>
        /// <returns></returns>
        public ITextLadSupporter GetNewTextLadSupporter(ICompileUnit compileUnit)
        {
            return new TextLadSupportFactory().GetTextLadSupport(compileUnit);
        }

        /// <summary>
        /// Creates a new TextFldBlockSupporter for the given CodeBlock.
        /// </summary>
        /// <param name="codeBlock"></param>
        /// <returns></returns>
        public ITextFldBlockSupporter GetNewTextFldBlockSupporter(ICodeBlock codeBlock)
        {
            // A null code block gives null rather than an exception; otherwise the result is
            // whatever the block's language service lookup returns.
            return codeBlock?.GetLanguageService<ITextFldBlockSupporter>();
        }
        #endregion methods
    }
}
