/*
 * Plugs the FLD connection-wiring check into the consistency framework under two interfaces.
 * ICheckObject passes on the caller's repair flag, while ICheckOnTransaction always checks without
 * repairing. CanDo defers to CheckLanguageAffected.CanDoLowLevel, and DoLowLevel does no work. Do
 * confirms that the object is affected, creates a logger, runs CheckFLDConnectionWiring on the
 * code block's compile units, and reports success only when nothing was found. CloneDlc creates an
 * attached copy for each working context.
 */
#region Used Namespaces

using System;
using System.Collections.Generic;
using Siemens.Automation.Basics;
using Siemens.Automation.DomainServices;
using Siemens.Automation.DomainServices.Interfaces;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Welrator.Lang.FLDiagram.DOL.Consistency.ConnectionWiring;
using Siemens.Welrator.Lang.FLDiagram.DOL.Consistency.Logger;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.Lang.PLInterface;
using Siemens.Welrator.Lang.Symbols.Internal;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Consistency;

#endregion

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Consistency.ConnectionWiring
{
    /// <summary>
    /// Consistency provider for connection wiring. Each explicit interface member only forwards to
    /// one of the private methods, so the behaviour is the same on both paths.
    /// </summary>
    internal class FLDCheckConnectionWiringDlc : BaseConsistencyProviderDlc, ICheckObject, ICheckOnTransaction
    {
        #region Constructor

        /// <summary>
        /// Publishes the component identifier and short id through the base class properties.
        /// Because the static short id is set before any instance exists, the identifier reads "FLD
        /// Check Connection Wiring (C0022:FLD:0031)".
        /// </summary>
        public FLDCheckConnectionWiringDlc()
        {
            ComponentIdentifier = m_ComponentIdentifier;
            ComponentShortId = m_ComponentShortId;
        }

        #endregion

        #region Methods

        /// <summary>
        /// Creates a new instance and attaches it to the given working context. A failed Attach
        /// throws DlcManagerException rather than returning an unattached provider.
        /// </summary>
        protected override IDlc CloneDlc(IWorkingContext workingContext)
        {
            if (workingContext == null)
            {
                throw new ArgumentNullException("workingContext");
            }

            FLDCheckConnectionWiringDlc dlc = new FLDCheckConnectionWiringDlc();

            if (!dlc.Attach(workingContext))
            {
                throw new DlcManagerException("FLDCheckConnectionWiring.Attach method failed.");
            }

            return dlc;
        }

        private bool CanDo(ISplObjectInfo splObject, ICheckConsistencyService service)
        {
            return CheckLanguageAffected.CanDoLowLevel(splObject, service, false);
        }

        /// <summary>
        /// Always returns true. All of the wiring work is done in Do.
        /// </summary>
        private bool DoLowLevel(ISplObjectInfo splObject, ICheckConsistencyService service)
        {
            // Nothing to do here.
            return true;
        }

        /// <summary>
        /// Returns true when the object is not affected, because there is nothing to check.
        /// Otherwise it returns the result of the wiring check.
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

            // The logger is created before the language test, so ReportSuccess can still run when
            // the block has no FLD compile units.
            IFLDCheckAndRepairLogger checkAndRepairLogger = GetNewFLDCheckAndRepairLogger(service, repair);
            ICodeBlock blockToCheck = GetCodeBlock(splObject);
            // If FLD compile units cannot exist in this block's language, retValue stays true and
            // success is reported.
            if (IsBlockLanguageWhereFLDCompileUnitsCanExist(splObject))
            {
                CheckFLDConnectionWiring fldCheckConnectionWiring = new CheckFLDConnectionWiring(checkAndRepairLogger, service.Context);
                retValue &= fldCheckConnectionWiring.ExecuteCheckRepair(blockToCheck.CompileUnits, repair);
            }

            // Success is reported only when every unit passed. Findings have already been logged
            // one by one by CheckFLDConnectionWiring.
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
        /// Yields only the code block data type, so transaction checks are limited to code blocks.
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
        /// The transaction path never repairs; it always passes false.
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
        /// The repair flag is ignored because DoLowLevel does no work.
        /// </summary>
        bool ICheckObject.DoLowLevel(ISplObjectInfo splObject, bool repair, ICheckConsistencyService service)
        {
            return DoLowLevel(splObject, service);
        }

        #endregion

        #region Fields

        /// <summary>
        /// The identifier is built from the static short id declared below it.
        /// </summary>
        private string m_ComponentIdentifier = "FLD Check Connection Wiring (C0022:" + m_ComponentShortId + ":0031)";
        private static string m_ComponentShortId = "FLD";

        #endregion
    }
}
