/*
 * Keeps a grid of certificate rows for one certificate key type in step with a CertificateWrapper.
 * Construction loads the existing certificates into a CertificateGridBrowsable and subscribes to
 * the wrapper's collection changes. "Add new" appends an empty row whose object-picker adapter is
 * watched. Picking a certificate either raises DuplicateCertificateAdded or runs the
 * LinkCertificate command. Add hints from the wrapper then fill the selected empty row or append a
 * row, and Remove hints delete the matching rows. Dispose unhooks the picker adapters and the
 * wrapper and drops every reference, so the controller cannot be used after it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.Basics.Diagnostics;
using Siemens.Automation.CommonServices;
using Siemens.Automation.CommonServices.GenericBrowser.Extensions;
using Siemens.Automation.Umac.BL;
using Siemens.Automation.Utilities;


using Siemens.Welrator.HwConfiguration.XddBusinessLogic.OpcUaServerCertificate.CertificateBrowsables;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.OpcUaServerCertificate.Helper;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.OpcUaServerCertificate.CertificateController
{
    internal class CertificateGridController
        : IDisposable
    {
        /// <summary>
        /// The context is used both to build the grid parent and to load the command processor in
        /// CallLinkCertificateCommand.
        /// </summary>
        private Siemens.Automation.Basics.IWorkingContext m_ViewWorkingContext;
        private System.IServiceProvider m_ServiceProvider;

        /// <summary>
        /// Passed to the wrapper to read certificates and to SecurityHelper to build each
        /// object-picker adapter.
        /// </summary>
        private Basics.Basics.IConfigObject m_OpcUaConfigObject;

        /// <summary>
        /// Root whose ChildBrowsables are the grid rows; every add, replace and remove in this
        /// class goes through it.
        /// </summary>
        CertificateBaseBrowsables m_CertificateParentBrowsable;
        /// <summary>
        /// Null when the second constructor is used; that choice decides which wrapper query
        /// GetAvailableCertificates runs and whether CallLinkCertificateCommand passes an adapter
        /// argument.
        /// </summary>
        private IPropertyAdapter m_CertificatePropertyAdapter;
        private readonly System.Drawing.Icon m_CertificateIcon;
        /// <summary>
        /// Every picker adapter this controller subscribed to, kept so that Dispose can remove the
        /// handler from each one.
        /// </summary>
        private List<IPropertyAdapter> m_ObjectPickerAdapters;
        /// <summary>
        /// Returns the grid row that is currently selected; it is read when a duplicate is reported
        /// and when deciding which empty row an added certificate replaces.
        /// </summary>
        private Func<IBrowsable> m_GetSelectedBrowsable;
        /// <summary>
        /// Created inside GetAvailableCertificates and disposed by Dispose.
        /// </summary>
        private CertificateWrapper m_CertificateWrapper;

        /// <summary>
        /// The sender is the currently selected grid row, not the certificate that was picked.
        /// </summary>
        internal event EventHandler DuplicateCertificateAdded;

        internal CertificateBaseBrowsables CertificateParentBrowsable => m_CertificateParentBrowsable;

        internal BusinessLogic.Constants.Methods.PkiContainerCacheMethods.CertificateKeyType CertificateKey { get; set; }

        /// <summary>
        /// Maps the grid's key to the key the object picker filters by. ApplicationKey widens to
        /// AppAndSockGuardKey, EmsServerKey and SocketGuardKey map to themselves, and any other key
        /// gives None.
        /// </summary>
        internal BusinessLogic.Constants.Methods.PkiContainerCacheMethods.CertificateKeyType ObjectPickerPropertyAdapterCertificateKeyType 
        {
            get
            {
                return CertificateKey == BusinessLogic.Constants.Methods.PkiContainerCacheMethods.CertificateKeyType.CertificateKeyType_ApplicationKey ? BusinessLogic.Constants.Methods.PkiContainerCacheMethods.CertificateKeyType.CertificateKeyType_AppAndSockGuardKey :
                   (CertificateKey == BusinessLogic.Constants.Methods.PkiContainerCacheMethods.CertificateKeyType.CertificateKeyType_EmsServerKey ? BusinessLogic.Constants.Methods.PkiContainerCacheMethods.CertificateKeyType.CertificateKeyType_EmsServerKey :
                   (CertificateKey == BusinessLogic.Constants.Methods.PkiContainerCacheMethods.CertificateKeyType.CertificateKeyType_SocketGuardKey  ? BusinessLogic.Constants.Methods.PkiContainerCacheMethods.CertificateKeyType.CertificateKeyType_SocketGuardKey  :
                   BusinessLogic.Constants.Methods.PkiContainerCacheMethods.CertificateKeyType.CertificateKeyType_None));
            }
        }
        /// <summary>
        /// Read by CreatePropertyAdapters for each new picker adapter, so it has to be assigned
        /// before ExecuteAddNewCommand to reach that adapter.
        /// </summary>
        public IServiceProvider ServiceProvider { get => m_ServiceProvider; set => m_ServiceProvider = value; }

        internal CertificateGridController(Siemens.Automation.Basics.IWorkingContext viewWorkingContext, 
                                           Basics.Basics.IConfigObject opcUaConfigObject, 
                                           IPropertyAdapter certificatePropertyAdapter, 
                                           System.Drawing.Icon certificateIcon,
                                           Func<IBrowsable> getSelectedBrowsable,
										   BusinessLogic.Constants.Methods.PkiContainerCacheMethods.CertificateKeyType certificateKeyType)
        {
            m_ViewWorkingContext = viewWorkingContext;
            m_OpcUaConfigObject = opcUaConfigObject;
            m_CertificatePropertyAdapter = certificatePropertyAdapter;
            m_CertificateIcon = certificateIcon;
            m_ObjectPickerAdapters = new List<IPropertyAdapter>();
            m_GetSelectedBrowsable = getSelectedBrowsable;
            CertificateKey = certificateKeyType;
            Intialize();
        }

        /// <summary>
        /// Leaves m_CertificatePropertyAdapter null, so the grid is filled by key type through
        /// GetCertificates instead of from a property adapter.
        /// </summary>
        internal CertificateGridController(Siemens.Automation.Basics.IWorkingContext viewWorkingContext, 
                                           Basics.Basics.IConfigObject opcUaConfigObject,  
                                           System.Drawing.Icon certificateIcon,
										   BusinessLogic.Constants.Methods.PkiContainerCacheMethods.CertificateKeyType certificateKeyType, 
                                           Func<IBrowsable> getSelectedBrowsable)
        {
            m_ViewWorkingContext = viewWorkingContext;
            m_OpcUaConfigObject = opcUaConfigObject;
            m_CertificateIcon = certificateIcon;
            m_ObjectPickerAdapters = new List<IPropertyAdapter>();
            CertificateKey = certificateKeyType;
            m_GetSelectedBrowsable = getSelectedBrowsable;
            Intialize();
        }

        /// <summary>
        /// Appends a placeholder row with a fresh set of adapters and no certificate id. The only
        /// result it returns is OK; the INTERRUPTED start value is always overwritten.
        /// </summary>
        internal CommandResult ExecuteAddNewCommand()
        {
            CommandResult commandResult = new CommandResult(CommandReturnCodes.INTERRUPTED);

            ServerCertificateBrowsable certificatebrowsable = new ServerCertificateBrowsable();
            var propertyAdapters = CreatePropertyAdapters();
            certificatebrowsable.PropertyAdapters.AddRange(propertyAdapters);
            m_CertificateParentBrowsable.ChildBrowsables.Add(certificatebrowsable);
            commandResult.ReturnCode = CommandReturnCodes.OK;
            return commandResult;
        }

        /// <summary>
        /// Removes only the selected rows that have an OpcCertificateId entry whose value is not a
        /// non-empty string. Rows already linked to a certificate id stay, and so do rows with no
        /// property container or no such entry.
        /// </summary>
        internal void ExecuteDeleteCommand(IList<IBrowsable> selectedCertificateBrowsables)
        {
            foreach (IBrowsable browsable in selectedCertificateBrowsables)
            {
                var propertyContainer = browsable.PropertyContainer();
                if (propertyContainer?["OpcCertificateId"] != null &&
                    string.IsNullOrEmpty(propertyContainer["OpcCertificateId"].PropertyValue as string))
                {
                    m_CertificateParentBrowsable.ChildBrowsables.Remove(browsable);
                }
            }
        }

        /// <summary>
        /// GetAvailableCertificates must run first because it creates m_CertificateWrapper, which
        /// the null check below then finds. The returned collection is disposed once its items have
        /// been copied into the grid parent.
        /// </summary>
        private void Intialize()
        {
            m_CertificateParentBrowsable = new CertificateGridBrowsable(m_ViewWorkingContext);
            using (BrowsableCollection availableCertificates = GetAvailableCertificates())
            {
                if (m_CertificateWrapper != null)
                {
                    m_CertificateWrapper.CertificateCollectionChanged += CertificateCollectionChanged;
                }
                foreach (IBrowsable certificateBrowsable in availableCertificates)
                {
                    m_CertificateParentBrowsable.ChildBrowsables.Add(certificateBrowsable);
                }
            }
        }

        /// <summary>
        /// A hint that is neither Add nor Remove is ignored. The casts expect every Add and Remove
        /// hint to be a BrowsableEventArgs.
        /// </summary>
        private void CertificateCollectionChanged(object sender, BrowsableCollectionChangedEventArgs e)
        {
            if (e.Hints != null)
            {
                foreach (BrowsableCollectionEventArgs hint in e.Hints)
                {
                    if (hint.Reason == BrowsableCollectionEventReason.Add)
                    {
                        // The wrapper's object is converted into a grid row with the controller's
                        // icon before it is placed.
                        var selectedBrowsable = SecurityHelper.ConvertCertificate(((BrowsableEventArgs)hint).Object, m_CertificateIcon);
                        SetCertificatePropertyAdapters(selectedBrowsable);
                    }
                    else if (hint.Reason == BrowsableCollectionEventReason.Remove)
                    {
                        RemoveCertificateById(((BrowsableEventArgs)hint).Object);
                    }
                }
            }
        }

        /// <summary>
        /// Builds the six adapters of one row, in the order icon, service, id, picker, issuer and
        /// valid-to. Only the icon adapter gets a value here. The picker adapter is subscribed and
        /// remembered so Dispose can unsubscribe it.
        /// </summary>
        private List<IPropertyAdapter> CreatePropertyAdapters()
        {
            IPropertyAdapter certificateIconAdapter = new Basics.Basics.Actions.SimplePropertyAdapter("CertificateIcon", typeof(System.Drawing.Icon));
            certificateIconAdapter.PropertyValue = m_CertificateIcon;

            IPropertyAdapter opcCertificateIdAdapter = new Basics.Basics.Actions.SimplePropertyAdapter("OpcCertificateId", typeof(string));

            IPropertyAdapter objectPickerAdapter = SecurityHelper.GetObjectPickerPropertyAdapter(m_OpcUaConfigObject, m_ServiceProvider, ObjectPickerPropertyAdapterCertificateKeyType);

            objectPickerAdapter.PropertyChanged += CertificatePropertyAdapter_PropertyChanged;
            m_ObjectPickerAdapters.Add(objectPickerAdapter);

            IPropertyAdapter serviceAdapter = new Basics.Basics.Actions.SimplePropertyAdapter("CertificateService", typeof(string));
            IPropertyAdapter issuerNameAdapter = new Basics.Basics.Actions.SimplePropertyAdapter("OpcCertificateIssuer", typeof(string));
            IPropertyAdapter validUntill = new Basics.Basics.Actions.SimplePropertyAdapter("OpcCertificateValidTo", typeof(DateTime));
            return new List<IPropertyAdapter>() { certificateIconAdapter, serviceAdapter, opcCertificateIdAdapter, objectPickerAdapter, issuerNameAdapter, validUntill };
        }

        /// <summary>
        /// Acts only when the picker's new value is an IBrowsable. Its OpcCertificateId is checked
        /// against every grid row, and a match blocks the link command.
        /// </summary>
        private void CertificatePropertyAdapter_PropertyChanged(object sender, PropertyAdapterUpdateEventArgs e)
        {
            if ((sender as IPropertyAdapter).PropertyValue is IBrowsable selectedBrowsable)
            {
                IBrowsable currentBrowsable = m_GetSelectedBrowsable();
                if (IsCertificateAlreadyAdded(selectedBrowsable.PropertyContainer()["OpcCertificateId"].PropertyValue)) //if certificate is already added show duplicate error
                {
                    DuplicateCertificateAdded?.Invoke(currentBrowsable, EventArgs.Empty);
                }
                else
                {
                    CallLinkCertificateCommand(selectedBrowsable);
                }
            }
        }

        public void Dispose()
        {
            Dispose(true);
        }

        /// <summary>
        /// After the picker and wrapper steps the list and wrapper fields are null, so a second
        /// call skips those steps.
        /// </summary>
        private void Dispose(bool isDisposing)
        {
            if (isDisposing)
            {
                if (m_ObjectPickerAdapters != null)
                {
                    foreach (IPropertyAdapter objectPickerAdapter in m_ObjectPickerAdapters)
                    {
                        objectPickerAdapter.PropertyChanged -= CertificatePropertyAdapter_PropertyChanged;
                    }
                    m_ObjectPickerAdapters = null;
                }

                if (m_CertificateWrapper != null)
                {
                    m_CertificateWrapper.CertificateCollectionChanged -= CertificateCollectionChanged;
                    m_CertificateWrapper.Dispose();
                    m_CertificateWrapper = null;
                }

                m_ViewWorkingContext = null;
                m_ServiceProvider = null;
                m_OpcUaConfigObject = null;
                m_CertificateParentBrowsable = null;
                m_CertificatePropertyAdapter = null;
            }
        }

        /// <summary>
        /// Fills an empty row when possible. The selected row is replaced in place only if it is
        /// still in the grid and has a null OpcCertificateId. Otherwise the certificate is
        /// appended, for example when no row is selected (IndexOf gives -1) or the selected row
        /// already holds a certificate.
        /// </summary>
        private void SetCertificatePropertyAdapters(IBrowsable selectedBrowsable)
        {
            IBrowsable browsable = m_GetSelectedBrowsable();

            int index = m_CertificateParentBrowsable.ChildBrowsables.IndexOf(browsable);
            if (index != -1 && m_CertificateParentBrowsable.ChildBrowsables[index].PropertyAdapter("OpcCertificateId").PropertyValue == null)
            {
                   m_CertificateParentBrowsable.ChildBrowsables.ReplaceAt(
                           index,
                           selectedBrowsable
                  );
            }
            else
            {
                  m_CertificateParentBrowsable.ChildBrowsables.Add(selectedBrowsable);
            }
        }

        /// <summary>
        /// With a property adapter, only the certificates tied to that adapter are loaded; without
        /// one, all certificates of CertificateKey are loaded.
        /// </summary>
        private BrowsableCollection GetAvailableCertificates()
        {
            m_CertificateWrapper = new CertificateWrapper();
            return (m_CertificatePropertyAdapter == null) ? m_CertificateWrapper.GetCertificates(m_OpcUaConfigObject, CertificateKey, m_CertificateIcon)
                                                           : m_CertificateWrapper.GetSelectedCertificates(m_CertificatePropertyAdapter, m_OpcUaConfigObject, m_CertificateIcon);
        }

        /// <summary>
        /// Nothing happens if the command processor cannot be loaded. The same name/object
        /// collection is given both when creating the command and as its Arguments, and it carries
        /// the controller's property adapter only when one exists.
        /// </summary>
        private void CallLinkCertificateCommand(IBrowsable selectedBrowsable)
        {
            NameObjectCollection nameObjectCollectionForCertificateProperties = new NameObjectCollection();
            if (m_CertificatePropertyAdapter != null)
            {
                nameObjectCollectionForCertificateProperties.Add("CertificatePropertyAdapter", m_CertificatePropertyAdapter);
            }

            ICommandProcessor commandProcessor = m_ViewWorkingContext.DlcManager.Load("Siemens.Automation.CommonServices.CommandProcessor") as ICommandProcessor;
            if (commandProcessor != null)
            {
                ICommand command = commandProcessor.CreateCommand("Siemens.Welrator.HwConfiguration.XddBusinessLogic.OpcUaServerCertificate.CertificateControls.LinkCertificate", new NameObjectCollection[] { nameObjectCollectionForCertificateProperties });

                command.WorkingContext = m_ViewWorkingContext;
                command.CommandObjects = new List<IBrowsable> { selectedBrowsable };
                command.Arguments = nameObjectCollectionForCertificateProperties;

                commandProcessor.Execute(command);
            }
        }

        /// <summary>
        /// Compares with string Equals on the row id's text, so a row counts as a duplicate only
        /// when id is a string with the same characters. Rows with a null id are skipped.
        /// </summary>
        private bool IsCertificateAlreadyAdded(object id)
        {
            foreach (IBrowsable browsable in m_CertificateParentBrowsable.ChildBrowsables)
            {
                object existingCertificateId = browsable.PropertyContainer()["OpcCertificateId"].PropertyValue;
                if (existingCertificateId != null && existingCertificateId.ToString().Equals(id))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Joins the non-null row ids with semicolons; rows with ids "3", null and "7" give "3;7",
        /// because Trim removes the trailing separator.
        /// </summary>
        private string GetConstructValue()
        {
            StringBuilder constructString = new StringBuilder();
            foreach (IBrowsable browsable in m_CertificateParentBrowsable.ChildBrowsables)
            {
                var browsableId = browsable.PropertyContainer()["OpcCertificateId"].PropertyValue;
                if (browsableId != null)
                {
                    constructString.Append(browsableId);
                    constructString.Append(';');
                }
            }
            return constructString.ToString().Trim(';');
        }

        /// <summary>
        /// Uses the removed certificate's "Id" as text and deletes every row whose OpcCertificateId
        /// is equal to it.
        /// </summary>
        private void RemoveCertificateById(IBrowsable removedCertificate)
        {
            object removedCertificateId = removedCertificate.PropertyContainer()["Id"].PropertyValue.ToString();
            int i = 0;
            while (i < m_CertificateParentBrowsable.ChildBrowsables.Count)
            {
                var propertyContainer = m_CertificateParentBrowsable.ChildBrowsables[i].PropertyContainer();
                if (removedCertificateId.Equals(propertyContainer["OpcCertificateId"].PropertyValue))
                {
                    // The index is not advanced after a removal because the next row moves down
                    // into position i.
                    m_CertificateParentBrowsable.ChildBrowsables.RemoveAt(i);
                }
                else
                {
                    i++;
                }
            }
        }
    }
}
