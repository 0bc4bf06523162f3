using System.Collections.Generic;
using Siemens.Automation.Basics;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Welrator.Lang.FLDiagram.DOL.Consistency.Logger;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Consistency;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Consistency.TemplateVariablesOfParts
{
    /// <summary>
    /// Declares the dynamic link component (DLC) of the supplementary consistency provider for FLD (FLG) XML checks
    /// and repairs on blocks of type OB, FC, FB for FLD language.
    /// It provides the checks and fixes for template variable errors in network XML.
    /// </summary>
    internal class FLDCheckTemplateVariablesOfPartsDlc : BaseConsistencyProviderDlc, ICheckObject, ICheckOnTransaction
    {

        /// <summary>
        /// Identifier of this provider. Its short id must stay "FLD", as the note at
        /// c_ComponentShortId explains.
        /// </summary>
        private const string c_ComponentIdentifier = "FLD Check Template Variables of Part (not LREF) in FLG XML (C0022:FLD:003D)";

        /// <summary>
        /// Constructor of class FLDCheckTemplateVariablesOfPartsDlc.
        /// </summary>
        public FLDCheckTemplateVariablesOfPartsDlc()
        {

            // assign the instance Id -- Mandatory
            base.ComponentIdentifier = c_ComponentIdentifier;

            // c_ComponentShortId is a constant, so using it here, before its declaration at the
            // end of the class, is valid.
            base.ComponentShortId = c_ComponentShortId;
        }

        /// <summary>
        /// This method creates a clone of a dynamic link component (DLC).
        /// </summary>
        /// <param name="workingContext">
        /// The WorkingContext with whom the SCP component will be attached
        /// </param>
        /// <returns>
        /// A clone of the DLC without the original's content.
        /// Only versioning information and similar shall be copied to the clone
        /// </returns>
        protected override IDlc CloneDlc(IWorkingContext workingContext)
        {
            // Fail at once on a null context, before a component is built that could never be
            // attached.
            if (workingContext == null)
            {
                throw new System.ArgumentNullException("workingContext");
            }
            FLDCheckTemplateVariablesOfPartsDlc newDlc = new FLDCheckTemplateVariablesOfPartsDlc();

            // A clone that cannot be attached is rejected with an exception, never returned.
            if (!((IDlc)newDlc).Attach(workingContext))
            {
                throw new DlcManagerException("FLDCheckTemplateVariablesOfParts.Attach method failed.");
            }

            return newDlc;
        }

        #region ICheckOnTransaction Members

        /// <summary>
        /// Determines whether the current check/repair can be done/executed on the given SPL object.
        /// </summary>
        /// <param name="splObject">
        /// The SPL object to be checked / repaired.
        /// </param>
        /// <param name="checkConsistencyService">
        /// The check engine that does host the consistency provider wiring (i.e the caller)
        /// </param>
        /// <returns>Returns true or false.</returns>
        bool ICheckOnTransaction.CanDo(ISplObjectInfo splObject, ICheckConsistencyService checkConsistencyService)
        {
            return CanDo(splObject, checkConsistencyService);
        }

        /// <summary>
        /// Identifies the supported product(s) by id.
        /// </summary>
        int ICheckOnTransaction.ProductId
        {
            get
            {
                // Product id shared by all three FLD providers shown.
                return 34;
            }
        }

        /// <summary>
        /// Identifies the supported type(s) as TypeId.
        /// </summary>
        IEnumerable<TypeId> ICheckOnTransaction.SupportedTypes
        {
            get
            {
                // Only code blocks are offered to this provider.
                yield return CodeBlockData.TypeId;
            }
        }

        /// <summary>
        /// Executes the check/repair on the given instance of an SPL object.
        /// This method checks the template variables of the parts used in FLD networks.
        /// </summary>
        /// <param name="splObject">
        /// The SPL object to be checked / repaired.
        /// </param>
        /// <param name="service">
        /// The check engine that does host the consistency provider wiring (i.e the caller)
        /// </param>
        /// <returns>
        /// true for successful checking (no issue found, issue/issues successfully corrected by repair)<br/>
        /// false for unsuccessful checking (issue/issues found by check (without repair), issues not corrected by repair)</returns>
        bool ICheckOnTransaction.Do(ISplObjectInfo splObject, ICheckConsistencyService service)
        {
            // A transaction check runs without repair and marks the call as a transaction check.
            return Do(splObject, service, false, true);
        }

        /// <summary>
        /// Executes the check/repair on the given instance of an SPL object.
        /// This method is intended to run at a certain low level of application.
        /// </summary>
        /// <param name="splObject">
        /// The SPL object to be checked / repaired.
        /// </param>
        /// <param name="service">
        /// The check engine that does host the consistency provider wiring (i.e the caller)
        /// </param>
        bool ICheckOnTransaction.DoLowLevel(ISplObjectInfo splObject, ICheckConsistencyService service)
        {
            // The low-level pass always reports success.
            return DoLowLevel(splObject, service);
        }

        #endregion

        #region Interface ICheckObject

        /// <summary>
        /// Determines whether the current check/repair can be done/executed on the given SPL object.
        /// </summary>
        /// <param name="splObject">
        /// The SPL object to be checked / repaired.
        /// </param>
        /// <param name="checkConsistencyService">
        /// The check engine that does host the consistency provider wiring (i.e the caller)
        /// </param>
        /// <returns>Returns true or false.</returns>
        bool ICheckObject.CanDo(ISplObjectInfo splObject, ICheckConsistencyService checkConsistencyService)
        {
            // Standalone checks use the same gate as transaction checks.
            return CanDo(splObject, checkConsistencyService);
        }

        /// <summary>
        /// Executes the check/repair on the given instance of an SPL object.
        /// This method checks the template variables of the parts used in FLD networks.
        /// </summary>
        /// <param name="splObject">
        /// The SPL object to be checked / repaired.
        /// </param>
        /// <param name="repair">
        /// true to repair the found inconsistencies,<br/>
        /// false to only log the found inconsistencies.
        /// </param>
        /// <param name="service">
        /// The check engine that does host the consistency provider wiring (i.e the caller)
        /// </param>
        /// <returns>
        /// true for successful checking (no issue found, issue/issues successfully corrected by repair)<br/>
        /// false for unsuccessful checking (issue/issues found by check (without repair), issues not corrected by repair)</returns>
        bool ICheckObject.Do(ISplObjectInfo splObject, bool repair, ICheckConsistencyService service)
        {

            // A standalone check forwards the caller's repair flag and marks the call as not a
            // transaction check.
            return Do(splObject, service, repair, false);
        }

        /// <summary>
        /// Executes the check/repair on the given instance of an SPL object.
        /// This method is intended to run at a certain low level of application.
        /// </summary>
        /// <param name="splObject">
        /// The SPL object to be checked / repaired.
        /// </param>
        /// <param name="repair">
        /// true to repair the found inconsistencies,<br/>
        /// false to only log the found inconsistencies.
        /// </param>
        /// <param name="service">
        /// The check engine that does host the consistency provider wiring (i.e the caller)
        /// </param>
        bool ICheckObject.DoLowLevel(ISplObjectInfo splObject, bool repair, ICheckConsistencyService service)
        {
            // The repair flag is ignored because the low-level pass does no work.
            return DoLowLevel(splObject, service);
        }

        #endregion

        /// <summary>
        /// Determines whether the current check/repair can be done/executed on the given SPL object.
        /// </summary>
        /// <param name="splObject">
        /// The SPL object to be checked / repaired.
        /// </param>
        /// <param name="service">
        /// The check engine that does host the consistency provider wiring (i.e the caller)
        /// </param>
        /// <returns>Returns true or false.</returns>
        private bool CanDo(ISplObjectInfo splObject, ICheckConsistencyService service)
        {
            // Unlike the other two providers, this one passes true as the third gate argument.
            return CheckLanguageAffected.CanDoLowLevel(splObject, service, true);
        }

        /// <summary>
        /// Executes the check/repair on the given instance of an SPL object.
        /// This method is intended to run at a certain low level of application.
        /// </summary>
        /// <param name="splObject">
        /// The SPL object to be checked / repaired.
        /// </param>
        /// <param name="service">
        /// The check engine that does host the consistency provider wiring (i.e the caller)
        /// </param>
        private bool DoLowLevel(ISplObjectInfo splObject, ICheckConsistencyService service)
        {

            // Always true, so the low-level stage never affects the result.
            return true;
        }

        /// <summary>
        /// Executes the check/repair on the given instance of an SPL object.
        /// This methods serves as a dispatcher method for the various check- and repair- methods.
        /// </summary>
        /// <param name="splObject">
        /// The SPL object to be checked / repaired.
        /// </param>
        /// <param name="repair">
        /// true to repair the found inconsistencies,<br/>
        /// false to only log the found inconsistencies.
        /// </param>
        /// <returns>
        /// true for successful checking (no issue found, issue/issues successfully corrected by repair)<br/>
        /// false for unsuccessful checking (issue/issues found by check (without repair), issues not corrected by repair)</returns>
        private bool Do(ISplObjectInfo splObject, ICheckConsistencyService service, bool repair, bool isTransactionCheck)
        {
            if (splObject == null)
            {
                throw new System.ArgumentNullException("splObject");
            }
            if (service == null)
            {
                throw new System.ArgumentNullException("service");
            }
            // An object the high-level gate rejects counts as consistent, and nothing is logged.
            if (!CheckLanguageAffected.CanDoHighLevel(splObject, service, false, false, true))
            {
                return true;
            }
            // allOk is returned as the result of this method.
            bool allOk = true;

            // The logger is created before the language test, so ReportSuccess can run even for
            // blocks without FLD compile units.
            IFLDCheckAndRepairLogger checkAndRepairLogger = GetNewFLDCheckAndRepairLogger(service, repair);
            ICodeBlock block = GetCodeBlock(splObject);
            if (IsBlockLanguageWhereFLDCompileUnitsCanExist(splObject))
            {
                CheckTemplateVariablesOfPartsCUC checkTemplateVariablesOfPartsCUC =
                    new CheckTemplateVariablesOfPartsCUC(checkAndRepairLogger, service.Context);
                // The checker walks all compile units of the block itself and skips those that are
                // empty or not FLD.
                allOk = checkTemplateVariablesOfPartsCUC.Do(block.CompileUnits, repair);
            }

            if (allOk)
            {
                checkAndRepairLogger.ReportSuccess();
            }

            return allOk;
        }

        /// <summary>
        /// Method for instantiation of IFLDCheckAndRepairLogger containing repair option.
        /// </summary>
        /// <param name="service">
        /// The check engine that does host the consistency provider wiring
        /// </param>
        /// <param name="repair">
        /// Value for repair option.
        /// </param>
        /// <returns>
        /// Instance of IFLDCheckAndRepairLogger.
        /// </returns>
        private IFLDCheckAndRepairLogger GetNewFLDCheckAndRepairLogger(ICheckConsistencyService service, bool repair)
        {
            // Loggers of this provider carry the shared short id "FLD".
            return CheckLanguageAffected.GetNewFLDCheckAndRepairLogger(service, repair, c_ComponentShortId);
        }

        /// <summary>
        /// Method that checks whether the block has affected language.
        /// </summary>
        /// <param name="splObject">
        /// The SPL object to be checked.
        /// </param>
        /// <returns>
        /// Result whether the block has affected language.
        /// </returns>
        private bool IsBlockLanguageWhereFLDCompileUnitsCanExist(ISplObjectInfo splObject)
        {
            return CheckLanguageAffected.IsBlockLanguageWhereFLDCompileUnitsCanExist(splObject);
        }

        /// <summary>
        /// Method for return ICodeBlock instance by spl object.
        /// </summary>
        /// <param name="splObject">
        /// The SPL object to be checked.
        /// </param>
        /// <returns></returns>
        private static ICodeBlock GetCodeBlock(ISplObjectInfo splObject)
        {
            return CheckLanguageAffected.GetCodeBlock(splObject);
        }

        // since the message 'Check Consistency of 0 block(s)' require finding other instances
        // of this class in the process regardless of their loaded component version,
        // no enhancements of this or inherited classes required,
        // just make sure newly added classes have the same identifier.
        const string c_ComponentShortId = "FLD";
    }
}
