/*
 * Drives the property dialog of one MRP interconnection domain. It binds five controls to the
 * domain's configuration object: the domain name, the interconnection ID, the primary and
 * secondary MRP domain names, and a partial-topology check box. It also fills a participants grid
 * with four fixed role rows. The constructor builds the grid's view data and finds the
 * domain-management object through the linked subnet. CreatePropertyAdapters then derives control
 * IDs from the domain's number and wires getters, setters and validators. GetClientCallbacks
 * registers the controller under the same container prefix, so the container callback can insert
 * the grid. Name and ID edits write attributes, then reload the domain list and refresh the tree.
 */
namespace Siemens.Welrator.HwConfiguration.PNFunctions.DomainManagement
{
    using Siemens.Automation.Basics;
    using Siemens.Automation.Basics.DataBinding;
    using Siemens.Automation.Basics.MultilingualHelpers;
    using Siemens.Automation.CommonServices;
    using Siemens.Automation.ObjectFrame;
    using Siemens.Automation.ObjectFrame.Meta;
    using Siemens.Automation.UI.Controls.Grid;
    using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants;
    using Siemens.Welrator.HwConfiguration.Basics.Basics;
    using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
    using Siemens.Welrator.HwConfiguration.Basics.Basics.DynamicDataDefinitions;
    using Siemens.Welrator.HwConfiguration.Basics.Modularization;
    using Siemens.Welrator.HwConfiguration.Basics.Utilities;
    using Siemens.Welrator.HwConfiguration.Model;
    using Siemens.Welrator.HwConfiguration.PNFunctions.Common;
    using Siemens.Welrator.HwConfiguration.PNFunctions.DomainManagement.Aspect.Container;
    using Siemens.Welrator.HwConfiguration.PNFunctions.DomainManagement.Aspect.Container._Interface;
    using Siemens.Welrator.HwConfiguration.PNFunctions.MultipleMrp;
    using Siemens.Welrator.HwConfiguration.PNFunctions.XmlNodeExtender.Extender;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Drawing;
    using System.Globalization;
    using System.Linq;
    using System.Windows.Forms;
    using System.Xml;
    using PnDomainType = Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues.PnDomainType;
    using PnMrpInterconnectionRole = Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues.PnMrpInterconnectionRole;

    /// <summary>
    /// Property-view controller for one MRP interconnection domain; it owns a grid and its view
    /// data, so it must be disposed to release both.
    /// </summary>
    internal sealed class NetDialogControllerMrpInterconnectionDomain : PropertyViewControllerBase, IDisposable
    {
        /// <summary>
        /// Key passed to the meta service in GetXmlDialogContainingNode to fetch the dialog
        /// description.
        /// </summary>
        private const string m_DialogId = "PN_DomainManagement_Dialog";
        /// <summary>
        /// Wrapper of the edited domain; its ConfigObject, DomainName and Participants feed control
        /// IDs, the ring-name getters and grid navigation.
        /// </summary>
        private readonly AcfMediaRedInterconnectionDomain m_AcfMrpInterconnectionDomain;
        /// <summary>
        /// Resolved from the linked subnet in the constructor; name and ID setters use it to reload
        /// MRP interconnection domains and refresh the tree, and name validation passes its
        /// ConfigObject.
        /// </summary>
        private readonly AcfDomainManagement m_AcfDomainManagement;
        /// <summary>
        /// Supplies the getter and setter of the partial-topology check box, so that value is read
        /// and written through the aspect, not through this class.
        /// </summary>
        private readonly IMrpInterconnectionDomainBLAspectContainer m_MrpInterconnectionDomainBLAspectContainer;
        /// <summary>
        /// Passed to the view data and its rows, and queried for IWorkingContext when a click or a
        /// go-to cell triggers navigation.
        /// </summary>
        private readonly IServiceProvider m_ViewContext;
        /// <summary>
        /// Set on the first Dispose call so later calls return at once.
        /// </summary>
        private bool m_IsDisposed;
        /// <summary>
        /// Recreated on each participants container callback; the previous instance is disposed
        /// first.
        /// </summary>
        private IGrid m_MrpInterconnectionDomainParticipantsGrid;

        #region properties

        /// <summary>
        /// Created in the constructor and bound as the grid's data source; Dispose releases it.
        /// </summary>
        private MrpInterconnectionDomainParticipantsViewData m_MrpInterconnectionDomainParticipantsViewData;
        internal MrpInterconnectionDomainParticipantsViewData ParticipantsViewData
        {
            get
            {
                return m_MrpInterconnectionDomainParticipantsViewData;
            }

            set
            {
                m_MrpInterconnectionDomainParticipantsViewData = value;
            }
        }

        /// <summary>
        /// These IDs stay empty until AssignControlIds fills them with the domain-numbered prefix,
        /// which CreatePropertyAdapters does before creating any adapter.
        /// </summary>
        private string m_IdMrpInterconnectionDomainNameTextBox = string.Empty;
        private string m_IdMrpInterconnectionIdTextBox = string.Empty;
        private string m_IdMrpInterconnectionPrimaryMrpDomainTextBox = string.Empty;
        private string m_IdMrpInterconnectionSecondaryMrpDomainTextBox = string.Empty;
        private string m_IdMrpInterconnectionAdmitPartialTopologyCheckBox = string.Empty;
        #endregion

        #region constructors

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="acfMrpInterconnectionDomain">MRP interconnection domain</param>
        /// <param name="viewContext">view context</param>
        /// <param name="isReadOnly">Displays the property in read only mode, if set to read only</param>
        public NetDialogControllerMrpInterconnectionDomain(AcfMediaRedInterconnectionDomain acfMrpInterconnectionDomain, IServiceProvider viewContext, bool isReadOnly = false)
                        : base(acfMrpInterconnectionDomain.ConfigObject)
        {
            // The domain wrapper and view context are stored first, because the view data built
            // next needs the view context.
            m_AcfMrpInterconnectionDomain = acfMrpInterconnectionDomain;
            m_ViewContext = viewContext;

            // The view data receives the domain's own configuration object, so every row's port
            // lookups start from the domain.
            ParticipantsViewData = new MrpInterconnectionDomainParticipantsViewData(ConfigObject, m_ViewContext, isReadOnly);
            ParticipantsViewData.CreateColumns();
            // Creates the four fixed role rows and stores them as the view data's items; the list
            // passed in is the one that becomes Items.
            ParticipantsViewData.CreateMrpInterconnectionDomainParticipantsGridItem(new List<MrpInterconnectionDomainParticipantsGridItem>(), ConfigObject);
            // Turns the stored items into grid rows; a grid created later only has to bind this
            // data.
            ParticipantsViewData.UpdateView();

            // The domain must be linked to a subnet: domain management is looked up through it,
            // and ID validation walks its domains.
            IConfigBase subnet = ConfigObject.LinkAccess.GetLinkedObject((int)DomainData.Subnet);
            if (subnet == null)
            {
                throw new ArgumentException("subnet");
            }
            // The domain-management object is fetched by name from the subnet's ACF manager.
            m_AcfDomainManagement = ((IConfigObject)subnet).AcfManager.GetAcfByName("AcfDomainManagement") as AcfDomainManagement;

            m_MrpInterconnectionDomainBLAspectContainer = new MrpInterconnectionDomainBLAspectContainer(ConfigObject);
        }
        #endregion
        #region public methods
        /// <summary>
        /// Reached through the callback key registered in GetClientCallbacks. It rebuilds the grid
        /// and adds it to the supplied container; a null container leaves the current grid
        /// untouched.
        /// </summary>
        public void MrpInterconnectionDomainParticipantsContainerCallback(Control control)
        {
            if (control == null)
            {
                return;
            }

            // Each call disposes any earlier grid, so repeated callbacks leave one live grid in
            // the newest container.
            CreateMrpInterconnectionDomainParticipantsGrid();

            // The grid is added only if the IGrid instance is also a WinForms Control.
            Control controlMrpInterconnectionDomainParticipantsGrid = m_MrpInterconnectionDomainParticipantsGrid as Control;

            if (controlMrpInterconnectionDomainParticipantsGrid != null)
            {
                controlMrpInterconnectionDomainParticipantsGrid.AccessibleName = "MrpInterconnectionDomainParticipants_Grid";

                control.Controls.Add(controlMrpInterconnectionDomainParticipantsGrid);
            }
        }

        /// <summary>
        /// Disposes the grid and the view data through the shared Dispose(bool) path.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        #endregion
        #region protected methods

        /// <summary>
        /// Narrows the base dialog node to one page when a page name is given; with no name, the
        /// whole constructed node is returned.
        /// </summary>
        protected override XmlNode ConstructXmlDialogContainingNode(string pageName)
        {
            XmlNode constructedDialogRootNode = base.ConstructXmlDialogContainingNode(pageName);

            if (pageName == null)
            {
                return constructedDialogRootNode;
            }
            else
            {
                // The XPath starts with "//", so it searches the node's whole document; for page
                // "General" it selects the first Page element whose name attribute is "General",
                // or null if none exists.
                return constructedDialogRootNode.SelectSingleNode(string.Format("//Page[@name='{0}']", pageName));
            }
        }
        /// <summary>
        /// Returns the parent of the dialog description registered under m_DialogId after emptying
        /// that dialog's content; a missing dialog yields null.
        /// </summary>
        protected override XmlNode GetXmlDialogContainingNode()
        {
            XmlNode dialog = ConfigObject.HwcnBasicsFacade.HwcnMetaService.GetDialog(m_DialogId);

            if (dialog != null && dialog.InnerXml != null)
            {
                // The dialog node's children are cleared in place, so the returned parent holds an
                // empty dialog element under this ID.
                dialog.InnerXml = string.Empty;
            }

            if (dialog == null)
            {
                return null;
            }
            else
            {
                return dialog.ParentNode;
            }
        }
        /// <summary>
        /// Adds the five adapters behind the dialog's controls; the adapter names are the
        /// domain-numbered control IDs, which is how each adapter meets its control.
        /// </summary>
        protected override void CreatePropertyAdapters(ConfigPropertyContainer propertyContainer)
        {
            if (propertyContainer == null)
            {
                throw new ArgumentNullException("propertyContainer");
            }

            base.CreatePropertyAdapters(propertyContainer);
            // Must run before the adapters below, since they are named by these IDs; without it
            // every adapter would get an empty name.
            AssignControlIds();

            // The name box reads and writes the "Name" attribute and is checked by second-level
            // validation before the setter runs.
            PropertyAdapterBase propertyinfo = CreateThinPropertyAdapter(m_IdMrpInterconnectionDomainNameTextBox, typeof(string), new GetPropertyCallback(GetHandlerMrpInterconnectionDomainNameTextBox), new SetPropertyCallback(SetHandlerMrpInterconnectionDomainNameTextBox), null);
            ((ThinPropertyAdapter)propertyinfo).PropertyValidationValidateValue = new ValidateValueCallback(SecondLevelValidationMrpInterconnectionDomainNameTextBox);
            // Supplies the undo text shown when the name is changed.
            propertyinfo.DescriptionProvider = new DescriptionProviderCallback(MrpInterconnectionDomainsDescriptionProvider);
            propertyContainer.Add(propertyinfo);
            // Refreshes the box when the "Name" attribute changes from elsewhere.
            RegisterForAttributeChange("Name", propertyinfo);

            // Typed as int so the edit control parses a number, which the ID validator then
            // range-checks and the setter converts to ushort.
            propertyinfo = CreateThinPropertyAdapter(m_IdMrpInterconnectionIdTextBox, typeof(int), new GetPropertyCallback(GetHandlerMrpInterconnectionIdTextBox), new SetPropertyCallback(SetHandlerMrpInterconnectionIdTextBox), null);
            ((ThinPropertyAdapter)propertyinfo).PropertyValidationValidateValue = new ValidateValueCallback(SecondLevelValidationMrpInterconnectionIdTextBox);
            propertyContainer.Add(propertyinfo);
            // Refreshes the ID box when "PnMrpInterconnId" changes from elsewhere.
            RegisterForAttributeChange("PnMrpInterconnId", propertyinfo);

            // The primary and secondary ring boxes have no set handler; their text is derived from
            // the participants by the shared getter.
            propertyinfo = CreateThinPropertyAdapter(m_IdMrpInterconnectionPrimaryMrpDomainTextBox, typeof(string), new GetPropertyCallback(GetHandlerMrpInterconnectionPrimaryMrpDomainTextBox), null, null);
            propertyContainer.Add(propertyinfo);

            propertyinfo = CreateThinPropertyAdapter(m_IdMrpInterconnectionSecondaryMrpDomainTextBox, typeof(string), new GetPropertyCallback(GetHandlerMrpInterconnectionSecondaryMrpDomainTextBox), null, null);
            propertyContainer.Add(propertyinfo);

            // The check box state is read and written by the aspect container, not by this
            // controller.
            propertyinfo = CreateThinPropertyAdapter(m_IdMrpInterconnectionAdmitPartialTopologyCheckBox, typeof(bool), new GetPropertyCallback(m_MrpInterconnectionDomainBLAspectContainer.MrpInterconnectionConfPartlyOutsideOfProjectBLAspect.GetHandler), new SetPropertyCallback(m_MrpInterconnectionDomainBLAspectContainer.MrpInterconnectionConfPartlyOutsideOfProjectBLAspect.SetHandler), null);
            propertyContainer.Add(propertyinfo);
        }
        protected override void OnDialogInitialized()
        {
            base.OnDialogInitialized();
        }
        /// <summary>
        /// Adds this controller under a key made of the participants container ID, so the dialog
        /// can hand the container control back to
        /// MrpInterconnectionDomainParticipantsContainerCallback.
        /// </summary>
        protected override IDictionary<string, object> GetClientCallbacks()
        {
            // A null result from the base class is replaced by an empty dictionary, so the Add
            // below always has a target.
            IDictionary<string, object> ret = (IDictionary<string, object>)base.GetClientCallbacks() ?? new Dictionary<string, object>();
            var domainName = AttributeUtilities.GetName(ConfigObject);
            // The domain number ties the key to this domain's section; AssignControlIds derives
            // the same number, from the wrapper's DomainName.
            int domainNumber = DomainManagementUtility.GetNumberOfDomain(m_AcfMrpInterconnectionDomain.ConfigObject, domainName);
            string participantsContainerId = "secMrpInterconnection_" + domainNumber.ToString();

            // For domain number 2 the key is
            // "secMrpInterconnection_2.MrpInterconnectionDomainParticipantsContainerTargetId".
            ret.Add(string.Format("{0}.{1}", participantsContainerId, "MrpInterconnectionDomainParticipantsContainerTargetId"), this);

            return ret;
        }

        #endregion

        #region private methods
        /// <summary>
        /// The flag is set before any work, so a second call or a finalizer-style call with
        /// disposing false never touches managed objects.
        /// </summary>
        private void Dispose(bool disposing)
        {
            if (m_IsDisposed)
            {
                return;
            }
            m_IsDisposed = true;

            // With disposing false only the flag is set; the grid and view data are left alone.
            if (!disposing)
            {
                return;
            }

            // The grid is disposed only if its base control is still alive, since a parent form
            // may have disposed it already.
            if (m_MrpInterconnectionDomainParticipantsGrid != null && !m_MrpInterconnectionDomainParticipantsGrid.BaseControl.IsDisposed)
            {
                m_MrpInterconnectionDomainParticipantsGrid.Dispose();
                m_MrpInterconnectionDomainParticipantsGrid = null;
            }
            // The view data is disposed even if the grid was already gone.
            if (m_MrpInterconnectionDomainParticipantsViewData != null)
            {
                m_MrpInterconnectionDomainParticipantsViewData.Dispose();
            }
        }

        /// <summary>
        /// Shows the domain's current name as read by AttributeUtilities.
        /// </summary>
        private object GetHandlerMrpInterconnectionDomainNameTextBox(PropertyAdapterBase info)
        {
            return AttributeUtilities.GetName(ConfigObject);
        }
        /// <summary>
        /// Writes the new name first, then reloads the MRP interconnection domains and refreshes
        /// the tree, so the tree shows the new name; the reverse order would reload the old one.
        /// </summary>
        private void SetHandlerMrpInterconnectionDomainNameTextBox(PropertyAdapterBase info, object value)
        {
            string newMediaRedundancyInterconnectionDomainName = Convert.ToString(value);
            ConfigObject.AttributeAccess.SetAnyAttribute<string>("Name", newMediaRedundancyInterconnectionDomainName);
            m_AcfDomainManagement.ReloadDomainsOfType(PnDomainType.MrpInterconnection);
            m_AcfDomainManagement.RefreshTree();
        }

        /// <summary>
        /// Delegates the name check to DomainConsistencyChecker, which gets the subnet's
        /// domain-management object, this domain and its type, and maps each failure status to a
        /// message.
        /// </summary>
        private bool SecondLevelValidationMrpInterconnectionDomainNameTextBox(object inputValue, ITypeDescriptorContext typeContext, CultureInfo cultureInfo, IErrorInfo errorInfo)
        {
            var validationResult = DomainConsistencyChecker.ValidateDomainName(
                                                                        m_AcfDomainManagement.ConfigObject,
                                                                        m_AcfMrpInterconnectionDomain.ConfigObject,
                                                                        PnDomainType.MrpInterconnection,
                                                                        inputValue.ToString());
            // Any status other than NoError rejects the value. Only the listed statuses set an
            // error text and state; any other status returns false with errorInfo unchanged.
            if (!validationResult.Equals(DomainConsistencyChecker.DomainNameValidationStatus.NoError))
            {
                switch (validationResult)
                {
                    case DomainConsistencyChecker.DomainNameValidationStatus.NullOrEmpty:
                        errorInfo.ErrorDescription = PNFunctions.Msg_ValidationErrorMrpInterconnectionDomainName;
                        errorInfo.ErrorState = ErrorState.Error;
                        break;
                    case DomainConsistencyChecker.DomainNameValidationStatus.LengthExceeded:
                        errorInfo.ErrorDescription = PNFunctions.Msg_ValidationErrorMrpInterconnectionDomainNameTooLong;
                        errorInfo.ErrorState = ErrorState.Error;
                        break;
                    case DomainConsistencyChecker.DomainNameValidationStatus.DnsCpuNameLengthExceeded:
                        errorInfo.ErrorDescription = PNFunctions.Msg_DnsConvert_CpuNameLengthExceeded;
                        errorInfo.ErrorState = ErrorState.Error;
                        break;
                    case DomainConsistencyChecker.DomainNameValidationStatus.DnsTotalLengthExceeded:
                        errorInfo.ErrorDescription = PNFunctions.Msg_DnsConvert_TotalLengthExceeded;
                        errorInfo.ErrorState = ErrorState.Error;
                        break;
                    case DomainConsistencyChecker.DomainNameValidationStatus.AlreadyUsed:
                        errorInfo.ErrorDescription = PNFunctions.Msg_ValidationErrorMrpInterconnectionDomainNameExists;
                        errorInfo.ErrorState = ErrorState.Error;
                        break;
                }
                // Returning false makes the dialog reject the input, so the setter does not run.
                return false;
            }
            return true;
        }

        /// <summary>
        /// Reads the current interconnection ID, passing 0 as the fallback value.
        /// </summary>
        private object GetHandlerMrpInterconnectionIdTextBox(PropertyAdapterBase info)
        {
            return ConfigObject.AttributeAccess.GetAnyAttribute<ushort>("PnMrpInterconnId", new AttributeAccessCode(), (ushort)0);
        }
        /// <summary>
        /// Converts the edited value to ushort, stores it, then reloads the domains and refreshes
        /// the tree, as the name setter does.
        /// </summary>
        private void SetHandlerMrpInterconnectionIdTextBox(PropertyAdapterBase info, object value)
        {
            ushort newValue = Convert.ToUInt16(value);
            ConfigObject.AttributeAccess.SetAnyAttribute<ushort>("PnMrpInterconnId", newValue);
            m_AcfDomainManagement.ReloadDomainsOfType(PnDomainType.MrpInterconnection);
            m_AcfDomainManagement.RefreshTree();
        }

        /// <summary>
        /// Rejects an ID outside 1..65535 or one already held by another MRP interconnection domain
        /// in the same subnet. If the subnet has no domain of that type, the loop never runs and
        /// any value passes.
        /// </summary>
        private bool SecondLevelValidationMrpInterconnectionIdTextBox(object inputValue, ITypeDescriptorContext typeContext, CultureInfo cultureInfo, IErrorInfo errorInfo)
        {
            // The domain's current ID; re-entering the value the domain already has is not
            // reported as a duplicate.
            ushort i_uiSelectedMrpInterconnectionIdOld = ConfigObject.AttributeAccess.GetAnyAttribute<ushort>("PnMrpInterconnId", new AttributeAccessCode(), (ushort)0);

            // Walks every domain of the subnet this domain is linked to.
            foreach (IConfigObject domain in ((IConfigObject)ConfigObject.LinkAccess.GetLinkedObject((int)DomainData.Subnet)).LinkAccess.GetObjectCollection((int)SubnetData.Domains))
            {
                // Only MRP interconnection domains take part; other domain types are skipped, and
                // a domain without PnDomainType reads as 0.
                if (domain.AttributeAccess.GetAnyAttribute<byte>("PnDomainType", new AttributeAccessCode(), (byte)0) == (byte)PnDomainType.MrpInterconnection)
                {
                    int rangeMinValue = 1;
                    int rangeMaxValue = 65535;

                    // The range test sits inside the loop, so it runs once per matching domain
                    // with the same outcome. Input 0 fails with bounds "1" and "65535" in the
                    // message.
                    if ((Convert.ToInt32(inputValue) < rangeMinValue) || (Convert.ToInt32(inputValue) > rangeMaxValue))
                    {
                        errorInfo.ErrorDescription = string.Format(PNFunctions.Msg_ValidationErrorMrpInterconnectionIdOutOfRange, new String[] { rangeMinValue.ToString(), rangeMaxValue.ToString() });
                        errorInfo.ErrorState = ErrorState.Error;
                        return false;
                    }

                    // The ID of each matching domain is read through its ACF wrapper.
                    AcfMediaRedInterconnectionDomain domainAcf = domain.AcfManager.GetAcfByName("AcfMediaRedInterconnectionDomain") as AcfMediaRedInterconnectionDomain;
                    // Current ID 5: input 7 fails if any MRP interconnection domain already has 7.
                    // Input 5 passes even though this domain itself holds 5, because it equals the
                    // old value.
                    if (Convert.ToUInt16(inputValue) == domainAcf.MrpInterconnectionId && Convert.ToUInt16(inputValue) != i_uiSelectedMrpInterconnectionIdOld)
                    {
                        errorInfo.ErrorDescription = PNFunctions.Msg_ValidationErrorMrpInterconnectionId;
                        errorInfo.ErrorState = ErrorState.Error;
                        return false;
                    }
                }
            };

            // Reached when the loop found neither an out-of-range value nor a clash.
            return true;
        }

        /// <summary>
        /// Primary ring name; the shared getter returns null whenever the participants do not form
        /// a consistent two-ring setup.
        /// </summary>
        private object GetHandlerMrpInterconnectionPrimaryMrpDomainTextBox(PropertyAdapterBase info)
        {
            return GetHandlerMrpInterconnectionPrimaryOrSecondaryMrpDomainTextBox(true);
        }
        /// <summary>
        /// Secondary ring name, from the same consistency check as the primary one.
        /// </summary>
        private object GetHandlerMrpInterconnectionSecondaryMrpDomainTextBox(PropertyAdapterBase info)
        {
            return GetHandlerMrpInterconnectionPrimaryOrSecondaryMrpDomainTextBox(false);
        }

        /// <summary>
        /// Returns the name of the primary or secondary MRP domain only when all four participant
        /// ports are consistent. Each role must be set and used once, each port must have an MRP
        /// role and an MRP domain, and both groups must each use one domain and not the same one.
        /// Any failed check returns null, which leaves the box empty.
        /// </summary>
        private object GetHandlerMrpInterconnectionPrimaryOrSecondaryMrpDomainTextBox(bool isPrimaryRing)
        {
            if (m_AcfMrpInterconnectionDomain?.Participants == null)
            {
                return null;
            }
            // Any count other than four, for example three ports during setup, yields no ring
            // name.
            if (m_AcfMrpInterconnectionDomain.Participants.Count != 4)  //exactly 4 participants
            {
                return null;
            }

            // Collects the roles seen so far, to reject a role that appears twice.
            List<PnMrpInterconnectionRole> roleList = new List<PnMrpInterconnectionRole>();
            IConfigBase mrpDomain;
            // Maps each group to the MRP domain first seen for it: MimAc and AcPrim feed "Primary
            // Domain", AcSec and AcPrimCoupled feed "Secondary Domain".
            Dictionary<string, List<IConfigBase>> inconsistentDomainInterconnectionDomainClients = new Dictionary<string, List<IConfigBase>>();
            inconsistentDomainInterconnectionDomainClients.Add("Primary Domain", new List<IConfigBase>());
            inconsistentDomainInterconnectionDomainClients.Add("Secondary Domain", new List<IConfigBase>());
            

            // The first failure returns null at once; later participants are not inspected.
            foreach (IConfigObject eachParticipant in m_AcfMrpInterconnectionDomain.Participants) //check if all participants are consistent in the same domain group
            {
                //check roles are unique and valid
                PnMrpInterconnectionRole role = (PnMrpInterconnectionRole)eachParticipant.AttributeAccess.GetAnyAttribute<uint>(
                    "PnMrpInterconnSelectedRole");
                // A participant with no selected role means the setup is incomplete.
                if (role == PnMrpInterconnectionRole.None)
                {
                    return null;
                }
                // A role seen on an earlier participant is a duplicate, and the getter returns
                // null.
                if (!roleList.Contains(role))
                {
                    roleList.Add(role);
                }
                else
                {
                    return null;
                }

                //get domain
                IConfigBase _mrpInterconnectionPort = NavigationUtilities.GetInterfaceFromPort(eachParticipant);
                // The interface of the participant port is needed to find its MRP domain and role;
                // without it there is nothing to compare.
                if (_mrpInterconnectionPort == null)
                {
                    return null;
                }
                // For interfaces with several MRP instances, the method returns null when instance
                // 0 is active, and otherwise uses the domain of instance 1.
                if (MultipleMrpUtilities.AreMultipleInstancesAvailable(_mrpInterconnectionPort))
                {
                    if (MultipleMrpUtilities.AreMultipleInstancesActive(_mrpInterconnectionPort, 0))
                    {
                        return null;
                    }
                    mrpDomain = MultipleMrpDataUtilities.GetDomainOfInstance(_mrpInterconnectionPort, 1);
                }
                else
                {
                    // Interfaces without multiple instances use their single media redundancy
                    // domain.
                    mrpDomain = NavigationUtilities.GetMediaRedundancyDomainOfInterface((IConfigObject)_mrpInterconnectionPort);
                }

                //check PNIO MRP Role
                if (((IConfigObject)_mrpInterconnectionPort).AttributeAccess.GetAnyAttribute<uint>(
                    "PnMrpRole") == 0)
                {
                    // A port interface whose PnMrpRole is 0 rejects the whole setup.
                    return null;
                }

                // check no Mrp Domain
                if (mrpDomain == null)
                {
                    // Every participant must belong to some MRP domain.
                    return null;
                }

                // comparison with check
                switch (role)
                {
                    // Primary group: the first participant fixes the domain; later ones must match
                    // it. Example: MimAc in ring A, then AcPrim in ring A passes; AcPrim in ring B
                    // returns null.
                    case PnMrpInterconnectionRole.MimAc:
                    case PnMrpInterconnectionRole.AcPrim:
                        if (inconsistentDomainInterconnectionDomainClients["Primary Domain"].Count == 0)
                        {
                            inconsistentDomainInterconnectionDomainClients["Primary Domain"].Add(mrpDomain);
                        }
                        else if (inconsistentDomainInterconnectionDomainClients["Primary Domain"].Contains(mrpDomain))
                        {
                            // Continues the participant loop; nothing follows the switch, so this
                            // equals the break.
                            continue;
                        }
                        else
                        {
                            return null;
                        }
                        break;
                    case PnMrpInterconnectionRole.AcSec:
                    case PnMrpInterconnectionRole.AcPrimCoupled:
                        // Secondary group: same rule as the primary one, applied to AcSec and
                        // AcPrimCoupled.
                        if (inconsistentDomainInterconnectionDomainClients["Secondary Domain"].Count == 0)
                        {
                            inconsistentDomainInterconnectionDomainClients["Secondary Domain"].Add(mrpDomain);
                        }
                        else if (!inconsistentDomainInterconnectionDomainClients["Secondary Domain"].Contains(mrpDomain))
                        {
                            return null;
                        }
                        break;
                    // Any other role passes the duplicate check but joins no group.
                    default:
                        break;
                }
            }

            // Each group list holds at most one domain here, because later domains either matched
            // it or caused an earlier return.
            IConfigBase firstMrpDomain = inconsistentDomainInterconnectionDomainClients["Primary Domain"]?.First<IConfigBase>();
            IConfigBase secondMrpDomain = inconsistentDomainInterconnectionDomainClients["Secondary Domain"]?.First<IConfigBase>();
            if (firstMrpDomain == null || secondMrpDomain == null)
            {
                return null;
            }
            // Both groups in one MRP domain, for example all four ports in ring A, is not a valid
            // interconnection, so no name is shown.
            if (firstMrpDomain == secondMrpDomain)
            {
                return null;
            }

            // Ports MimAc and AcPrim in ring A, and AcSec and AcPrimCoupled in ring B, give "A"
            // for the primary box and "B" for the secondary box.
            if (!isPrimaryRing)
            {
                return ((IConfigObject)secondMrpDomain).AttributeAccess.GetAnyAttribute<string>(
                                        "Name");
            }

            return ((IConfigObject)firstMrpDomain).AttributeAccess.GetAnyAttribute<string>(
                                        "Name");
        }

        /// <summary>
        /// Builds a fresh grid bound to ParticipantsViewData and sets up its four columns, which
        /// are found by their heading text. The order of AddColumn matches CreateColumns in the
        /// view data.
        /// </summary>
        private void CreateMrpInterconnectionDomainParticipantsGrid()
        {
            if (m_MrpInterconnectionDomainParticipantsGrid != null && !m_MrpInterconnectionDomainParticipantsGrid.BaseControl.IsDisposed)
            {
                m_MrpInterconnectionDomainParticipantsGrid.Dispose();
                m_MrpInterconnectionDomainParticipantsGrid = null;
            }
            // Create and GridData must come before the column setup below, which works on the
            // grid's first body.
            m_MrpInterconnectionDomainParticipantsGrid = new Grid();
            m_MrpInterconnectionDomainParticipantsGrid.Create(null);
            m_MrpInterconnectionDomainParticipantsGrid.Body.GridData = ParticipantsViewData;

            // The localized headings are the column keys below and match the headings the view
            // data registers, so cells reach the right columns.
            MultiLanguageString mrpDomain = new MultiLanguageString(nameof(PNFunctions.Heading_MrpDomain), typeof(PNFunctions));
            MultiLanguageString mrpInterconnectionRole = new MultiLanguageString(nameof(PNFunctions.Heading_MrpInterconnectionRole), typeof(PNFunctions));
            MultiLanguageString mrpInterconnectionPortWithRole = new MultiLanguageString(nameof(PNFunctions.Heading_MrpInterconnectionPortWithRole), typeof(PNFunctions));
            MultiLanguageString mrpInterconnectionGoTo = new MultiLanguageString(nameof(PNFunctions.Heading_MrpInterconnectionGoToDevice), typeof(PNFunctions));

            m_MrpInterconnectionDomainParticipantsGrid.AddColumn(mrpDomain);
            m_MrpInterconnectionDomainParticipantsGrid.AddColumn(mrpInterconnectionRole);
            m_MrpInterconnectionDomainParticipantsGrid.AddColumn(mrpInterconnectionPortWithRole);
            m_MrpInterconnectionDomainParticipantsGrid.AddColumn(mrpInterconnectionGoTo);

            // Columns are looked up by heading text, so a heading changed here but not in
            // CreateColumns would leave the lookup without a match.
            m_MrpInterconnectionDomainParticipantsGrid.Bodies[0].Columns[mrpDomain.ToString()].Painter = new StringCellPainter();
            m_MrpInterconnectionDomainParticipantsGrid.Bodies[0].Columns[mrpDomain.ToString()].Editor = new StringCellEditor();
            m_MrpInterconnectionDomainParticipantsGrid.Bodies[0].Columns[mrpDomain.ToString()].Width = 170;


            m_MrpInterconnectionDomainParticipantsGrid.Bodies[0].Columns[mrpInterconnectionRole.ToString()].Painter = new StringCellPainter();
            m_MrpInterconnectionDomainParticipantsGrid.Bodies[0].Columns[mrpInterconnectionRole.ToString()].Editor = new StringCellEditor();
            // The role column starts at 275 pixels and sizes itself to its content.
            m_MrpInterconnectionDomainParticipantsGrid.Bodies[0].Columns[mrpInterconnectionRole.ToString()].Width = 275;
            m_MrpInterconnectionDomainParticipantsGrid.Bodies[0].Columns[mrpInterconnectionRole.ToString()].AutoSize = true;

            m_MrpInterconnectionDomainParticipantsGrid.Bodies[0].Columns[mrpInterconnectionPortWithRole.ToString()].Painter = new StringCellPainter();
            m_MrpInterconnectionDomainParticipantsGrid.Bodies[0].Columns[mrpInterconnectionPortWithRole.ToString()].Editor = new StringCellEditor();
            m_MrpInterconnectionDomainParticipantsGrid.Bodies[0].Columns[mrpInterconnectionPortWithRole.ToString()].Width = 150;

            // The go-to column shows an icon through an image painter and has no editor; clicks on
            // it are handled by GridClickEventHandler.
            m_MrpInterconnectionDomainParticipantsGrid.Bodies[0].Columns[mrpInterconnectionGoTo.ToString()].Painter = new ImageCellPainter();
            m_MrpInterconnectionDomainParticipantsGrid.Bodies[0].Columns[mrpInterconnectionGoTo.ToString()].Width = 80;
            m_MrpInterconnectionDomainParticipantsGrid.Bodies[0].Columns[mrpInterconnectionGoTo.ToString()].IconicColumn = true;

            // Clicks on the grid body drive navigation from the go-to column.
            m_MrpInterconnectionDomainParticipantsGrid.Bodies[0].BaseControl.Click += new EventHandler(GridClickEventHandler);

            // DoOperation is called last, after columns, painters and sorting are set.
            m_MrpInterconnectionDomainParticipantsGrid.ColumnHeader.Sorting = true;
            m_MrpInterconnectionDomainParticipantsGrid.DoOperation();
        }

        /// <summary>
        /// On a click in the go-to column, navigates to the logical-net view of the port named in
        /// that row. Clicks elsewhere, or on no cell, do nothing.
        /// </summary>
        private void GridClickEventHandler(object sender, EventArgs e)
        {

            // The mouse position is mapped into body coordinates, since Click carries no location.
            Point _pointMouse = m_MrpInterconnectionDomainParticipantsGrid.Body.BaseControl.PointToClient(Control.MousePosition);
            Cell _listTarget = m_MrpInterconnectionDomainParticipantsGrid.Body.HitTest(_pointMouse);

            // The null-conditional chain keeps a click outside any cell from throwing; the
            // identifier is compared with the go-to heading text.
            if (!string.Equals(_listTarget?.AssociatedColumn?.Identifier, PNFunctions.Heading_MrpInterconnectionGoToDevice))
                return;

            // Cell index 2 is the port column, because CreateColumns registers domain, role, port,
            // go-to in that order; reordering those columns would break this lookup.
            object portName = ((ContainerCell)_listTarget.AssociatedRow).ContainedCells[2].CellData.Content.PropertyAdapter.PropertyValue;
            foreach (var port in NavigationUtilities.GetPortSubmodulesOfMediaRedundancyInterconnectionDomain(m_AcfMrpInterconnectionDomain.ConfigObject.CoreObject))
            {
                // Matches a port whose name equals the port name in the row; the double negative
                // is a plain equality test.
                if (!(portName?.ToString() != PortUtility.GetPortName(port.GetConfigObject())))
                {
                    // The owner name is the port's ACC name followed by the interconnection
                    // section suffix, which picks the section to show.
                    string ownerName = PortUtility.GetACCName((IConfigObject)port.GetConfigObject()) + "sec_MediaRedundancyInterconnectionHeader";

                    // Navigates in the "LogicalNet" view; the grid's own go-to setter uses the
                    // "Topological" view.
                    ILocationNavigator navigator = GeneralUtilities.GetLocationNavigator(port, "LogicalNet", ownerName, string.Empty, null);
                    IWorkingContext ctx = (IWorkingContext)m_ViewContext.GetService(typeof(IWorkingContext));

                    // Without a navigator the click ends silently; the loop stops at the first
                    // port with a matching name.
                    if (navigator == null)
                    {   
                        return;
                    }
                    navigator.Goto(ctx, null);
                    return;
                } 
            }
        }

        /// <summary>
        /// Builds the five control IDs from the domain's number. Domain number 3 gives, for
        /// example, "secMrpInterconnection_3.MrpInterconnectionIdTextBox".
        /// </summary>
        private void AssignControlIds()
        {
            // The number comes from the wrapper's DomainName; GetClientCallbacks computes the same
            // prefix from the Name attribute, and both must agree for callbacks and controls to
            // match.
            int domainNumber = DomainManagementUtility.GetNumberOfDomain(m_AcfMrpInterconnectionDomain.ConfigObject, m_AcfMrpInterconnectionDomain.DomainName);
            string participantsContainerId = "secMrpInterconnection_" + domainNumber.ToString() + ".";

            m_IdMrpInterconnectionDomainNameTextBox = participantsContainerId + "MrpInterconnectionDomainNameTextBox";
            m_IdMrpInterconnectionIdTextBox = participantsContainerId + "MrpInterconnectionIdTextBox";
            m_IdMrpInterconnectionPrimaryMrpDomainTextBox = participantsContainerId + "MrpInterconnectionPrimaryMrpDomainTextBox";
            m_IdMrpInterconnectionSecondaryMrpDomainTextBox = participantsContainerId + "MrpInterconnectionSecondaryMrpDomainTextBox";
            m_IdMrpInterconnectionAdmitPartialTopologyCheckBox = participantsContainerId + "MrpInterconnectionAdmitPartialTopologyCheckBox";
        }
        /// <summary>
        /// Supplies undo texts for property changes; only a rename of the domain gets a specific
        /// text, and every other case gets "default" strings.
        /// </summary>
        private void MrpInterconnectionDomainsDescriptionProvider(IPropertyAdapter propertyAdapter, ICommand command, out MultiLanguageString simpleDescription, out MultiLanguageString detailedDescription, out MultiLanguageString tooltipText)
        {
            // With no command there are no arguments to format, so placeholders are returned.
            if (command == null)
            {
                simpleDescription = "default";
                detailedDescription = "default";
                tooltipText = "default";
                return;
            }
            if (propertyAdapter.PropertyName == m_IdMrpInterconnectionDomainNameTextBox)
            {
                // Builds the rename undo text from the resource template, with the new value taken
                // from the command's "Value" argument.
                simpleDescription = new MultiLanguageString("Undo_Rename", typeof(PNFunctions), Common.Utility.GetResourceString(nameof(PNFunctions.Undo_MrpInterconnectionDomain)), command.Arguments["Value"].ToString());
                detailedDescription = "ReturnDetailedDescription";
                tooltipText = "ReturnTooltipText";
            }
            else
            {
                simpleDescription = "default";
                detailedDescription = "default";
                tooltipText = "default";
            }
        }
        #endregion

        #region support classes


        /// <summary>
        /// Grid data source holding the four participant rows. Each row is a grid item whose
        /// adapters supply the cells; member names from CreateColumns are matched to those adapters
        /// in ObjectAttributeFactory.
        /// </summary>
        internal sealed class MrpInterconnectionDomainParticipantsViewData : ViewData
        {

            /// <summary>
            /// Rows in display order; replaced as a whole by
            /// CreateMrpInterconnectionDomainParticipantsGridItem.
            /// </summary>
            private List<MrpInterconnectionDomainParticipantsGridItem> m_Items;
            private IServiceProvider m_ViewContext;
            private readonly IConfigBase m_MrpInterconnectionDomain;
            /// <summary>
            /// Read-only flag of the dialog; it applies only to adapters that have a set handler.
            /// </summary>
            private readonly bool m_IsReadOnly;
            private List<MrpInterconnectionDomainParticipantsGridItem> Items
            {
                get
                {
                    return m_Items;
                }

                set
                {
                    m_Items = value;
                }
            }

            public MrpInterconnectionDomainParticipantsViewData(IConfigBase mrpInterconnectionDomain, IServiceProvider viewContext, bool isReadOnly = false)
            {
                Items = new List<MrpInterconnectionDomainParticipantsGridItem>();
                m_MrpInterconnectionDomain = mrpInterconnectionDomain;
                m_ViewContext = viewContext;

                // The rows form a flat list with no hierarchy.
                ContainsHierarchyData = false;

                m_IsReadOnly = isReadOnly;
            }

            /// <summary>
            /// Hands each grid cell the adapter of its row for the column's member name. Objects
            /// that are not grid items, and unknown members, fall back to the base factory.
            /// </summary>
            public override ObjectAttribute ObjectAttributeFactory(object referredObject, string member)
            {
                MrpInterconnectionDomainParticipantsGridItem gridItem = referredObject as MrpInterconnectionDomainParticipantsGridItem;

                if (gridItem == null)
                {
                    return base.ObjectAttributeFactory(referredObject, member);
                }
                // These member names must match the ones registered in CreateColumns.
                switch (member)
                {
                    case "MrpDomain":
                        SetReadOnlyPermission(gridItem.PropertyAdapterMrpDomain);
                        return new ObjectAttribute(referredObject, member) { PropertyAdapter = gridItem.PropertyAdapterMrpDomain };
                    case "MrpInterconnectionRole":
                        SetReadOnlyPermission(gridItem.PropertyAdapterMrpRole);
                        return new ObjectAttribute(referredObject, member) { PropertyAdapter = gridItem.PropertyAdapterMrpRole };
                    case "DvcPortWithThisRole":
                        SetReadOnlyPermission(gridItem.PropertyAdapterDevicePortWithThisRole);
                        return new ObjectAttribute(referredObject, member) { PropertyAdapter = gridItem.PropertyAdapterDevicePortWithThisRole };
                    case "GoToPort":
                        SetReadOnlyPermission(gridItem.PropertyAdapterGoToPort);
                        return new ObjectAttribute(referredObject, member) { PropertyAdapter = gridItem.PropertyAdapterGoToPort };
                    default:
                        return base.ObjectAttributeFactory(referredObject, member);
                }
            }

            /// <summary>
            /// Rebuilds every row from Items, in list order.
            /// </summary>
            public void UpdateView()
            {
                DeleteRows(AreaDescription.AllRows);

                // Each new row is inserted after the previous one's identifier, starting from the
                // top, so the list order is kept; four items give rows 1 to 4.
                object rowIdent = AreaDescription.TopRow;
                foreach (MrpInterconnectionDomainParticipantsGridItem gridItem in Items)
                {
                    rowIdent = InsertRow(rowIdent, true, gridItem, null).ContainedArea.RowIdentifiers[0];
                    AssignHash(gridItem);
                }
            }

            /// <summary>
            /// Adds one item hashtable for the port column and one for the go-to column of this
            /// row.
            /// </summary>
            private void AssignHash(MrpInterconnectionDomainParticipantsGridItem gridItem)
            {
                ItemHashtable itemHashPort = new ItemHashtable();
                ItemHashtable itemHashGoTo = new ItemHashtable();

                itemHashGoTo.Add("port2", "port2");
                itemHashPort.Add("port1", "port1");

                AddItemHash(PNFunctions.Heading_MrpInterconnectionPortWithRole, gridItem, itemHashPort);
                AddItemHash(PNFunctions.Heading_MrpInterconnectionGoToDevice, gridItem, itemHashGoTo);
            }

            /// <summary>
            /// Registers the four data columns by heading and member name, then the row header
            /// column that shows RowCaption.
            /// </summary>
            public void CreateColumns()
            {
                AddColumn(PNFunctions.Heading_MrpDomain, "MrpDomain", null);
                AddColumn(PNFunctions.Heading_MrpInterconnectionRole, "MrpInterconnectionRole", null);
                AddColumn(PNFunctions.Heading_MrpInterconnectionPortWithRole, "DvcPortWithThisRole", null);
                AddColumn(PNFunctions.Heading_MrpInterconnectionGoToDevice, "GoToPort", null);
                AddColumn("_rowheadercolumn_", nameof(RowHeaderObject.RowCaption), null, 1);
            }

            /// <summary>
            /// Creates the four fixed role rows on the given object and makes that list the view
            /// data's items. Order: manager, secondary coupled client, primary client, primary
            /// coupled client.
            /// </summary>
            public void CreateMrpInterconnectionDomainParticipantsGridItem(List<MrpInterconnectionDomainParticipantsGridItem> items, IConfigBase portSubmodule)
            {
                // The role strings are the keys the grid items map to interconnection roles; a
                // string changed here but not in those maps finds no port.
                MrpInterconnectionDomainParticipantsGridItem _gridItem = new MrpInterconnectionDomainParticipantsGridItem(portSubmodule, "Primary MRP domain", "MRP Interconnection Manager", m_ViewContext);
                items.Add(_gridItem);
                _gridItem = new MrpInterconnectionDomainParticipantsGridItem(portSubmodule, "Secondary MRP domain", "Secondary coupled MRP Interconnection client", m_ViewContext);
                items.Add(_gridItem);
                _gridItem = new MrpInterconnectionDomainParticipantsGridItem(portSubmodule, "Primary MRP domain", "Primary MRP Interconnection client", m_ViewContext);
                items.Add(_gridItem);
                _gridItem = new MrpInterconnectionDomainParticipantsGridItem(portSubmodule, "Secondary MRP domain", "Primary coupled MRP Interconnection client", m_ViewContext);
                items.Add(_gridItem);

                Items = items;
            }

            /// <summary>
            /// Inserts a row for a grid item and appends the item and a numbered row header to the
            /// row's cell association; a null item inserts nothing.
            /// </summary>
            public override IAreaData InsertRow(object startingRowIdent, bool directionFlag, object newRowIdent, System.Collections.IList unaffectedColumns)
            {
                if (newRowIdent == null)
                {
                    return null;
                }

                MrpInterconnectionDomainParticipantsGridItem _gridItem = (MrpInterconnectionDomainParticipantsGridItem)newRowIdent;
                // The header number is the row count before the insert plus one, so the third
                // insert shows 3.
                RowHeaderObject _rowHeaderObject = new RowHeaderObject(GetRowCount() + 1);
                IAreaData retval = base.InsertRow(startingRowIdent, directionFlag, _gridItem, null);
                // Extends the row's cell association with the item and its header object; this
                // relies on the base insert having created an ArrayList for the item.
                ArrayList rowCells = (ArrayList)RowCellAssoc[_gridItem];
                rowCells.Add(_gridItem);
                rowCells.Add(_rowHeaderObject);

                return retval;
            }

            /// <summary>
            /// Applies the dialog's read-only flag only to thin adapters that have a set handler;
            /// among the row adapters that is the go-to adapter, since the others have none and
            /// stay read-only.
            /// </summary>
            private void SetReadOnlyPermission(IPropertyAdapter adapter)
            {
                if ((adapter as ThinPropertyAdapter) is ThinPropertyAdapter thinPropertyAdapter && thinPropertyAdapter.SetHandler != null)
                {
                    if (adapter is PropertyAdapterBase propertyAdapterBase)
                    {
                        propertyAdapterBase.ReadOnly = m_IsReadOnly;
                    }
                }
            }
        }


        /// <summary>
        /// One participant row: a fixed MRP domain label and role label, plus adapters that read
        /// them, find the port holding the role, and navigate to it.
        /// </summary>
        internal class MrpInterconnectionDomainParticipantsGridItem
        {
            #region private variables

            private IConfigBase m_PortSubmodule;
            private IServiceProvider m_ViewContext;
            private readonly string m_MrpDomainName;
            private readonly string m_MrpInterconnectionRoleName;
            /// <summary>
            /// Cached by the port getter; the go-to icon appears only while it is non-empty.
            /// </summary>
            private string m_MrpInterconnectionPortName;
            /// <summary>
            /// Created on the first icon read and reused afterwards.
            /// </summary>
            private Image m_GoToPortImage;
            private readonly ThinPropertyAdapter m_PropertyAdapterMrpRole;
            private readonly ThinPropertyAdapter m_PropertyAdapterMrpDomain;
            private readonly ThinPropertyAdapter m_PropertyAdapterDevicePortWithThisRole;
            private readonly ThinPropertyAdapter m_PropertyAdapterGoToPort;
            /// <summary>
            /// Used as adapter property names: the role and port adapters share the role name, and
            /// the domain adapter uses the domain name.
            /// </summary>
            private const string m_MrpDomainChangedCommand = "MrpDomainChanged";
            private const string m_MrpRoleChangedCommand = "MrpRoleChanged";
            #endregion

            #region public properties
            private IConfigBase PortSubmodule
            {
                get
                {
                    return m_PortSubmodule;
                }

                set
                {
                    m_PortSubmodule = value;
                }
            }
            private string MrpDomainName
            {
                get
                {
                    return m_MrpDomainName;
                }
            }
            private string MrpInterconnectionRoleName
            {
                get
                {
                    return m_MrpInterconnectionRoleName;
                }
            }
            internal PropertyAdapterBase PropertyAdapterMrpDomain
            {
                get
                {
                    return m_PropertyAdapterMrpDomain;
                }
            }
            internal PropertyAdapterBase PropertyAdapterMrpRole
            {
                get
                {
                    return m_PropertyAdapterMrpRole;
                }
            }
            internal PropertyAdapterBase PropertyAdapterDevicePortWithThisRole
            {
                get
                {
                    return m_PropertyAdapterDevicePortWithThisRole;
                }
            }
            internal PropertyAdapterBase PropertyAdapterGoToPort
            {
                get
                {
                    return m_PropertyAdapterGoToPort;
                }
            }
            #endregion
            #region constructors
            /// <summary>
            /// Creates three read-only text adapters and one writable image adapter, all bound to
            /// the core object passed in.
            /// </summary>
            public MrpInterconnectionDomainParticipantsGridItem(IConfigBase portSubmodule, string mrpDomainName, string mrpInterconnectionRoleName,
            IServiceProvider viewContext)
            {
                PortSubmodule = portSubmodule;
                m_MrpDomainName = mrpDomainName;
                m_ViewContext = viewContext;
                m_MrpInterconnectionRoleName = mrpInterconnectionRoleName;

                // Role and domain cells return the labels given to the constructor and never
                // change them.
                m_PropertyAdapterMrpRole = new ThinPropertyAdapter(this, PortSubmodule.CoreObject)
                {
                    PropertyName = m_MrpRoleChangedCommand,
                    GetHandler = GetHandlerMrpInterconnectionRoleName,
                    SetHandler = null,
                    ReadOnly = true,
                    PropertyType = typeof(string)
                };
                m_PropertyAdapterMrpDomain = new ThinPropertyAdapter(this, PortSubmodule.CoreObject)
                {
                    PropertyName = m_MrpDomainChangedCommand,
                    GetHandler = GetHandlerMrpDomainName,
                    SetHandler = null,
                    ReadOnly = true,
                    PropertyType = typeof(string)
                };
                m_PropertyAdapterDevicePortWithThisRole = new ThinPropertyAdapter(this, PortSubmodule.CoreObject)
                {
                    PropertyName = m_MrpRoleChangedCommand,
                    GetHandler = GetHandlerDevicePortWithThisRole,
                    SetHandler = null,
                    ReadOnly = true,
                    PropertyType = typeof(string)
                };
                // The only writable adapter; writing it navigates to the port holding this row's
                // role.
                m_PropertyAdapterGoToPort = new ThinPropertyAdapter(this, PortSubmodule.CoreObject)
                {
                    PropertyName = "GoToPort",
                    GetHandler = GetHandlerGoToPort,
                    SetHandler = SetHandlerGoToPort,
                    ReadOnly = false,
                    Enable = true,
                    PropertyType = typeof(Image)
                };
            }

            #endregion
            #region public methods
            #endregion
            #region protected methods

            protected virtual object GetHandlerMrpInterconnectionRoleName(PropertyAdapterBase info)
            {
                return MrpInterconnectionRoleName;
            }
            protected virtual object GetHandlerMrpDomainName(PropertyAdapterBase info)
            {
                return MrpDomainName;
            }
            /// <summary>
            /// Maps the row's role label to a role, returns the name of the first domain port
            /// holding that role, and caches it for the go-to icon.
            /// </summary>
            protected virtual object GetHandlerDevicePortWithThisRole(PropertyAdapterBase info)
            {
                PnMrpInterconnectionRole role;
                // Labels must match those in CreateMrpInterconnectionDomainParticipantsGridItem;
                // an unknown label maps to None, and no port ever matches None.
                switch (m_MrpInterconnectionRoleName)
                {
                    case "MRP Interconnection Manager":
                        role = PnMrpInterconnectionRole.MimAc;
                        break;
                    case "Secondary coupled MRP Interconnection client":
                        role = PnMrpInterconnectionRole.AcSec;
                        break;
                    case "Primary MRP Interconnection client":
                        role = PnMrpInterconnectionRole.AcPrim;
                        break;
                    case "Primary coupled MRP Interconnection client":
                        role = PnMrpInterconnectionRole.AcPrimCoupled;
                        break;
                    default:
                        role = PnMrpInterconnectionRole.None;
                        break;
                }
                // Walks the port submodules of the interconnection domain the row was built on.
                foreach (var port in NavigationUtilities.GetPortSubmodulesOfMediaRedundancyInterconnectionDomain(PortSubmodule.CoreObject))
                {
                    PnMrpInterconnectionRole roleIndex = (PnMrpInterconnectionRole)((IConfigObject)port.GetConfigObject()).AttributeAccess.GetAnyAttribute<uint>
                        ("PnMrpInterconnSelectedRole");

                    // Excluding None keeps ports without a selected role from matching a row whose
                    // label did not map.
                    if ((roleIndex != PnMrpInterconnectionRole.None) && roleIndex == role)
                    {
                        m_MrpInterconnectionPortName = PortUtility.GetPortName(port.GetConfigObject());
                        // Refreshing the go-to adapter makes the icon appear once a port name is
                        // known.
                        m_PropertyAdapterGoToPort.Refresh(PropertyChangedReason.All, false);
                        return m_MrpInterconnectionPortName;
                    }
                }

                // When no port holds the role any more, the cache is cleared and the icon
                // refreshed away; the refresh is skipped if nothing was cached.
                if (m_MrpInterconnectionPortName != null)
                {
                    m_MrpInterconnectionPortName = null;
                    m_PropertyAdapterGoToPort.Refresh(PropertyChangedReason.All, false);
                }
                return null;
            }
            /// <summary>
            /// The icon depends on the port name cached by GetHandlerDevicePortWithThisRole; the
            /// Bitmap is created on the first read and reused afterwards.
            /// </summary>
            protected virtual object GetHandlerGoToPort(PropertyAdapterBase info)
            {
                // A null or empty cached name leaves the go-to cell blank.
                if (!string.IsNullOrEmpty(m_MrpInterconnectionPortName))
                {
                    if (m_GoToPortImage == null)
                    {
                        m_GoToPortImage = new Bitmap(PNFunctions.ICO_PE_Goto);
                    }
                    return m_GoToPortImage;
                }
                return null;
            }
            /// <summary>
            /// Triggered by writing the go-to cell. It navigates to the "Topological" view of each
            /// domain port whose selected role matches this row's label; the written value is
            /// ignored.
            /// </summary>
            protected virtual void SetHandlerGoToPort(PropertyAdapterBase adapter, object value)
            {
                PnMrpInterconnectionRole role;
                switch (m_MrpInterconnectionRoleName)
                {
                    case "MRP Interconnection Manager":
                        role = PnMrpInterconnectionRole.MimAc;
                        break;
                    case "Secondary coupled MRP Interconnection client":
                        role = PnMrpInterconnectionRole.AcSec;
                        break;
                    case "Primary MRP Interconnection client":
                        role = PnMrpInterconnectionRole.AcPrim;
                        break;
                    case "Primary coupled MRP Interconnection client":
                        role = PnMrpInterconnectionRole.AcPrimCoupled;
                        break;
                    default:
                        role = PnMrpInterconnectionRole.None;
                        break;
                }
                foreach (var port in NavigationUtilities.GetPortSubmodulesOfMediaRedundancyInterconnectionDomain(PortSubmodule.CoreObject))
                {
                    PnMrpInterconnectionRole roleIndex = (PnMrpInterconnectionRole)((IConfigObject)port.GetConfigObject()).AttributeAccess.GetAnyAttribute<uint>
                        ("PnMrpInterconnSelectedRole");

                    // The same label-to-role mapping and None exclusion as the port getter, so the
                    // navigation target is the port shown in the row.
                    if ((roleIndex != PnMrpInterconnectionRole.None) && roleIndex == role)
                    {
                        string ownerName = PortUtility.GetACCName((IConfigObject)port.GetConfigObject()) + "sec_MediaRedundancyInterconnectionHeader";
                        // The owner name selects the interconnection section of the port's ACC.
                        ILocationNavigator navigator = GeneralUtilities.GetLocationNavigator(port, "Topological", ownerName, string.Empty, null);
                        IWorkingContext ctx = (IWorkingContext)m_ViewContext.GetService(typeof(IWorkingContext));

                        // A port without a navigator is skipped, and the loop goes on to other
                        // matching ports.
                        if (navigator == null)
                        {   
                            continue;
                        }
                        navigator.Goto(ctx, null);
                    }
                }
            }
            #endregion
            #region private methods
            #endregion
        }
        #endregion
    }

}
