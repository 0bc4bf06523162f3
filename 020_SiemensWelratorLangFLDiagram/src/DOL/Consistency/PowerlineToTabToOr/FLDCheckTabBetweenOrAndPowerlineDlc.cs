/*
 * Registers the check for a TAB between an OR and the powerline as a DLC serving both object
 * checks and transaction checks. The interface members forward to private methods. CanDo uses the
 * low-level language test. Do builds a logger and hands the code block's compile units to
 * CheckTabBetweenOrAndPowerline. DoLowLevel succeeds without inspecting anything. Transaction
 * checks always pass repair as false, and ICheckOnTransaction.CanDo returns false for any object.
 */
using System;
using System.Collections.Generic;
using Siemens.Automation.Basics;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Consistency;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Consistency.PowerlineToTabToOr
{
    internal class FLDCheckTabBetweenOrAndPowerlineDlc : BaseConsistencyProviderDlc, ICheckObject, ICheckOnTransaction
    {
        /// <summary>
        /// Reading the static short id here works because statics are initialized first, so the
        /// identifier becomes "FLD TAB between O and powerline (C0022:FLD:003B)".
        /// </summary>
        private string m_ComponentIdentifier =
            string.Format("FLD TAB between O and powerline (C0022:{0}:003B)", m_ComponentShortId);
        private static string m_ComponentShortId = "FLD";

        public FLDCheckTabBetweenOrAndPowerlineDlc()
        {
            ComponentIdentifier = m_ComponentIdentifier;
            ComponentShortId = m_ComponentShortId;
        }

        protected override IDlc CloneDlc(IWorkingContext workingContext)
        {
            if (workingContext == null)
            {
                throw new ArgumentNullException("workingContext");
            }

            FLDCheckTabBetweenOrAndPowerlineDlc clone = new FLDCheckTabBetweenOrAndPowerlineDlc();
            // Attach must succeed before the clone is handed out; otherwise DlcManagerException is
            // thrown and the clone is discarded.
            if (!clone.Attach(workingContext))
            {
                throw new DlcManagerException("FLDCheckTypeOfConstants.Attach method failed.");
            }
            return clone;
        }

        #region Consistency Checks from here

        private bool CanDo(ISplObjectInfo splObject, ICheckConsistencyService service)
        {
            return CheckLanguageAffected.CanDoLowLevel (splObject, service, false);
        }

        private bool DoLowLevel(ISplObjectInfo splObject, ICheckConsistencyService service)
        {
            return true;
        }

        private bool Do(ISplObjectInfo splObject, bool repair, ICheckConsistencyService service)
        {
            if (splObject == null)
            {
                throw new ArgumentNullException("splObject");
            }
            if (service == null)
            {
                throw new ArgumentNullException("service");
            }
            
            // All three flags are false here, whereas the OR-wire check passes true for the last
            // two. Objects that fail this test count as passing, with nothing logged.
            if (!CheckLanguageAffected.CanDoHighLevel(splObject, service, false, false, false))
            {
                return true;
            }
            
            bool result = true;
            
            // The logger is created before the language test, so a block that cannot hold FLD
            // compile units still gets ReportSuccess.
            Logger.IFLDCheckAndRepairLogger logger = GetNewFLDCheckAndRepairLogger(service, repair);
            ICodeBlock codeBlock = GetCodeBlock(splObject);
            
            if (IsBlockLanguageWhereFLDCompileUnitsCanExist(splObject))
            {
                var checkTabBetweenOrAndPowerline = new CheckTabBetweenOrAndPowerline(logger, service.Context);
                // result ends false only if the collection check returns false.
                result &= checkTabBetweenOrAndPowerline.ExecuteCommentCheckRepair(codeBlock.CompileUnits, repair);
            }

            if (result)
            {
                // Only a fully passing run reports success; a failing run reports nothing further
                // here.
                logger.ReportSuccess();
            }
            return result;
        }

        private Logger.IFLDCheckAndRepairLogger GetNewFLDCheckAndRepairLogger(ICheckConsistencyService service, bool repair)
        {
            return CheckLanguageAffected.GetNewFLDCheckAndRepairLogger(service, repair, m_ComponentShortId);
        }

        private bool IsBlockLanguageWhereFLDCompileUnitsCanExist(ISplObjectInfo splObject)
        {
            return CheckLanguageAffected.IsBlockLanguageWhereFLDCompileUnitsCanExist(splObject);
        }

        private static ICodeBlock GetCodeBlock(ISplObjectInfo splObject)
        {
            return CheckLanguageAffected.GetCodeBlock(splObject);
        }

        #endregion

        #region ICheckOnTransaction

        int ICheckOnTransaction.ProductId => 34;

        IEnumerable<TypeId> ICheckOnTransaction.SupportedTypes
        {
            get
            {
                yield return CodeBlockData.TypeId;
            }
        }

        bool ICheckOnTransaction.CanDo(ISplObjectInfo splObject, ICheckConsistencyService checkConsistencyService)
        {
            return false;
        }

        bool ICheckOnTransaction.Do(ISplObjectInfo splObject, ICheckConsistencyService service)
        {
            // Transaction-triggered checks always pass repair as false.
            return Do(splObject, false, service);
        }

        bool ICheckOnTransaction.DoLowLevel(ISplObjectInfo splObject, ICheckConsistencyService service)
        {
            return DoLowLevel(splObject, service);
        }

        #endregion

        #region ICheckObject

        bool ICheckObject.CanDo(ISplObjectInfo splObject, ICheckConsistencyService checkConsistencyService)
        {
            return CanDo(splObject, checkConsistencyService);
        }

        bool ICheckObject.Do(ISplObjectInfo splObject, bool repair, ICheckConsistencyService service)
        {
            return Do(splObject, repair, service);
        }

        /// <summary>
        /// The repair flag is ignored because DoLowLevel returns true without inspecting the
        /// object.
        /// </summary>
        bool ICheckObject.DoLowLevel(ISplObjectInfo splObject, bool repair, ICheckConsistencyService service)
        {
            return DoLowLevel(splObject, service);
        }

        #endregion
    }
}
