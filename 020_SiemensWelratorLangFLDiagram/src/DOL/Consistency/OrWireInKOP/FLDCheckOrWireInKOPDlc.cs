/*
 * Plugs the OR-wire-in-KOP check into the consistency framework as a DLC that answers both object
 * checks and transaction checks. Each interface member forwards to a private method. CanDo asks
 * CheckLanguageAffected whether the object qualifies at low level. Do creates a logger and runs
 * CheckAndRepairOrWireInKOP over the code block's compile units. DoLowLevel does no work and
 * reports success. Transaction checks always run without repair, and ICheckOnTransaction.CanDo
 * returns false for every object.
 */
using System;
using System.Collections.Generic;
using Siemens.Automation.Basics;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Consistency;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Consistency.OrWireInKOP
{
    internal class FLDCheckOrWireInKOPDlc : BaseConsistencyProviderDlc, ICheckObject, ICheckOnTransaction
    {
        /// <summary>
        /// This instance initializer can read the static short id because static fields are set
        /// before any instance exists, so the identifier becomes "FLD Check O Wire in KOP
        /// (C0022:FLD:0039)".
        /// </summary>
        private string m_ComponentIdentifier =
            string.Format("FLD Check O Wire in KOP (C0022:{0}:0039)", m_ComponentShortId);

        private static string m_ComponentShortId = "FLD";

        public FLDCheckOrWireInKOPDlc()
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

            // The clone is a new instance attached to the given working context. If attaching
            // fails, DlcManagerException is thrown and the clone is not returned.
            FLDCheckOrWireInKOPDlc clone = new FLDCheckOrWireInKOPDlc();
            if (!clone.Attach(workingContext))
            {
                throw new DlcManagerException("FLDCheckTypeOfConstants.Attach method failed.");
            }
            return clone;
        }

        #region Consistency Checks from here

        private bool CanDo(ISplObjectInfo splObject, ICheckConsistencyService service)
        {
            return CheckLanguageAffected.CanDoLowLevel(splObject, service, false);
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

            // Objects that fail the high-level language test count as passing, with no logger
            // created and nothing reported.
            if (!CheckLanguageAffected.CanDoHighLevel(splObject, service, false, true, true))
            {
                return true;
            }

            bool result = true;

            // The logger is created before the block-language test, so a block whose language
            // cannot hold FLD compile units still reaches ReportSuccess with result true.
            Logger.IFLDCheckAndRepairLogger logger = GetNewFLDCheckAndRepairLogger(service, repair);
            ICodeBlock codeBlock = GetCodeBlock(splObject);


            if (IsBlockLanguageWhereFLDCompileUnitsCanExist(splObject))
            {
                CheckAndRepairOrWireInKOP checkAndRepairOrWireInKop = new CheckAndRepairOrWireInKOP(logger, service.Context);
                // The &= keeps result false once any unit has unresolved OR parts.
                result &= checkAndRepairOrWireInKop.ExecuteCommentCheckRepair(codeBlock.CompileUnits, repair);
            }

            // Success is reported only when every unit passed; failures were already logged per
            // part inside ExecuteCommentCheckRepair.
            if (result)
            {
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
        /// The repair flag is dropped because the low-level step does no work and always returns
        /// true.
        /// </summary>
        bool ICheckObject.DoLowLevel(ISplObjectInfo splObject, bool repair, ICheckConsistencyService service)
        {
            return DoLowLevel(splObject, service);
        }

        #endregion
    }
}
