/*
 * Holds the shared state of a variable-table view: the VatService, the table business logic, the
 * context core object, the policy string and the lifecycle flags. InitView stores the context and
 * policy and, when the context is of the VarTableData type, fetches the table from the context's
 * business-logic connector. SignInEvents and SignOutEvents attach and detach the mnemonic-change
 * handler only while SignInForMnemonicChange is set. Dispose(bool) disposes the table unless it is
 * already disposed or disposing, then clears every reference and flag. The public Dispose returns
 * early once IsDisposed is set.
 */
using System;

using Siemens.Automation.CommonServices.SettingsService;
using Siemens.Automation.DomainServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.BusinessLogic;
using Siemens.Welrator.PlcLanguages.VatService.Businesslogic;
using Siemens.Welrator.PlcLanguages.VatService.Exceptions;
using Siemens.Welrator.Lang.Model.Debugging;

namespace Siemens.Welrator.PlcLanguages.VatService.Views
{
    /// <summary>
    /// Derived views must implement OnMnemonicChangedEventHandler and override ClearVarTableView,
    /// whose base version throws.
    /// </summary>
    internal abstract class VarTableViewBase : IDisposable
    {
        #region members

        // bl
        private VatService m_VatService;
        /// <summary>
        /// Set by InitView or the Table setter; Dispose(bool) disposes it and sets it back to null.
        /// </summary>
        private IVarTableInternal m_VarTable;

        // core objects
        private ICoreObject m_ContextObject;

        // state flags
        private bool m_IsCurrentlyInitialized = false;
        private bool m_IsClosing;
        private bool m_IsDisposed;
        /// <summary>
        /// Starts as true, and Dispose(bool) resets it to true; in this class only the
        /// TargetEditorDisposed setter can make it false.
        /// </summary>
        private bool m_TargetEditorDisposed = true;

        // context
        private string m_Policy;

        // settings
        private bool m_SignInForMnemonicChange = false;

        // handler
        private EventHandler<SettingChangedEventArgs> m_MnemonicChangedEventHandler;

        //----

        #region dlc events

        /// <summary>
        /// Called if the user changed the mnemonic via the preferences dialog
        /// </summary>
        /// <param name="sender">The equest sender</param>
        /// <param name="e">The event args <see cref="EventArgs"/></param>
        public abstract void OnMnemonicChangedEventHandler(object sender, SettingChangedEventArgs e);

        #endregion

        #endregion
        /// <summary>
        /// The delegate is built from the abstract handler, so it invokes the derived class's
        /// override; SignInEvents and SignOutEvents add and remove this one instance.
        /// </summary>
        public VarTableViewBase()
        {
            // initialize handler
            m_MnemonicChangedEventHandler = new EventHandler<SettingChangedEventArgs>(OnMnemonicChangedEventHandler);

            IsClosing = false;
        }

        #region Dispose
        /// <summary>
        /// Dispose(true) sets m_IsDisposed, so a second call returns here without touching the
        /// table again.
        /// </summary>
        public void Dispose()
        {
            if (m_IsDisposed)
            {
                return;
            }
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        #endregion

        #region properties

        public VatService Service
        {
            get
            {
                return this.m_VatService;
            }
            set
            {
                this.m_VatService = value;
            }
        }

        /// <summary>
        /// The table 
        /// </summary>
        public IVarTableInternal Table
        {
            get
            {
                return this.m_VarTable;
            }
            set
            {
                this.m_VarTable = value;
            }

        }

        /// <summary>
        /// The core object
        /// </summary>
        public ICoreObject ContextObject
        {
            get
            {
                return this.m_ContextObject;
            }
            set
            {
                this.m_ContextObject = value;
            }

        }

        /// <summary>
        /// The register policy
        /// </summary>
        public string Policy
        {
            get
            {
                return m_Policy;
            }
            set
            {
                this.m_Policy = value;
            }

        }

        /// <summary>
        /// Is the view currently initialized?
        /// </summary>
        public bool IsCurrentlyInitialized
        {
            get
            {
                return this.m_IsCurrentlyInitialized;
            }
            set
            {
                this.m_IsCurrentlyInitialized = value;
            }
        }

        /// <summary>
        /// true if the view is closing
        /// </summary>
        public bool IsClosing
        {
            get
            {
                return m_IsClosing;
            }
            set
            {
                m_IsClosing = value;
            }
        }


        /// <summary>
        /// Return a bool indicating if the table is disposed
        /// </summary>
        public bool IsDisposed
        {
            get
            {
                return m_IsDisposed;
            }
            set
            {
                m_IsDisposed = value;
            }
        }

        public bool TargetEditorDisposed
        {
            get
            {
                return m_TargetEditorDisposed;
            }
            set
            {
                m_TargetEditorDisposed = value;
            }
        }

        /// <summary>
        /// true if the view signs in for mnemonic changes
        /// </summary>
        public bool SignInForMnemonicChange
        {
            get
            {
                return m_SignInForMnemonicChange;
            }
            set
            {
                m_SignInForMnemonicChange = value;
            }
        }

        #endregion

        #region public methods
        #region init and clear view

        /// <summary>
        /// Stores the context and policy and clears the closing flag. The table is looked up only
        /// when the context is of type VarTableData; otherwise m_VarTable keeps whatever it held
        /// before.
        /// </summary>
        public virtual void InitView(ICoreObject context, string policy, IDomainGridObjectCollectionContext collContext)
        {
            // set the view context attributes
            this.ContextObject = context; 
            this.Policy = policy;

            this.m_IsClosing = false;

            // retrieve the table
            if (context.IsTypeOf(VarTableData.FullName))
            {
                // Throws InvalidCastException if a VarTableData context does not implement
                // IBusinessLogicConnector.
                IBusinessLogicConnector c = (IBusinessLogicConnector)context;
                // The as-cast leaves m_VarTable null when the returned business logic is not a
                // VarTable.
                m_VarTable = c.GetBusinessLogic("PlcLanguages.VatService") as VarTable;
            }
        }

        /// <summary>
        /// Clears all UI elements and resets the state of the graphical part.
        /// </summary>
        public virtual void ClearVarTableView()
        {
            // Always throws, so each concrete view has to supply its own implementation.
            throw new VatServiceException("This method has to be overwritten in the derived classes.");
        }
        #endregion // init and clear view

        #region dlc events

        /// <summary>
        /// Table is dereferenced here, so it must be set before this call whenever
        /// SignInForMnemonicChange is true.
        /// </summary>
        public virtual void SignInEvents()
        {
            // register observer for mnemonic change
            if (SignInForMnemonicChange)
            {
                Table.MnemonicChangedEvent += m_MnemonicChangedEventHandler;
            }
        }

        /// <summary>
        /// Must see the same SignInForMnemonicChange value that SignInEvents saw; if the flag
        /// changed in between, the handler stays attached or the removal does nothing.
        /// </summary>
        public virtual void SignOutEvents()
        {
            // unregister observer for mnemonic
            if (SignInForMnemonicChange)
            {
                Table.MnemonicChangedEvent -= m_MnemonicChangedEventHandler;
            }
        }

        #endregion

        #region Dispose
        /// <summary>
        /// The table is only disposed when it is neither disposed nor disposing, so a table that is
        /// already tearing itself down is not disposed a second time. Its VarTableView link is
        /// cleared first so the table no longer refers to this view. If the condition fails,
        /// m_VarTable is left as it is.
        /// </summary>
        public virtual void Dispose(bool cleanManagedResources)
        {
            if (Table != null && !Table.IsDisposed && !Table.IsDisposing)
            {
                // detach from view
                m_VarTable.VarTableView = null;
                ((IDisposable)m_VarTable).Dispose();
                m_VarTable = null;
            }

            #region cleanup

            // From here every reference and flag is reset regardless of the table branch; setting
            // m_IsDisposed makes later public Dispose calls return at once.
            m_MnemonicChangedEventHandler = null;
            m_SignInForMnemonicChange = false;
            m_IsCurrentlyInitialized = false;
            m_ContextObject = null;
            m_Policy = null;
            m_VatService = null;
            m_IsDisposed = true;
            m_TargetEditorDisposed = true;
            #endregion
        }
        #endregion
        #endregion // public methods
    }
}
