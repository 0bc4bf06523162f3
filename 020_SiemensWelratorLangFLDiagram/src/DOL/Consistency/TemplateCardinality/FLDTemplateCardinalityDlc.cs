using System.Collections.Generic;
using Siemens.Automation.Basics;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Welrator.Lang.FLDiagram.DOL.Consistency.Logger;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Consistency;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Consistency.TemplateCardinality
{
    /// <summary>
    /// Declares the dynamic link component (DLC) of the supplementary consistency provider for FLD (FLG) XML checks
    /// and repairs on blocks of type OB, FC, FB for LAD/FBD/STL/Global DB for IXRORIO7 for FLD language.
    /// It provides the checks and fixes for templatevariable feature check and fix of part with configured
    /// cardinality value.
    /// </summary>
    /// <remarks>
    /// TemplateCardinality is a template with two fields as follows:
    /// (a) For all 16 bit wide <Part>Member Add</Part>, the field will be named as TemplateCardinality<br/>
    /// and its value set to be an integer in range (1-100)
    /// (b) For all 16 bit wide <Part>Count Up Down</Part>, the field will be named as TemplateSize
    /// and its value set to be one of 2 byte, 4 byte, 8 byte
    /// </remarks>
    internal class FLDTemplateCardinalityDlc : BaseConsistencyProviderDlc, ICheckObject, ICheckOnTransaction
    {
        /// <summary>
        /// As in the type-of-constants provider, the static short id is initialized before this
        /// instance initializer runs, so the text is always "FLD Networks (C0022:FLD:0001)".
        /// </summary>
        private string m_ComponentIdentifier = "FLD Networks (C0022:" + m_ComponentShortId + ":0001)";
        /// <summary>
        /// Shared short id. It must stay "FLD" to match the other FLD providers.
        /// </summary>
        static private string m_ComponentShortId = "FLD";

        /// <summary>
        /// Constructor of class FLDTemplateCardinalityDlc.
        /// </summary>
        public FLDTemplateCardinalityDlc()
        {

            // assign the instance Id -- Mandatory
            base.ComponentIdentifier = m_ComponentIdentifier;

            // Set after ComponentIdentifier so the base class holds both values before any check
            // runs.
            base.ComponentShortId = m_ComponentShortId;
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
            FLDTemplateCardinalityDlc newDlc = new FLDTemplateCardinalityDlc();
            // A clone that cannot be attached is rejected with an exception, so callers never get
            // a detached component.
            if (!((IDlc)newDlc).Attach(workingContext))
            {
                throw new DlcManagerException("FLDCheckAndRepair.Attach method failed.");
            }

            return newDlc;
        }

        #region ICheckObject interface

        /// <summary>
        /// Determines whether the current check/repair can be done/executed on the given SPL object (as interface method).
        /// This method can be used for standalone and consistency (transaction) checks.
        /// </summary>
        /// <param name="splObject">
        /// The SPL object to be checked / repaired.
        /// </param>
        /// <param name="service">
        /// The check engine that does host the consistency provider wiring (i.e the caller)
        /// </param>
        /// <returns>Returns true or false.</returns>
        bool ICheckObject.CanDo(ISplObjectInfo splObject, ICheckConsistencyService service)
        {
            // Standalone and transaction checks share one gate.
            return CanDo(splObject, service);
        }

        /// <summary>
        /// Executes the check/repair on the given instance of an SPL object (as interface method).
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
            // The private Do takes repair first; the arguments are reordered here on purpose.
            return Do(repair, splObject, service);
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
            // The low-level pass does nothing and always reports success, whatever the repair
            // flag.
            return true;
        }

        #endregion

        #region ICheckOnTransaction interface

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
        /// Executes the check/repair on the given instance of an SPL object (as interface method).
        /// </summary>
        /// <param name="splObject">
        /// The SPL object to be checked / repaired.
        /// </param>
        /// <param name="service">
        /// The check engine that does host the consistency provider wiring (i.e the caller).
        /// </param>
        /// <returns>
        /// true for successful checking (no issue found, issue/issues successfully corrected by repair)<br/>
        /// false for unsuccessful checking (issue/issues found by check (without repair), issues not corrected by repair)</returns>
        bool ICheckOnTransaction.Do(ISplObjectInfo splObject, ICheckConsistencyService service)
        {
            // A transaction check never repairs, so it passes repair = false.
            return Do(false, splObject, service);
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
            return true;
        }

        /// <summary>
        /// Determines whether the current check/repair can be done/executed on the given SPL object (as interface method).
        /// This method can be used for standalone and consistency (transaction) checks.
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

        #endregion

        /// <summary>
        /// Determines whether the current check/repair can be done/executed on the given SPL object (as interface method).
        /// </summary>
        /// <param name="splObject">
        /// The SPL object to be checked / repaired.
        /// </param>
        /// <param name="service">
        /// The check engine that does host the consistency provider wiring (i.e the caller)
        /// </param>
        /// <returns>Returns true or false.</returns>
        static private bool CanDo(ISplObjectInfo splObject, ICheckConsistencyService service)
        {
            // Same gate arguments as the type-of-constants provider, but without its IsPlusPLC
            // restriction.
            return CheckLanguageAffected.CanDoLowLevel(splObject, service, false);
        }

        /// <summary>
        /// Method for instantiation of IFLDCheckAndRepairLogger containing repair option.
        /// </summary>
        /// <param name="service">
        /// The check engine that does host the consistency provider wiring.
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
            return CheckLanguageAffected.GetNewFLDCheckAndRepairLogger(service, repair, m_ComponentShortId);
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
        /// Executes the check/repair on the given instance of an SPL object.
        /// This method checks the template cardinality of the parts used in FLD networks.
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
        private bool Do(bool repair, ISplObjectInfo splObject, ICheckConsistencyService service)
        {
            bool checkRepairComplete = true;

            // There is no null check on the arguments here. Rejection by the gate counts as
            // consistent, and nothing is logged.
            if (!CheckLanguageAffected.CanDoHighLevel(splObject, service, false, true, true))
            {
                return true;
            }

            // The logger is created before the language test, so ReportSuccess runs even for
            // blocks without FLD compile units.
            IFLDCheckAndRepairLogger checkAndRepairLogger = GetNewFLDCheckAndRepairLogger(service, repair);

            if (IsBlockLanguageWhereFLDCompileUnitsCanExist(splObject))
            {
                // The code block is fetched only for blocks whose language can hold FLD compile
                // units.
                ICodeBlock codeBlock = GetCodeBlock(splObject);
                // The checker receives the whole code block as well as its compile units.
                TemplateCardinalityCheckAndRepair checkAndFixOperandType = new
                    TemplateCardinalityCheckAndRepair(codeBlock, checkAndRepairLogger);
                // The result is and-ed, so a single failure makes the whole check false.
                checkRepairComplete &= checkAndFixOperandType.ExecuteTemplateCardinalityCheckAndRepair(
                    codeBlock.CompileUnits, repair);
            }

            // Success is reported only when the check passed or every issue was repaired.
            if (checkRepairComplete)
            {
                checkAndRepairLogger.ReportSuccess();
            }

            return checkRepairComplete;
        }
    }
}
