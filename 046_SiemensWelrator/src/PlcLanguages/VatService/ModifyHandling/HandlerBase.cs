/*
 * Provides the shared plumbing for value-modification handlers. After the DLC manager calls
 * Attach, the handler holds the debug, feedback and synchronizer services loaded from the working
 * context; after Init, it holds the core object, its controller target and an empty map from debug
 * jobs to result handlers. The debug device, syntax check, the constants 0 and 1, the validator,
 * the access check and the UMAC check are created lazily on first use and cached in fields, so
 * Attach and then Init must run before most of them are read. Derived classes supply Clone and
 * OnDebugJobResult, and use CreateDebugDataAddress and CreateDebugValue to turn operands and
 * constants into debugger objects. PreDetach disposes the instance, which releases the cached
 * constants through the syntax check before that check itself is disposed.
 */
using System;
using System.Collections.Generic;
using System.Security.Permissions;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.DLC;
using Siemens.Automation.Basics.Extensions;
using Siemens.Automation.Basics.Synchronizer;
using Siemens.Automation.CommonServices;
using Siemens.Automation.CommonServices.Exceptions;
using Siemens.Automation.FrameApplication;
using Siemens.Automation.FrameApplication.Utilities;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Exceptions;
using Siemens.Automation.Security.AccessControl;
using Siemens.Welrator.Hwcn.CfgFramework.Exceptions;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.TypeDefinitions;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.OperandDetail;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Utilities;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.Lang.Model.ErrorSystem;
using Siemens.Welrator.Lang.Platform.DOLInternal;
using Siemens.Welrator.Lang.Platform.DOLInternal.Enums;
using Siemens.Welrator.Lang.Platform.DOLInternal.Target;
using Siemens.Welrator.Lang.Platform.Exceptions;
using Siemens.Welrator.Lang.Types.DOLInternal;
using Siemens.Welrator.Lang.Types.DOLInternal.SafetyTypes;
using Siemens.Welrator.Lang.Umac.DOLInternal.Util.AcpRootObjectSupport;
using Siemens.Welrator.Lang.Upgrade.DOLInternal;
using Siemens.Welrator.Lang.Utilities;
using Siemens.Welrator.Lang.VatService.DOLInternal;
using Siemens.Welrator.Lang.VatService.DOLInternal.Enums;
using Siemens.Welrator.Lang.VatService.SyntaxTree;
using Siemens.Welrator.Lang.VatService.Validation;
using Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox.Extensions;
using Siemens.Welrator.PlcLanguages.VatService.Businesslogic;
using Siemens.Welrator.PlcLanguages.VatService.Exceptions;

namespace Siemens.Welrator.PlcLanguages.VatService.ModifyHandling
{
    /// <summary>
    /// This class is the handler base class
    /// </summary>
    public abstract class HandlerBase : IDlc, IDisposable
    {

        #region private fields

        private IWorkingContext m_WorkingContext;
        private ICoreObject m_CoreObject;
        private ICoreObject m_ControllerTarget;
        private ISynchronizer m_Synchronizer;
        private IDebugService m_DebugService;
        private IDebugSyntaxCheck m_DebugSyntaxCheck;
        private IDebugDevice m_DebugDevice;
        /// <summary>
        /// Cached constants for the values 0 and 1, parsed on demand by the syntax check and
        /// released through it in Dispose.
        /// </summary>
        private IConstant m_Constant0;
        private IConstant m_Constant1;
        /// <summary>
        /// Replaced by a new, empty dictionary on every Init call; each debug job is paired with
        /// the JobResultHandler stored for it.
        /// </summary>
        private IDictionary<IDebugJob, JobResultHandler> m_DebugJobs;
        private IFeedbackService m_FeedbackService;
        private IUmacCheck m_UmacCheck;
        private IAccessCheck m_AccessCheck;
        private IVatValidator m_Validator;

        #endregion
        /// <summary>
        /// Determines wether the instance can allow unload
        /// </summary>
        public PreDetachResults CanUnload
        {
            // Returns Ok unconditionally, so this handler never objects to being unloaded.
            get { return PreDetachResults.Ok; }
        }

        /// <summary>
        /// A unique class Name
        /// </summary>
        public string ClassName
        {
            // Uses the runtime type, so each derived handler reports its own class name rather
            // than HandlerBase.
            get { return GetType().Name; }
        }

        /// <summary>
        /// A working context that specifies the environment the instance is executed in
        /// </summary>
        public IWorkingContext WorkingContext
        {
            get { return m_WorkingContext; }
        }

        internal IVatValidator Validator
        {
            // Falls back to the shared VatValidator instance on the first read; assigning null
            // makes the next read pick up the shared instance again.
            get { return m_Validator ?? (m_Validator = VatValidator.Instance); }
            set { m_Validator = value; }
        }

        internal IDebugService DebugService
        {
            get { return m_DebugService; }
        }

        internal virtual IDebugDevice DebugDevice
        {
            get
            {
                if (m_DebugDevice == null)
                {
                    // Needs ControllerTarget, which only Init sets, and DebugService, which only
                    // Attach sets. The device is requested once and then cached, and the setter
                    // lets a different device be injected.
                    m_DebugDevice = DebugService.GetDevice(ControllerTarget);
                }
                return m_DebugDevice;
            }
            set { m_DebugDevice = value; }
        }

        internal IDebugSyntaxCheck DebugSyntaxCheck
        {
            get
            {
                if (m_DebugSyntaxCheck == null)
                {
                    // The feedback context is named after the IDebugSyntaxCheck interface. It uses
                    // the FeedbackService loaded in Attach and the core object stored by Init, so
                    // both calls must have run first.
                    var feedbackContext =
                        FeedbackService.CreateFeedbackContext(typeof(IDebugSyntaxCheck).Name);
                        // The returned check is cast to IVatInputString and marked as a debugging
                        // tool before it is used. Dispose later disposes it and clears the field.
                        m_DebugSyntaxCheck = DebugService.GetSyntaxCheck(m_CoreObject, feedbackContext);
                        ((IVatInputString)m_DebugSyntaxCheck).SetIsDebuggingTool(true);
                }
                return m_DebugSyntaxCheck;
            }
            set { m_DebugSyntaxCheck = value; }
        }

        internal  ICoreObject ControllerTarget
        {
            get { return m_ControllerTarget; }
        }

        internal ISynchronizer Synchronizer
        {
            get { return m_Synchronizer; }
        }

        internal IConstant Constant0
        {
            get
            {
                if (m_Constant0 == null)
                {
                    IMessageCell messageCell;
                    // A false result, a returned message cell, or a null constant each count as
                    // failure. A parse that succeeds but still reports a message is rejected too.
                    // A rejected constant is released and not cached; the cached one is released
                    // in Dispose.
                    if (!DebugSyntaxCheck.ParseValue("0", out m_Constant0, out messageCell) || messageCell != null)
                    {
                        if (m_Constant0 != null)
                        {
                            DebugSyntaxCheck.ReleaseIdent(m_Constant0);
                        }
                        m_Constant0 = null;
                        throw new VatServiceException(
                            "Cannot create a constant object that represents the value 0.");
                    }
                    // Reached when the parse reports success with no message cell but still yields
                    // no constant; there is nothing to release in that case.
                    if (m_Constant0 == null)
                    {
                        throw new VatServiceException(
                            "Cannot create a constant object that represents the value 0.");
                    }
                }
                return m_Constant0;
            }
        }

        internal IConstant Constant1
        {
            get
            {
                if (m_Constant1 == null)
                {
                    IMessageCell messageCell;
                    // Follows the same rules as Constant0, but for the literal "1": a failed
                    // parse, a message cell or a null result throws, and only a clean result is
                    // cached until Dispose.
                    if (!DebugSyntaxCheck.ParseValue("1", out m_Constant1, out messageCell) || messageCell != null)
                    {
                        if (m_Constant1 != null)
                        {
                            DebugSyntaxCheck.ReleaseIdent(m_Constant1);
                        }
                        m_Constant1 = null;
                        throw new VatServiceException(
                            "Cannot create a constant object that represents the value 1.");
                    }
                    if (m_Constant1 == null)
                    {
                        throw new VatServiceException(
                            "Cannot create a constant object that represents the value 1.");
                    }
                }
                return m_Constant1;
            }
        }

        internal IDictionary<IDebugJob, JobResultHandler> DebugJobs
        {
            get { return m_DebugJobs; }
        }

        internal IFeedbackService FeedbackService
        {
            get { return m_FeedbackService; }
        }

        internal IAccessCheck AccessControl
        {
            get
            {
                // Loaded by name through the DLC manager on the first read, so it needs an
                // attached working context; the setter lets a different check be supplied.
                return m_AccessCheck ??
                       (m_AccessCheck = (IAccessCheck)m_WorkingContext.DlcManager.Load(
                                                          "Siemens.Automation.Security.AccessControl.AccessCheck"));
            }
            set
            {
                m_AccessCheck = value;
            }
        }

        internal IUmacCheck UmacCheck
        {
            get
            {
                if (m_UmacCheck != null)
                {
                    return m_UmacCheck;
                }

                // Built once and cached. The first two delegates fall back to the handler's core
                // object when passed null. The third turns missing function-right ids into an
                // access-denied feedback message. The fourth reads FeedbackContext each time it is
                // invoked, so that context lookup happens on demand and not while the check is
                // being built.
                m_UmacCheck = new UmacCheck(
                    o => AcpRootObjectHelper.GetFromDomainObject(o ?? m_CoreObject),
                    o => ResolveAcpCheck(o ?? m_CoreObject),
                    missingFunctionRightsIds =>
                    {
                        var messageFactory = WorkingContext.DlcResolver.Get<Siemens.Automation.Umac.BL.AccessControl.Authorization.AccessControlProvider
                                                                              .IFeedbackMessageFactory>();

                        return messageFactory.CreateAccessDeniedFeedbackMessage(missingFunctionRightsIds);
                    },
                    () => FeedbackContext,
                    "ModifyOnlineValues") { LogTitleString = new MultiLanguageString("MODIFY_OPERAND", "Siemens.Simatic.Lang.BlockLogic", "Siemens.Simatic.PlcLanguages.BlockLogic.FeedbackBlocklogic") };

                return m_UmacCheck;
            }
            set
            {
                m_UmacCheck = value;
            }
        }

        /// <summary>
        /// Prefers the working context that the domain object exposes through
        /// IWorkingContextProvider. When the object is not a service provider, or offers no such
        /// provider, the handler's own working context supplies the IAcpCheck instead.
        /// </summary>
        private Siemens.Automation.Umac.BL.AccessControl.Authorization.AccessControlProvider.IAcpCheck ResolveAcpCheck(object domainObject)
        {
            IWorkingContext ctx = null;

            if (domainObject is IServiceProvider sp)
            {
                ctx = sp.GetService<IWorkingContextProvider>()?.WorkingContext;
            }

            ctx = ctx ?? WorkingContext;

            return ctx.DlcResolver.Get<Siemens.Automation.Umac.BL.AccessControl.Authorization.AccessControlProvider.IAcpCheck>();
        }

        private IFeedbackContext FeedbackContext
        {
            get
            {
                var workingContext = WorkingContext;
                // Walks up the parent chain until it finds a context whose environment is
                // MaxEnvironment. For example, a handler context whose parent is MaxEnvironment
                // yields that parent. Reaching the top of the chain without a match leaves null.
                while (workingContext != null && workingContext.WorkingContextEnvironment != WorkingContextEnvironment.MaxEnvironment)
                {
                    workingContext = workingContext.ParentWorkingContext;
                }

                if (workingContext == null)
                {
                    throw new System.InvalidOperationException("Working isn't supposed to be null");
                }

                // The feedback service is resolved from that outer context, separately from
                // m_FeedbackService, and its default context is what the UMAC check reports
                // through.
                var feedbackService = ((IWorkingContextServiceFacade)WorkingContextExtensionFacade.Instance).GetCommonService<IFeedbackService>(workingContext);
                return feedbackService.DefaultContext;
            }
        }

        /// <summary>
        /// Initializes the instance. The method is called by the DLC Manager after the instance got loaded.
        /// </summary>
        /// <param name="workingContext">IN: Specifies the environment the instance is executed in</param>
        /// <returns>Request Result: true = Ok, false = NotOk</returns>
        public bool Attach(IWorkingContext workingContext)
        {
            if (workingContext == null)
            {
                throw new ArgumentNullException("workingContext");
            }

            // The working context is stored first because the three loads below go through its
            // DlcManager.
            m_WorkingContext = workingContext;
            m_DebugService = (IDebugService)m_WorkingContext.DlcManager.Load(
                                                                    "PlcLanguages.BlockLogic.DebugService");
            m_FeedbackService = (IFeedbackService)m_WorkingContext.DlcManager.Load(
                                                                    "Siemens.Automation.CommonServices.FeedbackService");
            // The cast uses as, so the field is null if the loaded object is not an ISynchronizer;
            // Attach still returns true in that case.
            m_Synchronizer = WorkingContext.DlcManager.Load(
                                                "Siemens.Automation.Basics.Synchronizer.ThreadSynchronizer")
                                                as ISynchronizer;
            return true;
        }

        /// <summary>
        /// Is called after the DLC Manager has loaded the instance.
        /// </summary>
        public void PostAttach()
        {}

        /// <summary>
        /// Is called before the DLC Manager removes the instance from memory.
        /// </summary>
        public void PreDetach()
        {
            // Disposing here clears the cached constants, the syntax check and most references
            // before Detach runs.
            Dispose();
        }

        /// <summary>
        /// Is called after the instance got removed from memory.
        /// </summary>
        public void Detach()
        {
            m_WorkingContext = null;
            m_DebugService = null;
        }

        /// <summary>
        /// must be overwritten by derived class
        /// </summary>
        /// <param name="workingContext">IN: Specifies the environment the instance is executed in</param>
        public abstract IDlc Clone(IWorkingContext workingContext);

        /// <summary>
        /// Initializes the instance with the object to work on. This method must be called by any
        /// client of this object before invoking any other method of this class.
        /// </summary>
        public virtual bool Init(ICoreObject coreObject)
        {
            if (coreObject == null)
            {
                throw new ArgumentNullException("coreObject");
            }

            // Online code and data block objects are rejected before m_CoreObject is assigned, as
            // are objects that cannot host an ident manager.
            if (coreObject.GetObjectType().IsTypeOf(Siemens.Welrator.Lang.Model.Blocks.OnlineCodeBlockData.FullName) ||
                coreObject.GetObjectType().IsTypeOf(Siemens.Welrator.Lang.Model.Blocks.OnlineDataBlockData.FullName))
            {
                throw new ArgumentException("The givent CoreObject is an online CoreObject. "+
                                            "These objects are not supported by the current "+
                                            "handler instance.", "coreObject");
            }

            if (!IdentManagerUtilities.CanHostIdentManager(coreObject, false))
            {
                throw new ArgumentException("The given CoreObject parameter cannot host an ident manager",
                                            "coreObject");
            }

            m_CoreObject = coreObject;

            m_ControllerTarget = coreObject.GetTarget();
            if (m_ControllerTarget == null)
            {
                throw new ArgumentException("The controller target cannot be obtained from given CoreObject.",
                                               "coreObject");
            }

            // A new, empty dictionary is created on every Init, so any jobs registered before a
            // repeated Init are no longer held by it.
            m_DebugJobs = new Dictionary<IDebugJob, JobResultHandler>();

            return true;
        }

        /// <summary>
        /// Disposes this instance
        /// </summary>
        public void Dispose()
        {
            // Passes true to the overridable overload and then suppresses finalization of this
            // instance.
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Handles the JobResult event of a debug job. Must be overwritten in a derived class.
        /// </summary>
        /// <param name="resultObject">
        /// Type: IMessageList
        /// This object carries a collection of messages created by parsing value strings or
        /// a result value of a monitoring bunch operation.
        /// </param>
        /// <param name="debugJobResultArgs">
        /// All other value sent by handlers to debugger
        /// </param>
        protected virtual void OnDebugJobResult(object resultObject,
                                                JobResultArgs debugJobResultArgs)
        {
            // Throws unless a derived class overrides it, so every handler that starts debug jobs
            // has to provide its own result handling.
            throw new NotImplementedException("This method must be overwritten in a derived class.");
        }

        internal virtual void Dispose(bool cleanManagedResources)
        {
            // Constants are released through the syntax check that parsed them, so their release
            // must happen before that check is disposed and set to null.
            if (m_DebugSyntaxCheck != null)
            {
                if (m_Constant0 != null)
                {
                    m_DebugSyntaxCheck.ReleaseIdent(m_Constant0);
                    m_Constant0 = null;
                }
                if (m_Constant1 != null)
                {
                    m_DebugSyntaxCheck.ReleaseIdent(m_Constant1);
                    m_Constant1 = null;
                }
				m_DebugSyntaxCheck.Dispose();
				m_DebugSyntaxCheck = null;
            }
            // Dropping these references means Attach and Init have to run again before
            // Synchronizer, ControllerTarget, DebugService or the working context can be used.
            m_Synchronizer = null;
            m_ControllerTarget = null;
            m_CoreObject = null;
            m_DebugService = null;
            m_WorkingContext = null;
        }

        internal bool CreateDebugDataAddress(IOperand operand, out IDebugDataAddress debugDataAddress)
        {
            // Reading DebugDevice may create and cache the device first. A null address from the
            // device becomes a false return, with the out value left null.
            debugDataAddress = DebugDevice.CreateDataAddress(operand);
            if (debugDataAddress == null)
            {
                return false;
            }
            return true;
        }

        internal bool CreateDebugValue(IConstant constant, out IDebugValue debugValue)
        {
            // Follows the same pattern as CreateDebugDataAddress: the device converts the
            // constant, and a null result is reported as false with the out value null.
            debugValue = DebugDevice.CreateDebugValue(constant);
            if (debugValue == null)
            {
                return false;
            }
            return true;
        }

    }
}
