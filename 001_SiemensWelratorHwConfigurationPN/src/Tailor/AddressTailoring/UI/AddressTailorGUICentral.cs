using System;
using System.Linq;
using System.Xml;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Extensions;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Welrator.HwConfiguration.Basics.Utilities.BLWrapper;
using Siemens.Welrator.HwConfiguration.PNFunctions.Common;
using Siemens.Welrator.HwConfiguration.PNFunctions.Tailor.AddressTailoring.Interface;
using Siemens.Welrator.HwConfiguration.PNFunctions.Tailor.Interface;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.Tailor.AddressTailoring.UI
{
    /// <summary>
    /// Class which represents the central logic of the AddressTailoring UI
    /// </summary>
    internal class AddressTailorGUICentral : TailorLogicBase
    {
        #region members

        /// <summary>
        /// IO system of the device
        /// </summary>
        private IConfigObject m_IOSystem;

        /// <summary>
        /// The controller to the IO Device
        /// </summary>
        private IConfigObject m_IOControllerInterface;

        /// <summary>
        /// The BL Service holding the logic for AddressTailorGUICentral.
        /// </summary>
        private IBLService m_AddressTailorBLService;

        #endregion

        #region constructors

        /// <summary>
        /// Initializes the instance with the IO system and its IO controller interface.
        /// </summary>
        /// <param name="ioSystem">ConfigObject for storing the IO system object</param>
        /// <param name="ioControllerIF">ConfigObject for storing the IO controller object</param>
        public AddressTailorGUICentral(IConfigBase ioSystem, IConfigBase ioControllerIF)
        {
            // A null controller is allowed here; IoControllerInterface looks it up from the IO
            // system on first use.
            m_IOSystem = ioSystem?.ConfigObject;
            m_IOControllerInterface = ioControllerIF?.ConfigObject;
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="ioSystem">ConfigObject for storing the IO system object</param>
        public AddressTailorGUICentral(IConfigBase ioSystem)
          : this(ioSystem, null)
        { }

        #endregion

        /// <summary>
        /// Gets the address tailoring consistency object of the IO system.
        /// </summary>
        public IAddressTailoringConsistency IoSystem
        {
            get
            {
                // A new wrapper is built on every access, so callers do not share state through
                // this property.
                return new MultiDeployableIoSystem(m_IOSystem, m_IOControllerInterface);
            }
        }

        /// <summary>
        /// Gets the address tailoring consistency object of the IO system controller.
        /// </summary>
        public IAddressTailoringConsistency IoSystemController
        {
            get
            {
                return new MultiDeployableIoSystemController(m_IOSystem, m_IOControllerInterface);
            }
        }

        #region methods

        /// <summary>
        /// Add the PropertyAdapter for enabling address tailoring to the ConfigObject's propertyContainer.
        /// </summary>
        /// <param name="propertyContainer">ConfigObject to which the property adapter should be added</param>
        /// <param name="propertyName">the name of the property</param>
        /// <param name="addressTailorBLService">the addressTailorBLService (needed for handling the IsEnabled property)</param>
        /// <param name="createThinPropertyAdapterCallback">callback to create a ThinPropertyAdapter.</param>
        /// <param name="descriptionProviderCallback">description provider callback</param>
        public void AddFeatureEnabledPropertyAdapter(IConfigPropertyContainer propertyContainer, string propertyName, IBLService addressTailorBLService,
            System.Func<string, System.Type, GetPropertyCallback, SetPropertyCallback, System.Func<MultiLanguageString>, PropertyAdapterBase> createThinPropertyAdapterCallback,
            DescriptionProviderCallback descriptionProviderCallback)
        {
            if (propertyContainer == null)
            {
                throw new System.ArgumentNullException("propertyContainer");
            }

            if (createThinPropertyAdapterCallback == null)
            {
                throw new System.ArgumentNullException("createThinPropertyAdapterCallback");
            }

            if (addressTailorBLService == null)
            {
                throw new System.ArgumentNullException("addressTailorBLService");
            }

            // The service is stored before the support check because the get and set handlers
            // below read it whenever the adapter calls them.
            m_AddressTailorBLService = addressTailorBLService;

            // When tailoring is not supported, no adapter is added and no property appears for
            // this name.
            if (AddressTailoringSupported)
            {
                var addressTailorPA = createThinPropertyAdapterCallback.Invoke(
                    propertyName, typeof(bool), GetHandlerAddressTailoringEnabled, SetHandlerAddressTailoringEnabled, null);

                // If the callback returns no adapter, the container is left unchanged and no error
                // is raised.
                if (addressTailorPA != null)
                {
                    addressTailorPA.DescriptionProvider = descriptionProviderCallback;
                    // The adapter is registered under its own PropertyName, not under the
                    // propertyName argument.
                    propertyContainer.AddPropertyAdapter(addressTailorPA.PropertyName, addressTailorPA);
                }
            }
        }

        /// <summary>
        /// Method for removal of a controlID in a checkbox in idata
        /// </summary>
        /// <param name="targetNode">Node containing the idata for the UI</param>
        /// <param name="pageName">Page name to be modified</param>
        /// <param name="checkboxName">Checkbox to be removed</param>
        public void RemoveAddressTailorCheckBoxIfNotSupported(XmlNode targetNode, string pageName, string checkboxName)
        {
            if (targetNode == null)
            {
                throw new System.ArgumentNullException("targetNode");
            }

            // The checkbox is only removed when tailoring is unsupported; otherwise the page
            // description stays unchanged.
            if (AddressTailoringSupported)
            {
                return;
            }

            // The page name is turned into an XPath string literal first.
            // If no page matches, nothing is removed.
            XmlNode pagenode = targetNode.SelectSingleNode(string.Format("//Page[@name={0}]", TranslateUnsupportedXmlChars(pageName)));

            if (pagenode != null)
            {
                RemoveChildNode(pagenode, TranslateUnsupportedXmlChars(checkboxName));
            }
        }

        #endregion

        /// <summary>
        /// Gets IO controller connected to the IO system.
        /// </summary>
        protected override IConfigObject IoControllerInterface
        {
            get
            {
                // If the lookup returns null, nothing is cached and the lookup runs again on the
                // next access.
                if (m_IOControllerInterface == null)
                {
                    // Subsequent controller calls will always give the same result for a single AddressTailoringGUICentral,
                    // therefore save and reuse the result.
                    m_IOControllerInterface = PnNavigationUtility.GetControllerOfIOSystem(m_IOSystem.ConfigObject)?.ConfigObject;
                }

                return m_IOControllerInterface;
            }
        }

        #region private methods

        /// <summary>
        /// This is to take care of special characters in UI texts such as page name,
        /// checkbox name etc... so they will work in an XPath expression
        /// </summary>
        /// <param name="input">str is the input string</param>
        /// <returns>The formatted string</returns>
        private string TranslateUnsupportedXmlChars(string input)
        {
            // A null or empty name becomes an empty literal, so the Replace call below never runs
            // on null.
            if (input.IsNullOrEmpty())
            {
                return "''";
            }

            if (!input.Contains("'"))
            {
                return "'" + input + "'";
            }

            if (!input.Contains("\""))
            {
                return "\"" + input + "\"";
            }

            // Both quote kinds are present, so the literal is built with concat().
            return "concat('" + input.Replace("'", "',\"'\",'") + "')";
        }

        /// <summary>
        /// This is to remove specific child node from the parent node without
        /// removing its other sibling children.
        /// </summary>
        /// <param name="node">The parent node</param>
        /// <param name="checkboxName">the check box control id to be removed</param>
        private void RemoveChildNode(XmlNode node, string checkboxName)
        {
            // The section name is fixed, so only a checkbox inside this section is ever removed.
            XmlNode sectionNode = node.SelectSingleNode(string.Format(".//Section[@name='{0}']", "sec_ProfinetIOSystemApp"));
            XmlNode checkboxNode = null;

            if (sectionNode != null)
            {
                checkboxNode = sectionNode.SelectSingleNode(string.Format("./*/Control[@controlId={0}]", checkboxName));
            }

            // The control's parent element is removed, so the wrapper goes together with
            // everything it holds. If the section or control is missing, nothing happens.
            if (checkboxNode?.ParentNode != null)
            {
                sectionNode.RemoveChild(checkboxNode.ParentNode);
            }
        }

        private object GetHandlerAddressTailoringEnabled(PropertyAdapterBase adapter)
        {
            // The returned bool is boxed, which matches the typeof(bool) the adapter was created
            // with.
            return m_AddressTailorBLService.GetBLProperty<bool>("PnIoAddressTailoringEnabled").PropertyValue;
        }

        private void SetHandlerAddressTailoringEnabled(PropertyAdapterBase adapter, object propertyValue)
        {
            // Convert.ToBoolean turns null into false, parses "True" or "False", and throws a
            // FormatException for any other string.
            var val = System.Convert.ToBoolean(propertyValue);
            m_AddressTailorBLService.GetBLProperty<bool>("PnIoAddressTailoringEnabled").PropertyValue = val;
        }
        #endregion
    }
}
