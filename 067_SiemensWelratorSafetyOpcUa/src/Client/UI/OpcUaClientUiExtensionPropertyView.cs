using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using OpcUa.Itf.Interfaces.Nodes;
using OpcUa.Itf.Interfaces.ProductExtension.Base;
using OpcUa.Itf.Interfaces.UI;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.Basics.Extensions;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.UI.Controls.PropertyViewControl;
using Siemens.Welrator.OpcUa.BusinessLogic.Nodes;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.Internal;
using Siemens.Welrator.Safety.Interface.Utilities;
using Siemens.Welrator.Safety.OpcUa.Client.List;
using Siemens.Welrator.Safety.OpcUa.Client.UI.PropertyAdapter;
using ListDataNode = global::Siemens.Welrator.OpcUa.Base.Types.ListDataNode;

namespace Siemens.Welrator.Safety.OpcUa.Client.UI
{
    /// <summary>
    /// Manage the required property view
    /// </summary>
    /// <seealso cref="T:OpcUa.Itf.Interfaces.UI.IOpcUaUiExtensionPropertyView" />
    public class OpcUaClientUiExtensionPropertyView : IOpcUaUiExtensionPropertyView
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="OpcUaClientUiExtensionPropertyView"/> class.
        /// </summary>
        /// <param name="clientService">The extension service.</param>
        /// <param name="nodeExtension">The safety detector.</param>
        public OpcUaClientUiExtensionPropertyView(IClientService clientService, ISafetyDetector nodeExtension)
        {
            ClientService = clientService ?? throw new ArgumentNullException(nameof(clientService));
            NodeExtension = nodeExtension ?? throw new ArgumentNullException(nameof(nodeExtension));
            // One image list is created per view and attached to every page tree info that
            // GetInspectorInfos returns.
            ImageList = ClientService.UiFactory.CreateImageList();
        }

        private IClientService ClientService { get; }

        private ISafetyDetector NodeExtension { get; }

        private ImageList ImageList { get; }

        #region Constants
        private const string OpcUaSafety_PageTreeInfo = nameof(OpcUaSafety_PageTreeInfo);
        private const string OpcUaSafety_PageInfo = nameof(OpcUaSafety_PageInfo);
        /// <summary>
        /// Page name and page info share this one text.
        /// </summary>
        private const string OpcUaSafety_PageAndTreeInfo_Value = "OPC UA SafetyConsumer";

        private MultiLanguageString SafetyPageName => new MultiLanguageString(OpcUaSafety_PageAndTreeInfo_Value);
        private MultiLanguageString SafetyPageInfo => new MultiLanguageString(OpcUaSafety_PageAndTreeInfo_Value);

        #endregion

        #region Sapi Constants

        private const string OpcUaSafety_SapiMappingSectionInfo = nameof(OpcUaSafety_SapiMappingSectionInfo);
        private const string OpcUaSafety_SapiMappingSectionInfo_Value = "Safety Application Program Interface (SAPI)";
        private MultiLanguageString SafetySapiSectionInfo => new MultiLanguageString(OpcUaSafety_SapiMappingSectionInfo_Value);
        #endregion

        #region Spi Constants

        private const string OpcUaSafety_SpiSectionInfo = nameof(OpcUaSafety_SpiSectionInfo);
        private const string OpcUaSafety_SpiSectionInfo_Value = "Safety Parameter Interface (SPI)";
        private MultiLanguageString SafetySpiSectionInfo => new MultiLanguageString(OpcUaSafety_SpiSectionInfo_Value);
        #endregion


        /// <summary>
        /// These control ids are shown read-only, but only in text boxes of safety provider nodes;
        /// see ShouldBeReadonly.
        /// </summary>
        private readonly List<string> m_TextControlReadOnlyProperties = new List<string> { "control_StartValue" };

        /// <summary>
        /// Gets the page info for the OPC UA safety consumer.
        /// </summary>
        /// <returns>List of <see cref="IPageTreeNodeInfo"/> containing the safety consumer page.</returns>
        public IEnumerable<IPageTreeNodeInfo> GetInspectorInfos(IReadOnlyDictionary<string, object> input, out IReadOnlyDictionary<string, object> output)
        {
            // No output data is ever produced; callers always receive null.
            output = null;
            var pageTreeInfos = new List<IPageTreeNodeInfo>();
            var pageInfos = GetPageInfos();
            // A new page tree info is built on every call, wrapping the single SafetyConsumer
            // page.
            var pageTreeInfo = new PageTreeNodeInfo(OpcUaSafety_PageTreeInfo, SafetyPageName, pageInfos);
            pageTreeInfo.AddResource<ImageList>(ImageList);
            pageTreeInfos.Add(pageTreeInfo);
            return pageTreeInfos;
        }

        /// <summary>
        /// This method is returning a list of required pages.
        /// </summary>
        /// <returns>A list of required pages</returns>
        public IEnumerable<IPageTreeNodeInfo> GetDialogInfos()
            => new List<IPageTreeNodeInfo>();


        /// <inheritdoc cref="IOpcUaUiExtensionPropertyView.GetPropertyAdapters"/>
        public IEnumerable<IPropertyAdapter> GetPropertyAdapters(IReadOnlyDictionary<string, object> input, out IReadOnlyDictionary<string, object> output)
        {
            if (input == null) throw new ArgumentNullException(nameof(input));
            output = null;
            // The indexers throw if the "ListDataNode", "ControllerTarget" or "List" key is
            // absent; a value of the wrong type becomes null through the casts.
            var selectedNode = input["ListDataNode"] as ListDataNode;
            var selectedController = input["ControllerTarget"] as Automation.Basics.Browsing.IBrowsable;
            var peripheralObject = input["List"] as ICoreObject;

            // Adapters are built only when the controller can be turned into a failsafe CPU;
            // otherwise an empty sequence is returned.
            if (selectedController != null && ((IAbstractFailsafeObjectFactory<IBrowsable>)ClientService.FailsafeObjectFactory).TryCreate<IFCpu>(selectedController, out var targetCpu))
            {
                // Only safety provider list objects get adapters; a null peripheral object fails
                // this check.
                if (peripheralObject?.GetSubtype() == SafetyProviderListType.Instance.Subtype)
                {
                    var propertyAdapters = new List<IPropertyAdapter>();
                    // selectedNode is dereferenced here, so a provider list always needs a
                    // ListDataNode under "ListDataNode".
                    var opcUaConsumer = ClientService.GetConsumer(peripheralObject, selectedNode.NodeId?.ToString());
                    // If there is no consumer for the node, an empty list is returned rather than
                    // the empty sequence below.
                    if (opcUaConsumer != null)
                    {
                        PropertyAdapterFactory adapterFactory = new PropertyAdapterFactory(opcUaConsumer, targetCpu, ClientService.CommandProcessor);
                        // SAPI properties come first, then SPI, matching the section order built
                        // in GetSectionInfos.
                        OpcUaPropertyAttributes.SafetySapiAttributeField.Concat(OpcUaPropertyAttributes.SafetySpiAttributeField.ToArray()).ForEach(
                        delegate (string propertyName)
                        {
                            propertyAdapters.Add(adapterFactory.BuildPropertyAdapter(propertyName));
                        });

                    }

                    return propertyAdapters;
                }

            }

            return Enumerable.Empty<IPropertyAdapter>();
        }


        /// <inheritdoc cref="IOpcUaUiExtensionPropertyView.ShouldBeReadonly"/>
        public bool ShouldBeReadonly(IReadOnlyDictionary<string, object> input, out IReadOnlyDictionary<string, object> output)
        {
            if (input == null) throw new ArgumentNullException(nameof(input));

            output = null;
            bool isReadOnly = false;
            // The casts throw if a value has the wrong type, and the indexers throw if a key is
            // absent.
            var selectedNode = (IDataNode)input["SelectedNode"];
            var controlType = (ControlType)input["ControlType"];
            var controlId = (string)input["ControlId"];

            // Nodes that are not safety providers are never made read-only by this extension.
            if (!NodeExtension.IsSafetyProvider(selectedNode))
            {
                return false;
            }

            if (controlType == ControlType.TextBox && m_TextControlReadOnlyProperties.Contains(controlId))
            {
                isReadOnly = true;
            }

            return isReadOnly;
        }

        /// <summary>
        /// Gets the page information of this extension.
        /// </summary>
        /// <returns>List of <see cref="IPageInfo"/> containing the safety area.</returns>
        private IList<IPageInfo> GetPageInfos()
        {
            var pageInfos = new List<IPageInfo>
            {
                new PageInfo(OpcUaSafety_PageInfo, SafetyPageInfo, GetSectionInfos())
            };
            return pageInfos;
        }

        private IEnumerable<ISectionInfo> GetSectionInfos()
        {
            // Section order here sets the display order: SAPI above SPI.
            var sapiMappingSection = new SectionInfo(OpcUaSafety_SapiMappingSectionInfo, SafetySapiSectionInfo, GetSapiControlUnit());
            var spiMappingSection = new SectionInfo(OpcUaSafety_SpiSectionInfo, SafetySpiSectionInfo, GetSpiControlUnit());
            var sectionInfos = new List<ISectionInfo> { sapiMappingSection, spiMappingSection };
            return sectionInfos;
        }

        private IList<IControlUnit> GetSapiControlUnit()
        {
            var controlUnits = new List<IControlUnit>();
            foreach (var propertyName in OpcUaPropertyAttributes.SafetySapiAttributeField)
            {
                // The dictionary indexer throws if a SAPI property name has no entry in
                // SapiControlInfos, so the two must be kept in step.
                controlUnits.Add(new ControlUnit(true, OpcUaPropertyAttributes.SapiControlInfos[propertyName]));
            }
            return controlUnits;
        }

        private IList<IControlUnit> GetSpiControlUnit()
        {
            var controlUnits = new List<IControlUnit>();
            foreach (var propertyName in OpcUaPropertyAttributes.SafetySpiAttributeField)
            {
                // The dictionary indexer throws if an SPI property name has no entry in
                // SpiControlInfos, so the two must be kept in step.
                controlUnits.Add(new ControlUnit(true, OpcUaPropertyAttributes.SpiControlInfos[propertyName]));
            }
            return controlUnits;
        }
    }
}
