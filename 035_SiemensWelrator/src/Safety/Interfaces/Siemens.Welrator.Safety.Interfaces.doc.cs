namespace Siemens.Welrator.Safety.Interfaces
{
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Security;
using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;

    /// <summary>
    /// Decides whether objects belong to a domain and reads domain properties. It returns a
    /// four-state ClassifierResult rather than bool, so callers must handle the non-True/False
    /// cases.
    /// </summary>
    [PublicUse]
    public interface IClassifier
    {
        /// <summary>
        /// Overloads cover core objects, object IDs with or without a core context, blocks, idents,
        /// graphic editor objects, tags, online blocks and OMS objects.
        /// </summary>
        ClassifierResult IsInDomain(Siemens.Automation.ObjectFrame.ICoreObject subject);
        ClassifierResult IsInDomain(Siemens.Automation.ObjectFrame.ObjectId objId);
        ClassifierResult IsInDomain(Siemens.Automation.ObjectFrame.ObjectId objId, Siemens.Automation.ObjectFrame.ICoreContext coreCtx);
        ClassifierResult IsInDomain(Siemens.Welrator.PlcLanguages.BlockLogic.IBlock blockObj);
        ClassifierResult IsInDomain(Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IIdent ident);
        ClassifierResult IsInDomain(Siemens.Welrator.PlcLanguages.FLGraphicEditor.IFLGObject flgObject);
        ClassifierResult IsInDomain(Siemens.Automation.DomainServices.IBLTag tagObject);
        ClassifierResult IsInDomain(Siemens.Automation.OnlineAccess.OnlineInterface.IOamBlock subject);
        ClassifierResult IsInDomain(Siemens.Automation.OMSPlus.Managed.Object omsObject);
        /// <summary>
        /// propertyID is a plain string key. The overloads take the same subject kinds as
        /// IsInDomain, plus an ident manager, but without the graphic editor, tag and OMS forms.
        /// </summary>
        ClassifierResult HasDomainProperty(Siemens.Automation.ObjectFrame.ICoreObject subject, string propertyID);
        ClassifierResult HasDomainProperty(Siemens.Automation.ObjectFrame.ObjectId subject, string propertyID);
        ClassifierResult HasDomainProperty(Siemens.Automation.ObjectFrame.ObjectId subject, Siemens.Automation.ObjectFrame.ICoreContext coreCtx, string propertyID);
        ClassifierResult HasDomainProperty(Siemens.Welrator.PlcLanguages.BlockLogic.IBlock blockObj, string propertyID);
        ClassifierResult HasDomainProperty(Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow.IIdentManagerExternal blockIdentManager, string propertyID);
        ClassifierResult HasDomainProperty(Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IIdent ident, string propertyID);
        ClassifierResult HasDomainProperty(Siemens.Automation.OnlineAccess.OnlineInterface.IOamBlock subject, string propertyID);
        /// <summary>
        /// Tri-state answer for whether the caller block may call the callee block.
        /// </summary>
        ClassifierResult HasCallerAuthorizationToCall(Siemens.Welrator.PlcLanguages.BlockLogic.IBlock caller, Siemens.Welrator.PlcLanguages.BlockLogic.IBlock callee);
        /// <summary>
        /// Returns an untyped object, so callers must cast the result.
        /// </summary>
        object GetDomainPropertyValue(Siemens.Automation.ObjectFrame.ICoreObject subject, string propertyID);
        object GetDomainPropertyValue(Siemens.Welrator.PlcLanguages.BlockLogic.IBlock block, string propertyID);
        object GetDomainPropertyValue(Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IIdent ident, string propertyID);
    }

    /// <summary>
    /// NotDeterminable and Unhandled are distinct from False. Treating them as False changes the
    /// outcome of a check.
    /// </summary>
    [PublicUse]
    public enum ClassifierResult
    {
        True,
        False,
        NotDeterminable,
        Unhandled,
        // Members the PLC languages name that this copy lacked (values follow the last one).
        AuthorizationToCallNOK = 4,
        Done = 5,
        Error = 6,
        FAIL = 7,
        // In the domain, as the safety classifier (073) returns it (True) and the compare, block filter and classifier's own properties test it.
        IsInDomain = True,
        None = 9,
        NotApplicable = 10,
        OK = 11,
        Ok = 12,
        PropertyExists = 13,
        Safety = 14,
        SafetyAndStandardCallGeneratingWarning = 15,
        // Likewise in the domain / having the property, as the safety compare and online service test the classifier's answer.
        Success = True,
        Successful = 17,
        Unreliable = 18,
        Valid = 19,
        WARNING = 20,
        Yes = 21,
        // Members the loader, online and Openness code names (aliases of the same members, or values after the highest).
        // In the domain, as the safety classifier (073) returns it (True) and its callers test it.
        InDomain = True,
        On = 23,
        ClassOrItsbase = 24,
        IrrelevantDomain = 25,
        ERROR_NONE = 26,
        // Names the safety program's classifier (073) returns and its callers compare with: aliases of the first four
        // members they mean (in the domain / having the property, not, not determinable, not handled here).
        HasPropertyOrEquivalence = True,
        PropertyAvailable = True,
        Enabled = True,
        HasElements = True,
        InFSDomain = True,
        InSafetyDomain = True,
        Is = True,
        Failsafe = True,
        FailSafe = True,
        Present = True,
        Succeeded = True,
        CompliantInDomain = True,
        FDomain = True,
        Domain = True,
        Object = True,
        ObjectWasModified = True,
        Inside = True,
        IsNotInDomain = False,
        NotInDomain = False,
        DoesNotHaveProperty = False,
        PropertyNotAvailable = False,
        NotAvailable = False,
        HasNoElements = False,
        NotFailsafe = False,
        IsOther = False,
        NotCompliantInDomain = False,
        NotRelevant = False,
        UNKNOWN = NotDeterminable,
        Unknown = NotDeterminable,
        NotDetermineable = NotDeterminable,
        NotDetermined = NotDeterminable,
        NotCalculated = NotDeterminable,
        NotComputable = NotDeterminable,
        Abstain = Unhandled,
        MEANINGLESS = Unhandled,
        // A null subject, which the classifier reports as a fault of its caller rather than as a classification.
        TriggersStackDump = 27,
        // As the safety editors and UI (055, 074) compare: failsafe is in the domain, not related and not ok are not;
        // the maker's and the customer's environment are kinds of their own.
        IsFailsafe = True,
        NotRelated = False,
        NotOk = False,
        Siemens = 28,
        Customer = 29,
    }

    /// <summary>
    /// Locks a block, or unlocks it with a password. Unlock reports success as bool.
    /// </summary>
    [PublicUse]
    public interface IKhpLockUnlockClientExtension
    {
        void Lock(Siemens.Welrator.PlcLanguages.BlockLogic.IBlock block);
        bool Unlock(System.Security.SecureString password, Siemens.Welrator.PlcLanguages.BlockLogic.IBlock block);
    }

    /// <summary>
    /// Extension hooks around know-how protection of program blocks. The invoke type tells which
    /// operation the Pre and Post hooks surround.
    /// </summary>
    [PublicUse]
    public interface IKnowHowProtectionClientExtension
    {
        /// <summary>
        /// Returns bool, which the caller can use to decide whether the operation proceeds. It
        /// receives the whole set of blocks together with a feedback context.
        /// </summary>
        bool PreExecution(System.Collections.Generic.IEnumerable<Siemens.Welrator.PlcLanguages.BlockLogic.IBlock> blocks, Siemens.Automation.CommonServices.IFeedbackContext feedbackContext, KnowHowProtectionInvokeType knowHowProtectionInvokeType);
        void PostExecution(System.Collections.Generic.IEnumerable<Siemens.Welrator.PlcLanguages.BlockLogic.IBlock> blocks, KnowHowProtectionInvokeType knowHowProtectionInvokeType);
        void Protect(System.Security.SecureString password, Siemens.Welrator.PlcLanguages.BlockLogic.IBlock block);
        /// <summary>
        /// Only Unprotect reports success. Protect and ChangePassword return nothing.
        /// </summary>
        bool Unprotect(System.Security.SecureString password, Siemens.Welrator.PlcLanguages.BlockLogic.IBlock block);
        /// <summary>
        /// Takes both the old and the new password for the block.
        /// </summary>
        void ChangePassword(System.Security.SecureString oldPassword, System.Security.SecureString newPassword, Siemens.Welrator.PlcLanguages.BlockLogic.IBlock block);
    }

    [PublicUse]
    public enum KnowHowProtectionInvokeType
    {
        Protect,
        Unprotect,
        ChangePassword,
        // An invocation by the user (not by undo/redo or the program), as the safety know-how protection actions (054) test it; a free value.
        UserAction = 3
    }

    [PublicUse]
    public interface IStep7CompileResult
    {
        void Report(Siemens.Automation.DomainServices.CompileReturnValue compileResult);
    }
}
