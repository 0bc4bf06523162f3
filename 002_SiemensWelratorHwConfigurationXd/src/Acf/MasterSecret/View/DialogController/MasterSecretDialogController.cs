/*
 * Drives the property page that protects PLC configuration data with a master secret, within a
 * tree-anchored property view. The host first asks FillNodeInfo for a tree node and then trims the
 * XML template in PrepareXmlTemplate. Requests for the matching page section reach
 * CreatePropertyAdapters, which builds a view model and binds its adapters to named controls.
 * Layout callbacks then create the info-bar graphics and the more-info link, and the graphics
 * control reuses that same view model. Later changes to the configured flag refresh the info bar,
 * and destroying the dialog releases the held references.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using Siemens.Automation.Basics;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.UI.Abstraction;
using Siemens.Automation.UI.Controls;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Welrator.HwConfiguration.EditorSupport.HwcnPropertyView;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.MasterSecret.Utility;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.MasterSecret.View.Controls;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.MasterSecret.ViewModel;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.MasterSecret.View.DialogController
{
    /// <summary>
    /// Controller registered as the client-callback target, so the host can invoke its public
    /// layout callback methods on it.
    /// </summary>
    class MasterSecretDialogController : PropertyViewControllerBase, IDisposable
    {
        #region Private members

        /// <summary>
        /// Set in the constructor and cleared by Dispose; both the template trim and adapter
        /// creation query it for protect-all availability.
        /// </summary>
        private IConfigBase m_ConfigObject;
        /// <summary>
        /// Created anew on each CreatePropertyAdapters call and shared with the info-bar control
        /// built later in the picture callback.
        /// </summary>
        IMasterSecretViewModel m_ViewModel;
        /// <summary>
        /// Null until the picture container callback runs, which is why refreshes use a
        /// null-conditional call.
        /// </summary>
        MasterSecretGraphicsContainerControl m_InfoBarControl;
        Panel m_MoreLinkControl;
        /// <summary>
        /// When it holds names, they replace the two default callback names in GetClientCallbacks.
        /// </summary>
        private readonly List<string> m_clientCallbacks;
        #endregion

        #region Private constants

        private const string c_AnchorId = "ProtectionOfPLCConfigurationDataMenu";
        private const string c_PvcSectionName = "PLC_MasterSecret";
        private const string c_MasterSecretPictureContainer = "MasterSecretPictureContainer";
        private const string c_MasterSecretLinkLabelContainer = "OMSHyperLinkContainer";
        private const string c_MasterSecretLinkLabel = "OMSHyperLink";
        private const string c_DialogId = "Protection_Of_PLC_Configuration_Data";


        #endregion

        #region Construction and Destruction


        /// <summary>
        /// The dialog id and tree anchors go to the base class; the callback list starts empty.
        /// </summary>
        public MasterSecretDialogController(IConfigBase configObject, IList<string> treeAnchors) : base(configObject, c_DialogId, treeAnchors)
        {
            m_ConfigObject = configObject;
            m_clientCallbacks = new List<string>();
        }
        #endregion

        #region Override methods

        /// <summary>
        /// Null arguments are ignored before the base class sees them.
        /// </summary>
        protected override void OnObjectChanged(ObjectChangedEventArgs args)
        {
            if (args == null)
            {
                return;
            }
            base.OnObjectChanged(args);

            // Only this attribute triggers a repaint, so the info bar can reflect whether a master
            // secret is now set.
            if (args.Attribute == "IsMasterSecretConfigured")
            {
                m_InfoBarControl?.Refresh();
            }
        }
        protected override void OnDialogDestroy()
        {
            base.OnDialogDestroy( );
            // Runs after base teardown and drops the config object, info bar and link references.
            Dispose();
        }
        /// <summary>
        /// Modify the specified XML template by removing the protect-all control unit where it is not available
        /// </summary>
        /// <param name="targetNode"></param>
        protected override void PrepareXmlTemplate(XmlNode targetNode)
        {
            // The base preparation runs first, so the removal below works on the already prepared
            // template.
            base.PrepareXmlTemplate(targetNode);

            if (targetNode != null)
            {
                XmlNode page = targetNode["Page"];
                // The XPath starts with //, so it searches the whole owning document, not just
                // below targetNode; the Page child check only gates whether removal is attempted.
                XmlNode protectAllControlUnit = targetNode.SelectSingleNode("//Page/Section/ControlUnit[@name='MasterSecretProtectAllEncryptControlUnit']");

                if (page != null && protectAllControlUnit != null)
                {
                    // Uses the same availability test as CreatePropertyAdapters, so the
                    // protect-all control and its adapter are either both present or both absent.
                    if (!new MasterSecretUtility().IsProtectAllPlcConfigurationDataAvailable(m_ConfigObject))
                    {
                        protectAllControlUnit.ParentNode?.RemoveChild(protectAllControlUnit);
                    }
                }
            }
        }

        /// <summary>
        /// Every entry maps a control name to this controller, whose methods serve as the
        /// callbacks.
        /// </summary>
        protected override IDictionary<string, object> GetClientCallbacks()
        {
            IDictionary<string, object> callbacks = new Dictionary<string, object>();
            if (m_clientCallbacks != null && m_clientCallbacks.Count > 0)
            {
                foreach (string clientCallback in m_clientCallbacks)
                {
                    callbacks.Add(clientCallback, this);
                }
            }
            else
            {
                // With no custom names, both the picture and the hyperlink containers are routed
                // here.
                callbacks.Add(c_MasterSecretPictureContainer, this);
                callbacks.Add(c_MasterSecretLinkLabelContainer, this);
            }
            return callbacks;
        }


        /// <summary>
        /// Both arguments are required; null throws before any base processing.
        /// </summary>
        protected override void OnRequestPropertyPageContent(IAcfTreeEntry requestingTreeEntry, IConfigPropertyContainer propertyContainer)
        {
            if (requestingTreeEntry == null)
            {
                throw new ArgumentNullException("requestingTreeEntry");
            }
            if (propertyContainer == null)
            {
                throw new ArgumentNullException("propertyContainer");
            }

            //invoke base class implementation following template-method-pattern
            base.OnRequestPropertyPageContentViaAbstraction(requestingTreeEntry, propertyContainer);

            // request pvc section content
            if (requestingTreeEntry.LinkedPropertyPageName.Equals(c_PvcSectionName, StringComparison.Ordinal))
            {
                // A container that is not a ConfigPropertyContainer becomes null here, and
                // CreatePropertyAdapters then returns after its base call.
                CreatePropertyAdapters(propertyContainer as ConfigPropertyContainer);
            }

        }
        /// <summary>
        /// Contributes a tree node only for the protection-data menu anchor; the node links to the
        /// PLC_MasterSecret section, which is what OnRequestPropertyPageContent tests for.
        /// </summary>
        protected override IRequestedNodeInfo FillNodeInfo(string anchorId, string parentNodeId, string parentNodeText, string parentNodeAccName)
        {
            IRequestedNodeInfo requestedNodeInfo = null;

            if (anchorId == c_AnchorId)
            {
                requestedNodeInfo = new RequestedNodeInfo(new MultiLanguageString(MasterSecretResources.ProtectionOfPLCConfiguration_Data), "MasterSecret", c_PvcSectionName);

            }

            // Null for any other anchor, meaning no node is added there.
            return requestedNodeInfo;
        }

        /// <summary>
        /// Create property adapters for all controls and their validators
        /// </summary>
        /// <param name="propertyContainer"></param>
        protected override void CreatePropertyAdapters(ConfigPropertyContainer propertyContainer)
        {
            // The base call happens even when the container is null.
            base.CreatePropertyAdapters(propertyContainer);

            if (propertyContainer == null)
            {
                return;
            }

            ICoreObject coreObject = m_ConfigObject.CoreObject;
            // The factory binds adapters to the config's core object in the current view working
            // context; the view model must then create them before they are read below.
            m_ViewModel = new MasterSecretViewModel(new MasterSecretPropertyAdapterFactory(coreObject, ViewWorkingContext), coreObject);
            m_ViewModel.CreatePropertyAdapters();

            // Each string is a control name from the template, paired with the matching view model
            // adapter.
            propertyContainer.TryAddPropertyAdapter("EncryptThePLCConfigurationDataCheckbox", m_ViewModel.AllowEncryptMasterSecretAdapter);

            MasterSecretUtility utility = new MasterSecretUtility();
            // Skipped when protect-all is unavailable, matching the control removed in
            // PrepareXmlTemplate.
            if (utility.IsProtectAllPlcConfigurationDataAvailable(m_ConfigObject))
            {
                propertyContainer.TryAddPropertyAdapter("ProtectAllPLCConfigurationData", m_ViewModel.MasterSecretProtectAllPlcConfigData);
            }
            propertyContainer.TryAddPropertyAdapter("PLCMasterSecretKey", m_ViewModel.IsMasterSecretConfiguredAdapter);
            propertyContainer.TryAddPropertyAdapter("PLCMasterSecretSetUp", m_ViewModel.MasterSecretSetupAdapter);
            propertyContainer.TryAddPropertyAdapter("PLCMasterSecretChange", m_ViewModel.MasterSecretChangeAdapter);
            propertyContainer.TryAddPropertyAdapter("PLCMasterSecretReset", m_ViewModel.MasterSecretResetAdapter);
        }

        #endregion

        #region Dispose methods

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Only managed references are cleared; there is nothing to release when disposing is
        /// false.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                m_ConfigObject = null;
                m_InfoBarControl = null;
                m_MoreLinkControl = null;
            }
        }
        #endregion

        #region UI Callbacks
        /// <summary>
        /// Callback for custom controls 
        /// </summary>
        /// <param name="control"></param>
        public void CustomLayoutUserControlCallBack(IControl control)
        {
            // Acts only on the custom control named as the picture container; any other control is
            // ignored.
            if (control != null)
            {
                ICustomControl customControl = control as ICustomControl;
                if (customControl != null && customControl.Name.Equals(c_MasterSecretPictureContainer, StringComparison.Ordinal))
                {
                    // Receives whatever m_ViewModel holds at this moment, which is null if
                    // CreatePropertyAdapters has not run yet.
                    m_InfoBarControl = new MasterSecretGraphicsContainerControl(m_ViewModel);
                    // ReSharper disable once ConvertClosureToMethodGroup
                    customControl.Add(control.Name, controlId => m_InfoBarControl);
                }
            }
        }

        /// <summary>
        /// Same pattern as the picture callback, but it acts only on the control named by the
        /// hyperlink constant.
        /// </summary>
        public void CustomLayoutLinkLabelCallBack(IControl control)
        {
            if (control != null)
            {
                ICustomControl customControl = control as ICustomControl;
                if (customControl != null && customControl.Name.Equals(c_MasterSecretLinkLabel, StringComparison.Ordinal))
                {
                    // The text comes from resources, and the help target and number are passed
                    // unchanged to the link control.
                    m_MoreLinkControl = new MoreInfoLinkLabelControl(MasterSecretResources.MoreInfoLableText, "oh-hlp:HWC2M/3000", -1);

                    // ReSharper disable once ConvertClosureToMethodGroup
                    customControl.Add(control.Name, controlId => m_MoreLinkControl);
                }
            }
        }
        #endregion
    }
}
