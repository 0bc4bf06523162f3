/*
 * Adds the DLC lifecycle, command routing and service lookup to the variable-table view. Attach
 * stores the working context, PostAttach then loads the VatService through the context's DLC
 * manager, and PreDetach sets Detaching and disposes the view. The command router is loaded lazily
 * on first access while a working context exists and the view is neither detaching nor disposed.
 * GetService hands out the view itself, the table's core object or a clipboard source built from
 * the table. Dispose(bool) unregisters from the router and the command processor, clears its
 * references and then always runs the base cleanup.
 */
using System;

using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices;
using Siemens.Automation.CommonServices.ClipboardService;
using Siemens.Automation.DomainServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.BusinessLogic;
using Siemens.Welrator.Lang.VatService.Businesslogic.IdentAccess;
using Siemens.Welrator.PlcLanguages.VatService.Businesslogic;
using Siemens.Welrator.PlcLanguages.VatService.Paste;
using Siemens.Welrator.PlcLanguages.VatService.Exceptions;

namespace Siemens.Welrator.PlcLanguages.VatService.Views
{
    /// <summary>
    /// Clone, the delete and operation checks and GetViewContext throw in this class, so concrete
    /// views must override them before they are used.
    /// </summary>
    internal abstract class VarTableViewDlc : VarTableViewBase, IDlc, IServiceProvider
    {
        #region members

        // adapter
        private IWorkingContext m_WorkingContext;

        // state flags
        private bool m_Detaching = false;

        // command routing
        private ICommandTarget m_TargetID = null;
        /// <summary>
        /// Cached after the first successful lazy load in the CommandRouter getter; Dispose(bool)
        /// unregisters from it and clears it.
        /// </summary>
        private ICommandRouter m_CommandRouter = null;

        // command cancel event handler
        private EventHandler<CommandCancelEventArgs> m_CommandProcessorExecuted;

        // goonline command
        private ICommand m_GoOnlineCommand;

        //----

        #region dlc events

        public bool Detaching
        {
            get
            {
                return this.m_Detaching;
            }
            set
            {
                this.m_Detaching = value;
            }
        }

        public ICommandTarget TargetID
        {
            get
            {
                return this.m_TargetID;
            }
            set
            {
                this.m_TargetID = value;
            }
        }

        public ICommandRouter CommandRouter
        {
            get
            {
                // Loading is skipped while detaching or after disposal, so no new router is
                // fetched during teardown. If Load returns null or something that is not an
                // ICommandRouter, the cache stays null and the next access tries again.
                if ((m_CommandRouter == null) && (WorkingContext != null) && !Detaching && !IsDisposed)
                {
                    // obtain the commandrouter
                    m_CommandRouter = WorkingContext.DlcManager.Load("Siemens.Automation.CommonServices.CommandRouter") as ICommandRouter;
                }
                return m_CommandRouter;
            }

            set
            {
                this.m_CommandRouter = value;
            }
        }

        public ICommand GoOnlineCommand
        {
            get
            {
                return this.m_GoOnlineCommand;
            }
            set
            {
                this.m_GoOnlineCommand = value;
            }
        }

        #endregion

        #endregion

        public VarTableViewDlc()
            : base()
        {
        }

        #region IDlc Members

        public virtual string ClassName
        {
            get
            {
                // Uses the runtime type, so each derived view reports its own class name.
                return this.GetType().Name;
            }
        }

        /// <summary>
        /// Provides access to the working context
        /// </summary>
        public virtual IWorkingContext WorkingContext
        {
            get { return this.m_WorkingContext; }
            internal set { this.m_WorkingContext = value; }
        }

        /// <summary>
        /// Invoked, when the DLC is attached (epands the object refernce). The DLC must perform all its initialization actions. 
        /// </summary>
        /// <param name="workingContext"></param>
        public virtual bool Attach(IWorkingContext workingContext)
        {
            // A null context is rejected with false, and the current WorkingContext stays
            // unchanged.
            if (workingContext == null) return false;
            this.WorkingContext = workingContext;
            return true;
        }

        /// <summary>
        /// Invoked, when the DLC is detached (releases the object reference). The DLC must release all referece to the reference.
        /// </summary>
        public virtual void Detach()
        {
            // Only drops the context; disposal of the view happens earlier in PreDetach.
            this.WorkingContext = null;
        }

        /// <summary>
        /// because namespaces and some other basic services are not loaded before attach
        /// </summary>
        public virtual void PostAttach()
        {
            // Relies on WorkingContext having been set by Attach. The service is loaded only while
            // none is set, and it stays null if the loaded object is not a VatService.
            if (Service == null)
            {
                Service = WorkingContext.DlcManager.Load("PlcLanguages.VatService") as VatService;
            }
        }

        public virtual void PreDetach()
        {
            // Set before disposing, which stops the CommandRouter getter from loading a router
            // from this point on.
            this.Detaching = true;
            this.Dispose();
        }

        public virtual IDlc Clone(Siemens.Automation.Basics.IWorkingContext workingContext)
        {
            throw new VatServiceException("This method has to be overwritten in the derived classes.");
        }

        public virtual PreDetachResults CanUnload
        {
            get
            {
                // Always reports no errors, so this view never blocks unloading.
                return PreDetachResults.NoErrors;
            }
        }

        #endregion

        #region IServiceProvider service support

        /// <summary>
        /// Any service type other than the four checked here yields null.
        /// </summary>
        public virtual object GetService(Type serviceType)
        {
            if (serviceType == typeof(IDlc))
            {
                return this;
            }

            if (serviceType == typeof(IDisposable))
            {
                return this;
            }

            if (serviceType == typeof(Siemens.Automation.ObjectFrame.ICoreObject))
            {
                // A Table that is not an IBusinessLogicObject makes this cast throw, and a null
                // Table makes the next line throw.
                IBusinessLogicObject vt = (IBusinessLogicObject)Table;
                return vt.CoreObject;
            }


            if (serviceType == typeof(IClipboardSourceBulkSupport))
            {
                // Can be null while the table is not yet completely initialized.
                return GetClipboardSourceService();
            }
            return null;
        }

        /// <summary>
        /// Builds a new ClipboardSource on each call from the table's ident access, a fresh
        /// serializer and the storage core object. The as-casts give null for either interface the
        /// core object does not implement. It returns null until IsInitializedCompletely is true.
        /// </summary>
        private IClipboardSourceBulkSupport GetClipboardSourceService()
        {
            IClipboardSourceBulkSupport clipSource = null;
            if (Table.IsInitializedCompletely)
            {
                IIdentAccess identAccess = Table.IdentAccess;
                IClipboardFormattable clipFormat = Table.Storage.CoreObject as IClipboardFormattable;
                IObjectScopeProvider scopeProvider = Table.Storage.CoreObject as IObjectScopeProvider;
                VarLineClipboardSerializer serializer = new VarLineClipboardSerializer();
                clipSource = new ClipboardSource(identAccess, clipFormat, serializer, scopeProvider);
            }
            return clipSource;
        }

        #endregion

        #region view operations

        public override void InitView(Siemens.Automation.ObjectFrame.ICoreObject context, string policy, Siemens.Automation.DomainServices.IDomainGridObjectCollectionContext collContext)
        {
            base.InitView(context, policy, collContext);
        }
        #endregion

        #region Command

        public virtual bool CanExecuteCommandCommonDelete(ICommand command)
        {
            throw new VatServiceException("This method has to be overwritten in the derived classes.");
        }

        public virtual CommandResult ExecuteCommandDelete(Siemens.Automation.CommonServices.ICommand command)
        {
            throw new VatServiceException("This method has to be overwritten in the derived classes.");
        }

        public virtual bool CommandObjectAllowsOperation(Siemens.Automation.CommonServices.ICommand command, VarLine line)
        {
            throw new VatServiceException("This method has to be overwritten in the derived classes.");
        }

        #endregion

        #region context

        /// <summary>
        /// Retrieves the working context of the view
        /// </summary>
        /// <returns>The demanded working context</returns>
        public virtual IWorkingContext GetViewContext()
        {
            // Always throws here; views that have a project view context override it.
            throw new VatServiceInvalidOperationException("The project view context is not available for the given view instance.");
        }
        #endregion

        #region Dispose
        /// <summary>
        /// The try/finally makes the base cleanup (table disposal and setting IsDisposed) run even
        /// when unregistering from the router or the command processor throws. Service must be
        /// non-null at this point, since its CommandProcessor is read unconditionally.
        /// </summary>
        public override void Dispose(bool cleanManagedResources)
        {
            try
            {
                #region cleanup
                m_GoOnlineCommand = null;

                // disconnect from command router
                if (m_CommandRouter != null)
                {
                    // obtain service
                    m_CommandRouter.UnregisterCommandTarget(this.GetService(typeof(ICommandTarget)) as ICommandTarget);
                    // release command router
                    m_CommandRouter = null;
                }

                Service.CommandProcessor.Executed -= m_CommandProcessorExecuted;
                m_CommandProcessorExecuted = null;

                m_TargetID = null;

                m_WorkingContext = null;
                #endregion
            }
            finally
            {
                // Runs last so the base can dispose the table and mark the view disposed after the
                // DLC references are gone.
                base.Dispose(cleanManagedResources);
            }
        }
        #endregion
    }
}
