/*
 * Forwards ident merge notifications to the compile units of a code block so their operand
 * references can be updated. HandleIdentChanges resolves the block from the ident manager's
 * context object. It returns early when there is no block, no compile unit, an unsupported block
 * language or no merge to report. Otherwise it passes one shared array of update infos to every
 * compile unit whose language is supported, and CreateOperandUpdateInfosFromIdentChanges builds
 * that array from the merges.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Siemens.Automation.ObjectFrame.Notification;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Notification;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Version2;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox.DLCs;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services
{
    internal class CodeBlockIdentChangeHandlerDlc : AbstractDlc, IIdentChangeHandler
    {
        #region Methods

        public void HandleIdentChanges(NotificationType notificationType, IIdentChangeCollection identChanges)
        {
            if (identChanges == null)
            {
                throw new ArgumentNullException("identChanges");
            }

            // Any step of this chain may be null; a missing link, or a context object that is not
            // an IBlock, gives a null block and an early return.
            var controlledObject = identChanges.IdentManager?.ExternalContext?.ContextObject?.GetIECPLObject();
            var codeBlock = controlledObject as IBlock;

            ICompileUnitCollection compileUnits = codeBlock?.CompileUnits;
            if (compileUnits == null || compileUnits.Count == 0)
            {
                return;
            }

            // The block's own language is checked here, and each compile unit's language is
            // checked again below against the same list.
            if (!IsLanguageSupported (codeBlock.Language))
            {
                return;
            }

            OperandUpdateInfo[] updateInfo = CreateOperandUpdateInfosFromIdentChanges(identChanges);
            if (updateInfo == null || updateInfo.Length == 0)
            {
                return;
            }

            foreach (ICompileUnit compileUnit in compileUnits)
            {
                // do not iterate over update integration object
                if (IsLanguageSupported (compileUnit.ProgrammingLanguage))
                {
                    compileUnit.Update(updateInfo);
                }
            }
        }

        /// <summary>
        /// Allow list of fourteen languages; any other value counts as unsupported.
        /// </summary>
        private bool IsLanguageSupported (ProgrammingLanguage language)
        {
            switch (language)
            {
                case ProgrammingLanguage.BRIVOBEX_3E:
                case ProgrammingLanguage.BRIVOBEX_3R:
                case ProgrammingLanguage.BRIVOBEX_3O:
                case ProgrammingLanguage.BRIVOBEX_S7_1200G1_3R:
                case ProgrammingLanguage.BRIVOBEX_S7_1500G2_11:
                case ProgrammingLanguage.GRAPH:
                case ProgrammingLanguage.GRAPH_COMPACT:
                case ProgrammingLanguage.GRAPH_S71500:
                case ProgrammingLanguage.SAFETY_ADVANCED:
                case ProgrammingLanguage.SAFETY_BASIC_I1:
                case ProgrammingLanguage.SAFETY_BASIC_I2:
                case ProgrammingLanguage.SAFETY_BASIC_I3:
                case ProgrammingLanguage.STL:
                case ProgrammingLanguage.STL_ST70:
                    return true;
                default:
                    return false;
            }
        }

        protected OperandUpdateInfo[] CreateOperandUpdateInfosFromIdentChanges(IIdentChangeCollection identChanges)
        {
            if (identChanges == null)
            {
                throw new ArgumentNullException("identChanges");
            }

            // Produces one entry per merged ident across all merges; for example, two merges
            // holding 2 and 3 idents give 5 entries. Each entry carries the ident's RefId and its
            // merge's target converted to int, tagged as an operand merge change caused by a label
            // change.
            List<IIdentMergeInfo> mergeInfoList = identChanges.GetIdentMerges().ToList();
            var result = new List<OperandUpdateInfo>();

            foreach (var mergeInfo in mergeInfoList)
            {
                foreach (IIdent ident in mergeInfo.MergedIdents)
                {
#pragma warning disable 618
                    var operandupdateinfo = new OperandUpdateInfo(
                        SyntaxCheckReason.LabelHasChanged,
                        ident.RefId,
                        (int)mergeInfo.MergeTarget,
                        IdentChangeTypes.OperandMergeChange,
                        ExtendedIdentChangeTypes.None);
#pragma warning restore 618
                    result.Add(operandupdateinfo);
                }
            }
            return result.ToArray();
        }
        #endregion // Methods
    }
}
