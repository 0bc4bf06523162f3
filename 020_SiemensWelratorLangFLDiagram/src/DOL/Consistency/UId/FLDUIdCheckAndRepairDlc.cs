/*
 * Consistency provider that runs the FLD UId check on code blocks, both for transaction checks and
 * for explicit check or repair requests. Both interface paths lead to the same private CanDo, Do
 * and DoLowLevel, and the transaction path always passes repair as false. Do confirms the block is
 * eligible, builds a logger tagged with the component short id, and runs CheckFLDUId over the
 * block's compile units when its language can hold FLD units. Success is reported only when that
 * check passed.
 */
namespace Siemens.Welrator.Lang.FLDiagram.DOL.Consistency.UId {
    internal class FLDUIdCheckAndRepairDlc : Siemens.Welrator.PlcLanguages.Consistency.BaseConsistencyProviderDlc, Siemens.Welrator.PlcLanguages.Consistency.ICheckObject, Siemens.Welrator.PlcLanguages.Consistency.IConsistencyProvider, Siemens.Welrator.PlcLanguages.Consistency.ICheckOnTransaction {
        /// <summary>
        /// Static so the instance field below can use it in its initializer; the resulting
        /// identifier reads "FLD UId Check (C0022:FLD:003A)".
        /// </summary>
        private static string m_ComponentShortId	= "FLD";
        private string m_ComponentIdentifier	= string.Concat("FLD UId Check (C0022:" , m_ComponentShortId , ":003A)");
        /// <summary>
        /// Hands both identifiers to the base provider.
        /// </summary>
        public FLDUIdCheckAndRepairDlc() {
            base.ComponentIdentifier = m_ComponentIdentifier;
            base.ComponentShortId = m_ComponentShortId;
        }
        /// <summary>
        /// Each clone is a fresh instance attached to the given working context; a failed attach
        /// throws DlcManagerException instead of returning an unattached clone.
        /// </summary>
        protected override Siemens.Automation.Basics.IDlc CloneDlc(Siemens.Automation.Basics.IWorkingContext workingContext) {
            if (workingContext == null) {
                throw new System.ArgumentNullException("workingContext");
            }
            FLDUIdCheckAndRepairDlc clone = new FLDUIdCheckAndRepairDlc();
            if (!((Siemens.Automation.Basics.IDlc)clone).Attach(workingContext)) {
                throw new Siemens.Automation.Basics.DlcManagerException("FLDUIdCheckAndRepair.Attach method failed.");
            }
            return clone;
        }
        /// <summary>
        /// Eligibility is decided entirely by CheckLanguageAffected.CanDoLowLevel, with the false
        /// flag passed unchanged.
        /// </summary>
        private bool CanDo(Siemens.Welrator.PlcLanguages.Consistency.ISplObjectInfo splObject, Siemens.Welrator.PlcLanguages.Consistency.ICheckConsistencyService service) {
            return CheckLanguageAffected.CanDoLowLevel(splObject, service, false);
        }
        /// <summary>
        /// The low-level step does no work and always reports success, for both interfaces.
        /// </summary>
        private bool DoLowLevel(Siemens.Welrator.PlcLanguages.Consistency.ISplObjectInfo splObject, Siemens.Welrator.PlcLanguages.Consistency.ICheckConsistencyService service) {
            return true;
        }
        /// <summary>
        /// An object that fails the high-level eligibility test is treated as consistent and gets
        /// no logger and no success report. Results are combined with AND, so a failed UId check
        /// makes the method return false and suppresses ReportSuccess.
        /// </summary>
        private bool Do(Siemens.Welrator.PlcLanguages.Consistency.ISplObjectInfo splObject, bool repair, Siemens.Welrator.PlcLanguages.Consistency.ICheckConsistencyService service) {
            if (splObject == null) {
                throw new System.ArgumentNullException("splObject");
            }
            if (service == null) {
                throw new System.ArgumentNullException("service");
            }
            if (!CheckLanguageAffected.CanDoHighLevel(splObject, service, false, true, true)) {
                return true;
            }
            bool result = true;
            Siemens.Welrator.Lang.FLDiagram.DOL.Consistency.Logger.IFLDCheckAndRepairLogger logger = GetNewFLDCheckAndRepairLogger(service, repair);
            // The code block is fetched before the language test and is cast to IBlock only inside
            // the branch to reach its compile units.
            Siemens.Welrator.PlcLanguages.BlockLogic.ICodeBlock codeBlock = GetCodeBlock(splObject);
            if (IsBlockLanguageWhereFLDCompileUnitsCanExist(splObject)) {
                CheckFLDUId check = new CheckFLDUId(logger, service.Context);
                result &= check.ExecuteCommentCheckRepair(((Siemens.Welrator.PlcLanguages.BlockLogic.IBlock)codeBlock).CompileUnits, repair);
            }
            if (result) {
                logger.ReportSuccess();
            }
            return result;
        }
        private Siemens.Welrator.Lang.FLDiagram.DOL.Consistency.Logger.IFLDCheckAndRepairLogger GetNewFLDCheckAndRepairLogger(Siemens.Welrator.PlcLanguages.Consistency.ICheckConsistencyService service, bool repair) {
            return CheckLanguageAffected.GetNewFLDCheckAndRepairLogger(service, repair, m_ComponentShortId);
        }
        private bool IsBlockLanguageWhereFLDCompileUnitsCanExist(Siemens.Welrator.PlcLanguages.Consistency.ISplObjectInfo splObject) {
            return CheckLanguageAffected.IsBlockLanguageWhereFLDCompileUnitsCanExist(splObject);
        }
        private static Siemens.Welrator.PlcLanguages.BlockLogic.ICodeBlock GetCodeBlock(Siemens.Welrator.PlcLanguages.Consistency.ISplObjectInfo splObject) {
            return CheckLanguageAffected.GetCodeBlock(splObject);
        }
        int Siemens.Welrator.PlcLanguages.Consistency.ICheckOnTransaction.ProductId {
            get {
                return 34;
            }
        }
        /// <summary>
        /// Only code block data objects are offered for transaction checks.
        /// </summary>
        System.Collections.Generic.IEnumerable<Siemens.Automation.ObjectFrame.Meta.TypeId> Siemens.Welrator.PlcLanguages.Consistency.ICheckOnTransaction.SupportedTypes {
            get {
                yield return Siemens.Welrator.Lang.Model.Blocks.CodeBlockData.TypeId;
            }
        }
        bool Siemens.Welrator.PlcLanguages.Consistency.ICheckOnTransaction.CanDo(Siemens.Welrator.PlcLanguages.Consistency.ISplObjectInfo splObject, Siemens.Welrator.PlcLanguages.Consistency.ICheckConsistencyService checkConsistencyService) {
            return CanDo(splObject, checkConsistencyService);
        }
        /// <summary>
        /// Transaction checks never repair.
        /// </summary>
        bool Siemens.Welrator.PlcLanguages.Consistency.ICheckOnTransaction.Do(Siemens.Welrator.PlcLanguages.Consistency.ISplObjectInfo splObject, Siemens.Welrator.PlcLanguages.Consistency.ICheckConsistencyService service) {
            return Do(splObject, false, service);
        }
        bool Siemens.Welrator.PlcLanguages.Consistency.ICheckOnTransaction.DoLowLevel(Siemens.Welrator.PlcLanguages.Consistency.ISplObjectInfo splObject, Siemens.Welrator.PlcLanguages.Consistency.ICheckConsistencyService service) {
            return DoLowLevel(splObject, service);
        }
        bool Siemens.Welrator.PlcLanguages.Consistency.ICheckObject.CanDo(Siemens.Welrator.PlcLanguages.Consistency.ISplObjectInfo splObject, Siemens.Welrator.PlcLanguages.Consistency.ICheckConsistencyService checkConsistencyService) {
            return CanDo(splObject, checkConsistencyService);
        }
        bool Siemens.Welrator.PlcLanguages.Consistency.ICheckObject.Do(Siemens.Welrator.PlcLanguages.Consistency.ISplObjectInfo splObject, bool repair, Siemens.Welrator.PlcLanguages.Consistency.ICheckConsistencyService service) {
            return Do(splObject, repair, service);
        }
        bool Siemens.Welrator.PlcLanguages.Consistency.ICheckObject.DoLowLevel(Siemens.Welrator.PlcLanguages.Consistency.ISplObjectInfo splObject, bool repair, Siemens.Welrator.PlcLanguages.Consistency.ICheckConsistencyService service) {
            return DoLowLevel(splObject, service);
        }
    }
}
