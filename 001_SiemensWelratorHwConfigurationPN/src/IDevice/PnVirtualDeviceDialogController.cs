namespace Siemens.Welrator.HwConfiguration.PNFunctions.IDevice
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Globalization;
    using System.Xml;
    using Siemens.Automation.Basics;
    using Siemens.Automation.Basics.DataBinding;
    using Siemens.Welrator.HwConfiguration.Basics.Basics;
    using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
    using Siemens.Welrator.HwConfiguration.Basics.Utilities.AddressMapping;

    /// <summary>
    /// The controller of the I-device page of an interface (its transfer areas and operating mode): it makes
    /// the page's property adapters, by tag, and tells where the page shows an attribute.
    /// </summary>
    public class PnVirtualDeviceDialogController : AMClientPropertyViewControllerBase, IPnVirtualDeviceDialogControllerCommon
    {
        private const string s_DialogId = "PN_IDevice_Dialog";
        private const string s_CommunicationGridPage = "PN_IDevice_CommunicationGrid";
        private const string s_OperatingModeMenu = "PNOperatingModeMenu";

        private readonly Dictionary<string, PropertyAdapterBase> m_PropertyAdapters = new Dictionary<string, PropertyAdapterBase>();

        public PnVirtualDeviceDialogController(IConfigBase configObject, IServiceProvider viewContextProvider)
            : base(configObject, string.Empty, s_DialogId, null, viewContextProvider)
        {
        }

        /// <summary>The page of the interface opened for an object of it (e.g. a virtual submodule), in the view's operation mode.</summary>
        public PnVirtualDeviceDialogController(IConfigBase configObject, IServiceProvider viewContextProvider, IList<string> treeAnchors,
            IConfigBase editedObject, string propertyViewOperationMode)
            : base(configObject, string.Empty, s_DialogId, treeAnchors, viewContextProvider)
        {
            EditedObject = editedObject;
            PropertyViewOperationMode = propertyViewOperationMode;
        }

        /// <summary>The object the page was opened for, or null.</summary>
        public IConfigBase EditedObject { get; }

        /// <summary>The operation mode of the property view ("PropertyViewOperationMode"), or an empty text.</summary>
        public string PropertyViewOperationMode { get; } = string.Empty;

        /// <summary>
        /// Tells the page node (and control) that shows the attribute: the communication of the I-device is on its
        /// grid page, the operating mode on its own node.
        /// </summary>
        public static void SetGoToInformation(IMethodData methodData, string attributeName)
        {
            if (methodData == null)
                throw new ArgumentNullException(nameof(methodData));
            if (attributeName == null)
                throw new ArgumentNullException(nameof(attributeName));

            string nodeId = attributeName == s_OperatingModeMenu ? s_OperatingModeMenu : s_CommunicationGridPage;
            methodData.Arguments["ControlId"] = attributeName;
            methodData.Arguments["TreeNodeId"] = nodeId;
            methodData.ReturnValue = true;
        }

        public new void RemoveControl(XmlNode rootNode, string controlId)
        {
            base.RemoveControl(rootNode, controlId);
        }

        public PropertyAdapterBase CreateThinPropertyAdapter(string tag, Type propertyType, GetPropertyCallback getHandler, SetPropertyCallback setHandler, Func<MultiLanguageString> unitTextValueProvider = null)
        {
            return CreateThinPropertyAdapter(tag, propertyType, getHandler, setHandler, null, null, null, unitTextValueProvider);
        }

        public PropertyAdapterBase CreateThinPropertyAdapter(string tag, Type propertyType, GetPropertyCallback getHandler,
            SetPropertyCallback setHandler, PropertyCheckInputCallback inputValidationCallback,
            ValidateValueCallback valueValidationCallback, IsValidCallback isValidCallback, Func<MultiLanguageString> unitTextValueProvider = null)
        {
            var adapter = new ThinPropertyAdapter(this, ConfigObject?.CoreObject)
            {
                PropertyName = tag,
                PropertyType = propertyType,
                GetHandler = getHandler,
                SetHandler = setHandler,
                ReadOnly = IsEnvironmentalReadOnly,
                PropertyValidationValidateValue = valueValidationCallback,
                PropertyValidationIsValid = isValidCallback,
                FirstLevelValidationService = inputValidationCallback == null ? null : new InputValidation(inputValidationCallback),
                UnitTextValueProvider = unitTextValueProvider
            };
            m_PropertyAdapters[tag] = adapter;
            return adapter;
        }

        /// <summary>The adapter made under the tag, or null.</summary>
        public PropertyAdapterBase GetPropertyAdapter(string tag)
        {
            return tag != null && m_PropertyAdapters.TryGetValue(tag, out PropertyAdapterBase adapter) ? adapter : null;
        }

        /// <summary>Checks typed input with a callback before the value is taken.</summary>
        private sealed class InputValidation : IPropertyValidateInput
        {
            private readonly PropertyCheckInputCallback m_Callback;

            internal InputValidation(PropertyCheckInputCallback callback)
            {
                m_Callback = callback;
            }

            public bool ValidateInput(string inputValue, ITypeDescriptorContext typeContext, CultureInfo cultureInfo, IErrorInfo errorInfo)
            {
                return m_Callback(inputValue, typeContext, cultureInfo, errorInfo);
            }
        }
    }
}
