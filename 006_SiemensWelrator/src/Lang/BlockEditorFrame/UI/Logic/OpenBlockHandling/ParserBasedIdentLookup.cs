/*
 * Resolves an ident name against a block by parsing the text as an operand with the block's ident
 * manager. Parsing yields a temporary ident. That ident is mapped to its persistent counterpart,
 * and the temporary reference is then released. If the raw name yields nothing, the lookup is
 * retried once with the OperandQuoter's quoted form. Both attempts share one read-only
 * registration.
 */
using System;
using Siemens.Automation.DomainModel;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Utilities;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox.Extensions;
using Siemens.Welrator.Lang.CrossReference.DOLExternal;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;
using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.Lang.BlockEditorFrame.UI.Logic.OpenBlockHandling
{
    internal sealed class ParserBasedIdentLookup : IIdentLookup
    {
        #region IIdentLookup members
        public IIdent FindIdentByName(ICoreObject coreBlock, string identName)
        {
            if (coreBlock == null) throw new ArgumentNullException("coreBlock");
            if (identName == null) throw new ArgumentNullException("identName");

            // The block is converted to its business-logic form, because both its FeedbackContext
            // and its ident manager are read from that form.
            var block = (IBlock)((IIecplBusinessLogicFacade)IecplUtilitiesFacade.Instance).GetBusinessLogicBlock(coreBlock);
            IIdentManager identManager = (IIdentManager)((IIECPLObject)block).IdentManager;
            using (identManager.Register(IdentManagerRegisterMode.ReadOnly))
            {
                var idg = FindIdentByName(block, identManager, identName);
                if (idg != null)
                {
                    return idg;
                }

                // For example, if Motor Data.speed resolves to nothing, the second attempt uses
                // "Motor Data".speed. If both attempts fail, the result is null.
                string identNameQuoted = s_OperandQuoter.Quote(identName);
                var idq = FindIdentByName(block, identManager, identNameQuoted);
                return idq;
            }
        }

        private static IIdent FindIdentByName(IBlock block, IIdentManager identManager, string identName)
        {
            // A null result means the parser rejected the text, so no temporary ident exists that
            // would need releasing.
            var identToRelease = ParseToTemporaryIdent(identName, block, identManager);
            if (identToRelease == null)
            {
                return null;
            }

            // The persistent ident is looked up by the temporary ident's RefId before
            // DeleteReference releases it, so the reference must stay alive until this call
            // returns.
            var ident = identManager.Get(identManager.FindPersistentIdentByTemporaryIdent(identToRelease.RefId));
            identToRelease.DeleteReference();
            return ident;
        }

        private static IIdent ParseToTemporaryIdent(string text, IBlock block, IIdentManager identManager)
        {
            var parser = new Parser(Mnemonic.UserLanguage, true);
            // The parser reports through the block's own feedback context and resolves names
            // through the manager registered above.
            parser.FeedbackContext = block.FeedbackContext;
            //Check if the ident-text is valid and set the ident this member should be connected with
            parser.IdentManager = identManager;

            IIdent ident;
            int[] offsets;
            var resultOperand = parser.Operand(text, out ident, out offsets);

            if (!resultOperand)
            {
                return null;
            }

            return ident;
        }
        #endregion

        /// <summary>
        /// OperandQuoter holds no instance state and builds a new visitor on every Quote call, so
        /// one shared instance serves all lookups.
        /// </summary>
        private static readonly OperandQuoter s_OperandQuoter = new OperandQuoter();
    }
}
