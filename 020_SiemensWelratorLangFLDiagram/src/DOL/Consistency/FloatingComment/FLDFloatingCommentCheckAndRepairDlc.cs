/*
 * Plugs the FLD floating-comment check and repair into the consistency framework under two
 * interfaces. ICheckObject passes on the caller's repair flag, while ICheckOnTransaction always
 * runs in check-only mode. CanDo asks CheckLanguageAffected.CanDoLowLevel, and DoLowLevel does no
 * work and returns true. Do makes sure the object is affected and creates a logger. It then hands
 * the code block's compile units to FloatingCommentCheckAndRepair and reports success only if that
 * returns true. CloneDlc creates an attached copy for each working context.
 */
#region Used Namespaces

using System;
using System.Collections.Generic;
using Siemens.Automation.Basics;
using Siemens.Automation.DomainServices;
using Siemens.Automation.DomainServices.Interfaces;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Welrator.Lang.FLDiagram.DOL.CompileCache.Network;
using Siemens.Welrator.Lang.FLDiagram.DOL.Consistency.Logger;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.Lang.PLInterface;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Consistency;

#endregion

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Consistency.FloatingComment
{
    #region Class FLDFloatingCommentCheckAndRepairDlc

    /// <summary>
    /// Consistency provider for floating comments. Its explicit interface members all forward to
    /// the private CanDo, Do and DoLowLevel methods.
    /// </summary>
    internal class FLDFloatingCommentCheckAndRepairDlc : BaseConsistencyProviderDlc, ICheckObject, ICheckOnTransaction
    {
        #region Constructor

        /// <summary>
        /// Copies the identifier and short id into the base class properties. The static short id
        /// is set before the instance initializer runs, so the identifier reads "FLD Floating
        /// Comment Check And Repair (C0022:FLD:0004)".
        /// </summary>
        public FLDFloatingCommentCheckAndRepairDlc()
        {
            ComponentIdentifier = m_ComponentIdentifier;
            ComponentShortId = m_ComponentShortId;
        }

        #endregion

        #region Methods

        /// <summary>
        /// Each working context gets its own attached instance. If Attach fails,
        /// DlcManagerException is thrown instead of returning an unusable provider.
        /// </summary>
        protected override IDlc CloneDlc(IWorkingContext workingContext)
        {
            if (workingContext == null)
            {
                throw new ArgumentNullException("workingContext");
            }

            FLDFloatingCommentCheckAndRepairDlc dlc = new FLDFloatingCommentCheckAndRepairDlc();

            if (!dlc.Attach(workingContext))
            {
                throw new DlcManagerException("FLDFloatingCommentCheckAndRepair.Attach method failed.");
            }

            return dlc;
        }

        private bool CanDo(ISplObjectInfo splObject, ICheckConsistencyService service)
        {
            return CheckLanguageAffected.CanDoLowLevel(splObject, service, false);
        }

        /// <summary>
        /// Always returns true. The floating-comment work is done only in Do.
        /// </summary>
        private bool DoLowLevel(ISplObjectInfo splObject, ICheckConsistencyService service)
        {
            return true;
        }

        /// <summary>
        /// Null arguments throw. An object that CanDoHighLevel says is not affected counts as
        /// passing, and nothing is logged for it.
        /// </summary>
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

            bool checkLanguageAffected = CheckLanguageAffected.CanDoHighLevel(splObject, service, false,
                true, true);
            if (!checkLanguageAffected)
            {
                return true;
            }

            bool retValue = true;
            // The logger exists before the language test, so ReportSuccess can be called even when
            // the check itself never runs.
            IFLDCheckAndRepairLogger checkAndRepairLogger = GetNewFLDCheckAndRepairLogger(service, repair);
            ICodeBlock blockToCheck = GetCodeBlock(splObject);
           
            // If FLD compile units cannot exist in this block's language, retValue stays true and
            // success is reported.
            if (IsBlockLanguageWhereFLDCompileUnitsCanExist(splObject))
            {
                FloatingCommentCheckAndRepair fldFloatingCommentCheckAndRepair = new FloatingCommentCheckAndRepair(checkAndRepairLogger, service.Context);
                // In repair mode the result is false only for findings that were not repaired. In
                // check-only mode every finding makes it false.
                retValue &= fldFloatingCommentCheckAndRepair.ExecuteCommentCheckRepair(blockToCheck.CompileUnits, repair);
            }

            // Success is reported only when every unit passed. Individual findings are logged
            // inside FloatingCommentCheckAndRepair.
            if (retValue)
            {
                checkAndRepairLogger.ReportSuccess();
            }

            return retValue;
        }

        /// <summary>
        /// Gets a new instance of <see cref="IFLDCheckAndRepairLogger"/>.
        /// </summary>
        /// <param name="service">The check and repair service.</param>
        /// <param name="repair">the information whether the component is in Check Only or Check and Repair mode.</param>
        /// <returns>a new described logger.</returns>
        private IFLDCheckAndRepairLogger GetNewFLDCheckAndRepairLogger(ICheckConsistencyService service, bool repair)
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

        #region ICheckOnTransaction Members

        int ICheckOnTransaction.ProductId
        {
            get
            {
                return 34;
            }
        }

        /// <summary>
        /// Only code block data is offered for transaction checks.
        /// </summary>
        IEnumerable<TypeId> ICheckOnTransaction.SupportedTypes
        {
            get
            {
                yield return CodeBlockData.TypeId;
            }
        }

        bool ICheckOnTransaction.CanDo(ISplObjectInfo splObject, ICheckConsistencyService checkConsistencyService)
        {
            return CanDo(splObject, checkConsistencyService);
        }

        /// <summary>
        /// Transaction checks never repair; they always pass false.
        /// </summary>
        bool ICheckOnTransaction.Do(ISplObjectInfo splObject, ICheckConsistencyService service)
        {            
            return Do(splObject, false, service);           
        }

        bool ICheckOnTransaction.DoLowLevel(ISplObjectInfo splObject, ICheckConsistencyService service)
        {
            return DoLowLevel(splObject, service);
        }

        #endregion

        #region ICheckObject Members

        bool ICheckObject.CanDo(ISplObjectInfo splObject, ICheckConsistencyService checkConsistencyService)
        {
            return CanDo(splObject, checkConsistencyService);
        }

        bool ICheckObject.Do(ISplObjectInfo splObject, bool repair, ICheckConsistencyService service)
        {
            return Do(splObject, repair, service);
        }

        /// <summary>
        /// The repair flag is dropped because DoLowLevel does no work.
        /// </summary>
        bool ICheckObject.DoLowLevel(ISplObjectInfo splObject, bool repair, ICheckConsistencyService service)
        {
            return DoLowLevel(splObject, service);
        }

        #endregion

        #region Fields
        /// <summary>
        /// Built from the static short id below it, so the two declarations must stay consistent.
        /// </summary>
        private string m_ComponentIdentifier = "FLD Floating Comment Check And Repair (C0022:" + m_ComponentShortId + ":0004)";
        private static string m_ComponentShortId = "FLD";
        #endregion
    }

    #endregion // Class FLDFloatingCommentCheckAndRepairDlc
}
