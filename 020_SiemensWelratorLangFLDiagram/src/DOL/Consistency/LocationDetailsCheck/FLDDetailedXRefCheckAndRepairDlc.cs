/*
 * Consistency provider that plugs the detailed FLD cross-reference location check into both the
 * object check, with optional repair, and the on-transaction check, for code blocks. Both
 * interfaces lead into one private Do. Do skips objects the language filter excludes and runs
 * CheckFLDXRefLocationContent over the block's compile units when the block's language can contain
 * FLD compile units. When nothing is found, it reports success through a per-call logger. The
 * low-level entry points do no work and return true.
 */
using System;
using System.Collections.Generic;
using Siemens.Automation.Basics;
using Siemens.Welrator.Lang.FLDiagram.DOL.Consistency.Logger;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Utilities;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Consistency;
using Siemens.Automation.ObjectFrame.Meta;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Consistency.LocationDetailsCheck
{
    /// <summary>
    /// Provides a consistency check and repair for 'Detailed IIdentXRefLocations Check (C0022:FLD:0020 / C0022:FLD:0021)'.
    /// </summary>
    internal class FLDDetailedXRefCheckAndRepairDlc : BaseConsistencyProviderDlc, ICheckObject, ICheckOnTransaction
    {
        #region fields

        #region constants

        /// <summary>
        /// The component identifier string that can be used for diagnostic purposes (e.g. logger services).
        /// </summary>
        private string m_ComponentIdentifier = $"FLD Detailed IIdentXRefLocations Check (C0022:{m_ComponentShortId}:0020 / C0022:{m_ComponentShortId}:0021)";
        /// <summary>
        /// Although declared after m_ComponentIdentifier, this static field is initialized with the
        /// type, before any instance field initializer runs, so the identifier text already
        /// contains its value.
        /// </summary>
        private static string m_ComponentShortId = "FLD";

        #endregion

        #endregion

        #region construction/destruction & copy & assignment

        /// <summary>
        /// Initializes a new instance of the <see cref="FLDDetailedXRefCheckAndRepairDlc"/> class.
        /// </summary>
        public FLDDetailedXRefCheckAndRepairDlc()
        {
            // Publishes both identifiers through the base class properties for diagnostic use.
            ComponentIdentifier = m_ComponentIdentifier;
            ComponentShortId = m_ComponentShortId;
        }

        /// <summary>
        /// Creates a new instance.
        /// </summary>
        /// <param name="workingContext">The parent working context.</param>
        /// <returns>The new instance.</returns>
        protected override IDlc CloneDlc(IWorkingContext workingContext)
        {
            // Cloning attaches the new instance to the given working context. A null context or a
            // failed attach throws rather than returning an unattached instance.
            if (null == workingContext)
                throw new ArgumentNullException(nameof(workingContext));
            var dlc = new FLDDetailedXRefCheckAndRepairDlc();
            var success = ((IDlc)dlc).Attach(workingContext);
            if (false == success)
                throw new DlcManagerException("FLDDetailedXRefCheckAndRepair.Attach method failed.");
            return dlc;
        }

        #endregion

        #region static

        IEnumerable<TypeId> ICheckOnTransaction.SupportedTypes
        {
            get
            {
                // Only code blocks are offered to the on-transaction check.
                yield return CodeBlockData.TypeId;
            }
        }

        int ICheckOnTransaction.ProductId => 34;

        private bool CanDo(ISplObjectInfo splObject, ICheckConsistencyService service)
        {
            // Eligibility is delegated to the shared low-level language filter.
            return CheckLanguageAffected.CanDoLowLevel(splObject, service, false);
        }

        private bool DoLowLevel(ISplObjectInfo splObject, ICheckConsistencyService service)
        {
            // The low-level pass has nothing to check and returns true.
            return true;
        }

        private bool Do(ISplObjectInfo splObject, bool repair, ICheckConsistencyService service)
        {
            if (null == splObject)
            {
                throw new ArgumentNullException(nameof(splObject));
            }

            if (null == service)
            {
                throw new ArgumentNullException(nameof(service));
            }

            // Objects rejected by the high-level filter count as passing, so they neither fail the
            // check nor reach the logger.
            if (!CheckLanguageAffected.CanDoHighLevel(splObject, service, false, true, true))
            {
                return true;
            }

            bool nothingFound = true;
            // A fresh logger is created for each call, bound to the repair flag and this
            // component's short id.
            var logger = GetNewFLDCheckAndRepairLogger(service, repair);
            var codeBlock = GetCodeBlock(splObject);

            // For block languages without FLD compile units, the check is skipped and nothingFound
            // stays true, so success is still reported.
            if (IsBlockLanguageWhereFLDCompileUnitsCanExist(splObject))
            {
                var workingContext = codeBlock.GetLanguageService<IWorkingContext>();
                var blockLogicExtractionInterface = workingContext.DlcResolver.Get<IBlockLogicExtractionInterface>();

                var checkFLDXRefLocationContent = new CheckFLDXRefLocationContent(logger, blockLogicExtractionInterface, service.Context);

                // If the make information cannot tell whether the block needs compiling, it is
                // assumed to need it. The location comparison then accepts the access-kind
                // differences that a recompile could explain.
                if (!service.MakeInformation.TryGetNeedsToBeCompiled(codeBlock, out bool blockRequiresCompile))
                {
                    blockRequiresCompile = true;
                }

                // The content check's result decides whether success is logged and what this
                // provider returns.
                nothingFound &= checkFLDXRefLocationContent.ExecuteCommentCheckRepair(codeBlock.CompileUnits, repair, blockRequiresCompile);
            }

            if (nothingFound)
            {
                logger.ReportSuccess();
            }

            return nothingFound;
        }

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

        #region interface implementation

        bool ICheckOnTransaction.CanDo(ISplObjectInfo splObject, ICheckConsistencyService checkConsistencyService)
        {
            return CanDo(splObject, checkConsistencyService);
        }

        /// <summary>
        /// Consistency check for 'Detailed IIdentXRefLocations Check (C0022:FLD:0020 / C0022:FLD:0021)'.
        /// </summary>
        /// <param name="splObject">The object to be checked.</param>
        bool ICheckOnTransaction.Do(ISplObjectInfo splObject, ICheckConsistencyService service)
        {
            return Do(splObject, false, service);
        }

        bool ICheckOnTransaction.DoLowLevel(ISplObjectInfo splObject, ICheckConsistencyService service)
        {
            return DoLowLevel(splObject, service);
        }

        bool ICheckObject.CanDo(ISplObjectInfo splObject, ICheckConsistencyService checkConsistencyService)
        {
            return CanDo(splObject, checkConsistencyService);
        }

        bool ICheckObject.Do(ISplObjectInfo splObject, bool repair, ICheckConsistencyService service)
        {
            return Do(splObject, repair, service);
        }

        bool ICheckObject.DoLowLevel(ISplObjectInfo splObject, bool repair, ICheckConsistencyService service)
        {
            return DoLowLevel(splObject, service);
        }

        #endregion
    }
}
