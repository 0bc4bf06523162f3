using System.Collections.Generic;
using Siemens.Automation.Basics;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Welrator.Lang.FLDiagram.DOL.Consistency.Logger;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Consistency;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Consistency.TypeOfConstant
{
    /// <summary>
    /// Declares the dynamic link component (DLC) of the supplementary consistency provider for FLD (FLG) XML checks
    /// and repairs for a block of type OB(Organization Block), FC (Function), FB (Function Block), DB(Data Block) for LAD/FBD/STL/Global DB for IXRORIO7 for FLD language.
    /// It provides the methods for Operand Type Of Constants.
    /// </summary>
    internal class FLDCheckTypeOfConstantsDlc : BaseConsistencyProviderDlc, ICheckObject, ICheckOnTransaction
    {
        /// <summary>
        /// This instance initializer reads the static m_ComponentShortId declared below it. Static
        /// fields are initialized before any instance is created, so the text is always "FLD Check
        /// Operand Type Of Constants (C0022:FLD:0030)", whatever the order of the two declarations.
        /// </summary>
        private string m_ComponentIdentifier = "FLD Check Operand Type Of Constants (C0022:" + m_ComponentShortId + ":0030)";
        /// <summary>
        /// The short id goes into both the component identifier and every logger this class
        /// creates. It must stay in step with the other FLD providers, which also use "FLD".
        /// </summary>
        static private string m_ComponentShortId = "FLD";

        /// <summary>
        /// Constructor of class FLDCheckTypeOfConstantsDlc.
        /// </summary>
        public FLDCheckTypeOfConstantsDlc()
        {

            // assign the instance Id -- Mandatory
            base.ComponentIdentifier = m_ComponentIdentifier;

            // Set after ComponentIdentifier, in the same order as the sibling providers, so the
            // base class holds both values before any check runs.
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
            // The clone starts from the parameterless constructor, so it carries only the
            // identifiers and none of this instance's state.
            FLDCheckTypeOfConstantsDlc newDlc = new FLDCheckTypeOfConstantsDlc();
            
            // A component that cannot be attached to the working context is unusable. Attach
            // failure is turned into an exception rather than a null return, so callers never
            // receive a detached clone.
            if (!((IDlc) newDlc).Attach(workingContext))
            {
                throw new DlcManagerException("FLDCheckTypeOfConstants.Attach method failed.");
            }

            return newDlc;
        }

        #region ICheckOnTransaction Members

        /// <summary>
        /// Identifies the supported product(s) by id.
        /// </summary>
        int ICheckOnTransaction.ProductId
        {
            get
            {
                // Product id shared by all three FLD providers shown. A provider is only offered
                // for objects of this product.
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
                // Only code blocks are offered to this provider. Other object types never reach
                // CanDo or Do.
                yield return CodeBlockData.TypeId;
            }
        }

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
            // Both interface CanDo members go to the same static check, so transaction checks and
            // standalone checks accept exactly the same objects.
            return CanDo(splObject, checkConsistencyService);
        }

        /// <summary>
        /// Executes the check/repair on the given instance of an SPL object.
        /// This method checks that all FBD/LAD/STL/Global Data Comment Parts used in FLD have an existing ConstantType.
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
            // A transaction check never repairs. It always passes repair = false, so it can only
            // log errors.
            return Do(splObject, false, service);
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
            // The low-level pass is a no-op for this check and always reports success.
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
            // Same gate as the transaction path, so a standalone check is offered for exactly the
            // same objects.
            return CanDo(splObject, checkConsistencyService);
        }

        /// <summary>
        /// Executes the check/repair on the given instance of an SPL object.
        /// This method checks that all FBD/LAD/STL/Global Data Comment Parts used in FLD have an existing ConstantType.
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
            // Standalone checks forward the caller's repair flag unchanged.
            return Do(splObject, repair, service);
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
            // The repair flag is dropped here because the low-level pass does no work in either
            // mode.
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
        static private bool CanDo(ISplObjectInfo splObject, ICheckConsistencyService service)
        {
            // The shared language gate is evaluated first. The PLC property on the next test is
            // only read for objects that already pass it.
            if (!CheckLanguageAffected.CanDoLowLevel(splObject, service, false))
            {
                return false;
            }
            // This check is limited to PLCs flagged IsPlusPLC. Any other PLC is declined even when
            // the language gate passes.
            if (!splObject.IECPLObject.PLC.IsPlusPLC)
            {
                return false;
            }
            return true;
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
        static private bool DoLowLevel(ISplObjectInfo splObject, ICheckConsistencyService service)
        {
            // Always true, so the low-level stage never blocks the overall result.
            return true;
        }

        /// <summary>
        /// Executes the check/repair on the given instance of an SPL object.
        /// This method checks that all FBD/LAD/STL/Global Data Comment Parts used in FLD have an existing ConstantType.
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
        private bool Do(ISplObjectInfo splObject, bool repair, ICheckConsistencyService service)
        {
            // Both arguments are checked before the high-level gate, which receives them.
            if (splObject == null)
            {
                throw new System.ArgumentNullException("splObject");
            }
            if (service == null)
            {
                throw new System.ArgumentNullException("service");
            }

            // An object the high-level gate rejects counts as consistent. True is returned without
            // logging anything, and ReportSuccess is not called.
            if (!CheckLanguageAffected.CanDoHighLevel(splObject, service, false, true, false))
            {
                return true;
            }

            // Starts true and is only ever and-ed, so a single failing sub-check makes the whole
            // result false.
            bool checkRepairComplete = true;
            // The logger is created before the language test. ReportSuccess below therefore runs
            // even when the block has no FLD compile units.
            IFLDCheckAndRepairLogger checkAndRepairLogger = GetNewFLDCheckAndRepairLogger(service, repair);
            // The code block is fetched unconditionally, but its compile units are only read
            // inside the language test.
            ICodeBlock codeBlock = GetCodeBlock(splObject);

            if (IsBlockLanguageWhereFLDCompileUnitsCanExist(splObject))
            {
                CheckFLDTypeOfConstants checkFldTypeOfConstants = new CheckFLDTypeOfConstants(
                    checkAndRepairLogger, service.Context);
                // The collection is passed whole. Filtering out compile units that are not FLD is
                // left to the checker.
                checkRepairComplete &= checkFldTypeOfConstants.ExecuteCommentCheckRepair(codeBlock.CompileUnits, repair);
            }

            // Success is reported only when every sub-check passed. On failure the loggers already
            // hold the individual messages.
            if (checkRepairComplete)
            {
                checkAndRepairLogger.ReportSuccess();
            }
            return checkRepairComplete;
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
        private static IFLDCheckAndRepairLogger GetNewFLDCheckAndRepairLogger(ICheckConsistencyService service, bool repair)
        {
            // Every logger is tagged with the shared short id "FLD", not with the longer component
            // identifier.
            return CheckLanguageAffected.GetNewFLDCheckAndRepairLogger(service, repair, m_ComponentShortId);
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
        private static bool IsBlockLanguageWhereFLDCompileUnitsCanExist(ISplObjectInfo splObject)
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
    }
}
