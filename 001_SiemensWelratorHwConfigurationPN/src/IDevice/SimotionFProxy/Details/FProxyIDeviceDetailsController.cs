/*
 * Presents F-Proxy details for one virtual submodule by wrapping another details controller. Most
 * queries and update calls are forwarded to that inner controller. The wrapper itself registers
 * ten property adapters on a container and rewrites the details page template XML so that a cloned
 * Reverse section sits beside the Forward section. Both fields are set in the constructor and
 * nulled by Dispose, so no member may be used after disposal.
 */
using System;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.Basics.Utilities.AddressMapping;
using Siemens.Welrator.HwConfiguration.PNFunctions.IDevice.Details;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Xml;
using Siemens.Automation.OnlineHelp;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.IDevice.SimotionFProxy.Details
{
    /// <summary>
    /// IDeviceDetailsController für Simotion Dezentral F-Proxy
    /// </summary>
    internal class FProxyIDeviceDetailsController : IDeviceDetalisControllerClient, IDetailsControllerBase, IDisposable
    {
        /// <summary>
        /// Submodule shown in the view; its CoreObject feeds most property controllers and its
        /// position number selects the page node.
        /// </summary>
        private IConfigBase m_VirtualSubmodule;
        /// <summary>
        /// Inner controller that receives every forwarded query and update, and that is handed to
        /// each property controller.
        /// </summary>
        private IDetailsControllerBase m_DetailsController;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="virtualSubmodule">Current selected submodule</param>
        /// <param name="detailsController">m_DetailsController</param>
        public FProxyIDeviceDetailsController(IConfigBase virtualSubmodule, IDetailsControllerBase detailsController)
        {
            m_VirtualSubmodule = virtualSubmodule;
            m_DetailsController = detailsController;
        }

        #region public

        /// <summary>
        /// This and the next five properties only read from the inner controller, so they throw
        /// NullReferenceException once Dispose has cleared it.
        /// </summary>
        public bool HasLocal { get { return m_DetailsController.HasLocal; } }

        public bool HasRemote { get { return m_DetailsController.HasRemote; } }

        public bool HasReverse { get { return m_DetailsController.HasReverse; } }

        public int PositionNumber { get { return m_DetailsController.PositionNumber; } }

        public int DetailsNodeIdSuffix { get { return m_DetailsController.DetailsNodeIdSuffix; } }

        public IConfigBase InterfaceSubmodule { get { return m_DetailsController.InterfaceSubmodule; } }

        /// <summary>
        /// Adds the property adapters that are necessary for the F-Proxy details editor to work
        /// </summary>
        /// <param name="propertyContainer">Container that need to be extended</param>
        public void AddPropertyAdapters(IConfigPropertyContainer propertyContainer)
        {
            if (propertyContainer == null)
                throw new ArgumentNullException("propertyContainer");

            // The comment controller is the only one given this wrapper rather than the inner
            // controller, so its queries pass back through the forwarding members here.
            var commentController = new IDeviceCommentController("Reverse", this);
            var ioSystemNameController = new FProxyIDeviceIOSystemNameController(m_DetailsController, m_VirtualSubmodule.CoreObject);
            var subnetNameController = new FProxyIDeviceSubnetNameController(m_DetailsController, m_VirtualSubmodule.CoreObject);
            var fDriveDeviceNameController = new FProxyIDeviceDriveDeviceNameController(m_DetailsController, m_VirtualSubmodule.CoreObject);
            // The telegram controller receives the submodule itself, cast to IConfigObject,
            // instead of its CoreObject; the cast throws if the submodule is not an IConfigObject.
            var fTelegrammNameController = new FProxyIDeviceTelegrammNameController(m_DetailsController, (IConfigObject)m_VirtualSubmodule);
            var fDriveObjectNameController = new FProxyIDeviceDriveObjectNameController(m_DetailsController, m_VirtualSubmodule.CoreObject);
            var fDestinationAddressController = new FProxyIDeviceFDestinationAddressController(m_DetailsController, m_VirtualSubmodule.CoreObject);
            var slotNameController = new FProxyIDeviceSlotNameController(m_DetailsController, m_VirtualSubmodule.CoreObject);
            var inputAddressesController = new FProxyIDeviceInputAddressController(m_DetailsController, m_VirtualSubmodule.CoreObject);
            var outputAddressesController = new FProxyIDeviceOutputAddressController(m_DetailsController, m_VirtualSubmodule.CoreObject);

            // Each adapter is registered under the name its own controller reports.
            propertyContainer.TryAddPropertyAdapter(outputAddressesController.Name, outputAddressesController.PropertyAdapter);
            propertyContainer.TryAddPropertyAdapter(inputAddressesController.Name, inputAddressesController.PropertyAdapter);
            propertyContainer.TryAddPropertyAdapter(fDriveObjectNameController.Name, fDriveObjectNameController.PropertyAdapter);
            propertyContainer.TryAddPropertyAdapter(fDestinationAddressController.Name, fDestinationAddressController.PropertyAdapter);
            propertyContainer.TryAddPropertyAdapter(slotNameController.Name, slotNameController.PropertyAdapter);
            propertyContainer.TryAddPropertyAdapter(fTelegrammNameController.Name, fTelegrammNameController.PropertyAdapter);
            propertyContainer.TryAddPropertyAdapter(fDriveDeviceNameController.Name, fDriveDeviceNameController.PropertyAdapter);
            // The cast to DetailsPropertyControllerBase is what exposes Name and PropertyAdapter
            // for the comment controller; it throws InvalidCastException if the type does not
            // derive from it.
            propertyContainer.TryAddPropertyAdapter(((DetailsPropertyControllerBase)commentController).Name, ((DetailsPropertyControllerBase)commentController).PropertyAdapter);
            propertyContainer.TryAddPropertyAdapter(subnetNameController.Name, subnetNameController.PropertyAdapter);
            propertyContainer.TryAddPropertyAdapter(ioSystemNameController.Name, ioSystemNameController.PropertyAdapter);

        }

        /// <summary>
        /// Edits the template-xml in order to display the correct addresses
        /// </summary>
        /// <param name="templateXml">the xml that shall be displayed</param>
        public void EditSlotXML(XmlNode templateXml)
        {
            // A null template is ignored rather than rejected, unlike the null container above.
            if (templateXml == null)
            {
                return;
            }

            XmlNode node = templateXml.SelectSingleNode("//Control[@controlId = 'BidirectionalAddressMapping']");
            if (node != null)
            {
                // RemoveAll clears every child and attribute of the parent that holds the
                // bidirectional mapping control, not just that control; the leading // searches
                // the whole document.
                node.ParentNode.RemoveAll();
            }

            var positionNumber = AttributeUtilities.GetPositionNumber(m_VirtualSubmodule);
            // For example, position number 3 selects the page named DetailsNode3.
            var detailsPageId = $"DetailsNode{positionNumber}";
            var pageNode = templateXml.SelectSingleNode($"//Page[@name = '{detailsPageId}']");
            var dummyNode = templateXml.SelectSingleNode($"//Section[@name = '{"DetailsNodeDummy"}']");
            var forwardNode = templateXml.SelectSingleNode($"//Section[@name = '{"DetailsNodeCatForward"}']");
            // If the page, the dummy section or the forward category is missing, the template is
            // left as it is apart from the removal above.
            if (pageNode != null && dummyNode != null && forwardNode != null)
            {
                // Because the XPath starts with //, it searches from the document root, not only
                // beneath forwardNode.
                XmlNode forwardPropertiesNode = forwardNode.SelectSingleNode("//Section[@name = 'DetailsNodeFProxyCommunicationForward']");
                // CloneNode(true) makes a deep, detached copy, so renaming it below leaves the
                // original Forward section untouched.
                XmlNode reversePropertiesNode = forwardNode.SelectSingleNode("//Section[@name = 'DetailsNodeFProxyCommunicationForward']")?.CloneNode(true);
                if (reversePropertiesNode != null && forwardPropertiesNode != null)
                {
                    XmlNode reverseNode = forwardNode.SelectSingleNode("//Section[@name = 'DetailsNodeCatReverse']");
                    //delete because of previous method calls
                    reverseNode?.ParentNode.RemoveChild(reverseNode);

                    // This is plain text replacement, so every occurrence of Forward in the markup
                    // changes; for example, DetailsNodeFProxyCommunicationForward becomes
                    // DetailsNodeFProxyCommunicationReverse.
                    reversePropertiesNode.InnerXml = reversePropertiesNode.InnerXml.Replace("Forward", "Reverse");
                    // The name, text and type attributes must exist on the section, otherwise the
                    // indexer yields null and this line throws.
                    reversePropertiesNode.Attributes["name"].Value = reversePropertiesNode.Attributes["name"].Value.Replace("Forward", "Reverse");
                    reversePropertiesNode.Attributes["text"].Value = reversePropertiesNode.Attributes["text"].Value.Replace("Forward", "Reverse");
                    reversePropertiesNode.Attributes["type"].Value = "HierarchicalNested";

                    // Inserting a node that is already in the document moves it, so the Forward
                    // section becomes the last child of forwardNode and the Reverse copy lands
                    // directly after it.
                    forwardNode.InsertAfter(forwardPropertiesNode, forwardNode.LastChild);
                    forwardNode.InsertAfter(reversePropertiesNode, forwardPropertiesNode);
                    // ReplaceChild requires dummyNode to be a direct child of pageNode, otherwise
                    // it throws.
                    pageNode.ReplaceChild(forwardNode, dummyNode);
                }
            }
        }

        /// <summary>
        /// The property name is not used; the address objects depend only on the I/O type read from
        /// the submodule.
        /// </summary>
        public IList<IPropertyContainer> GetAddressObjectsByPropertyAdapterNamePC(string propertyname)
        {
            var ioType = IDeviceUtility.GetIoType(m_VirtualSubmodule);
            return IDeviceUtility.GetAddressObjectsPC(m_VirtualSubmodule, (int)ioType);
        }

        /// <summary>
        /// This and the two update methods below are forwarded unchanged to the inner controller.
        /// </summary>
        public IConfigBase GetLocalSubmoduleByPositionnumber()
        {
            return m_DetailsController.GetLocalSubmoduleByPositionnumber();
        }

        public void UpdateAllControls()
        {
            m_DetailsController.UpdateAllControls();
        }

        public void UpdateRefreshableControls()
        {
            m_DetailsController.UpdateRefreshableControls();
        }
        #endregion

        #region private
        /// <summary>
        /// Constructs the Header of the DetailsView representing the DriveObject-Device-Group
        /// </summary>
        private void SetHeaderName(XmlNode templateXml, string cdRel)
        {
            // The header text is set to cdRel and the name gets the suffix; for example, suffix 2
            // renames the page to DetailsNode2.
            var node = templateXml.SelectSingleNode("//Page[@name = 'DetailsNode']");
            if (node?.Attributes != null)
            {
                node.Attributes["text"].Value = cdRel;
                node.Attributes["name"].Value = "DetailsNode" + this.DetailsNodeIdSuffix;
            }
        }

        /// <summary>
        ///  Dummy Method to fulfill base class
        /// </summary>
        public void ClientCallBack1(Control control)
        {
            // Does nothing and ignores the control it is given.
            return;
        }

        public void Dispose()
        {
            // SuppressFinalize follows the usual dispose pattern, although the class declares no
            // finalizer.
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            // The false path has nothing to release because the class holds no unmanaged state.
            if (!disposing)
                return;
            // Only the references are dropped; the inner controller and the submodule are not
            // disposed here.
            m_DetailsController = null;
            m_VirtualSubmodule = null;
        }

        private void DeleteControlUnitNode(XmlNode xmlNode, string nodeName)
        {
            // nodeName is placed inside a single-quoted XPath literal, so it must not contain an
            // apostrophe; only the first match anywhere in the document is removed.
            XmlNode xmlLocalNodeExisting = xmlNode.SelectSingleNode("//ControlUnit[@name = '" + nodeName + "']");
            if (xmlLocalNodeExisting != null)
            {
                xmlLocalNodeExisting.ParentNode.RemoveChild(xmlLocalNodeExisting);
            }
        }


        public XmlNode CreateSlotXML(string msRel, string dialogDetails)
        {
            // Always returns null, so callers receive no slot XML from this controller.
            return null;
        }
        #endregion
    }
}
