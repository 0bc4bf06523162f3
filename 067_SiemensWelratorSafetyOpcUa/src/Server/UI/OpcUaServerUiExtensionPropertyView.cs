/*
 * Builds the safety provider page for the server's target editor and the property adapters behind
 * its fields. GetInspectorInfos and GetPropertyAdapters each read the editor's input dictionary.
 * Each tries to wrap the "ControllerTarget" entry as a failsafe CPU and checks whether the
 * "UaNode" entry is a safety provider. Both calls overwrite the shared CPU field, the selection
 * flag and the selected node id. The SPI section's BaseId generation callback reads those later,
 * so it acts on whatever the most recent call stored.
 */
using OpcUa.Itf.Interfaces.UI;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Welrator.OpcUa.Base.Types;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.OpcUa.Base;
using Siemens.Welrator.Safety.OpcUa.Server.UI.PropertyAdapter;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace Siemens.Welrator.Safety.OpcUa.Server.UI
{
  /// <summary>
  /// This class is responsible for displaying the safety provider editor within the OpcUaServer target package editor.
  /// </summary>
  internal class OpcUaServerUiExtensionPropertyView : IOpcUaUiExtensionPropertyView
  {
    /// <summary>
    /// Failsafe CPU written by TryCreate in each Get call, even when later checks reject it; read
    /// by IsCompatibleCpu and CallbackGenerateBaseId.
    /// </summary>
    private IFCpu m_FCpu;

    /// <summary>
    /// The keys name the tree node, the page and the sections; the _Value strings are the texts
    /// shown, and the page name and page info share one text.
    /// </summary>
    public const string OpcUaSafety_PageTreeInfo = "OpcUaSafety_PageTreeInfo";
    public const string OpcUaSafety_PageInfo = "OpcUaSafety_PageInfo";
    public const string OpcUaSafety_PageAndTreeInfo_Value = "OPC UA SafetyProvider";

    public const string OpcUaSafety_SapiMappingSectionInfo = "OpcUaSafety_SapiMappingSectionInfo";
    public const string OpcUaSafety_SapiMappingSectionInfo_Value = "Safety Application Program Interface (SAPI)";

    public const string OpcUaSafety_SpiSectionInfo = "OpcUaSafety_SpiSectionInfo";
    public const string OpcUaSafety_SpiSectionInfo_Value = "Safety Parameter Interface (SPI)";

    /// <summary>
    /// Each access builds a new MultiLanguageString from the fixed text.
    /// </summary>
    internal MultiLanguageString SafetyPageName => new MultiLanguageString(OpcUaSafety_PageAndTreeInfo_Value);
    internal MultiLanguageString SafetyPageInfo => new MultiLanguageString(OpcUaSafety_PageAndTreeInfo_Value);
    internal MultiLanguageString SafetySapiSectionInfo => new MultiLanguageString(OpcUaSafety_SapiMappingSectionInfo_Value);
    internal MultiLanguageString SafetySpiSectionInfo => new MultiLanguageString(OpcUaSafety_SpiSectionInfo_Value);

    private NodesetAccess NodesetAccess { get; }
    private IServerService ServerService { get; }
    private ImageList ImageList { get; }
    /// <summary>
    /// Both Get methods reset the selection to null and false first; it is set only when the input
    /// node is a safety provider.
    /// </summary>
    private NodeId SelectedProviderNodeId { get; set; }
    private bool IsProviderSelected { get; set; }

    /// <summary>
    /// Constructor.
    /// </summary>
    /// <param name="nodesetAccess">The UaNode types of the nodeset.</param>
    /// <param name="serverService">A service with specific functionality for OpcUaServer UI extensions.</param>
    /// <exception cref="ArgumentNullException"></exception>
    public OpcUaServerUiExtensionPropertyView(NodesetAccess nodesetAccess, IServerService serverService)
    {
      NodesetAccess = nodesetAccess ?? throw new ArgumentNullException(nameof(nodesetAccess));
      ServerService = serverService ?? throw new ArgumentNullException(nameof(serverService));

      // One image list is created here and attached to every page tree node this view returns.
      ImageList = ServerService.UiFactory.CreateImageList();

      IsProviderSelected = false;
    }

    /// <summary>
    /// Yields one page node only when a controller is given and wraps as a failsafe CPU, the
    /// subtype is not "OpcUa.ReferenceNamespace", and IsCompatibleCpu passes; otherwise the list is
    /// empty and outputData is null.
    /// </summary>
    public IEnumerable<IPageTreeNodeInfo> GetInspectorInfos(IReadOnlyDictionary<string, object> inputData, out IReadOnlyDictionary<string, object> outputData)
    {
      var data = new List<IPageTreeNodeInfo>();
      outputData = null;
      IsProviderSelected = false;
      SelectedProviderNodeId = null;

      // A null dictionary or a value that is not IBrowsable gives a null cpu, so the condition
      // below fails.
      var cpu = inputData?["ControllerTarget"] as IBrowsable;

      string configurationObjectSubtype = inputData != null ? inputData["ConfigurationObjectSubtype"].ToString() : null;

      // The && chain short-circuits: TryCreate runs only for a non-null cpu, and IsCompatibleCpu
      // checks the m_FCpu that TryCreate just produced.
      if (cpu != null
          && ((Siemens.Welrator.Safety.Interface.FOM.Internal.IAbstractFailsafeObjectFactory<IBrowsable>)ServerService.FailsafeObjectFactory).TryCreate(cpu, out m_FCpu)
          && configurationObjectSubtype != "OpcUa.ReferenceNamespace"
          && IsCompatibleCpu(m_FCpu))
      {
        // The selection must be set before GetPageInfos runs below, because the SPI section reads
        // IsProviderSelected while its controls are built.
        IsProviderSelected =
            TryGetSelectedProvider(inputData != null ? inputData["UaNode"] : null, out var providerNode);
        if (IsProviderSelected)
        {
          SelectedProviderNodeId = providerNode?.NodeId;
        }

        var pageTreeNodeInfo = new PageTreeNodeInfo(OpcUaSafety_PageTreeInfo, SafetyPageName, GetPageInfos());
        pageTreeNodeInfo.AddResource(ImageList);

        data.Add(pageTreeNodeInfo);
      }

      return data;
    }

    /// <summary>
    /// A null CPU fails. Otherwise all three checks must hold: F program settings, a known firmware
    /// version, and the F OPC UA feature reported as Supported.
    /// </summary>
    private bool IsCompatibleCpu(IFCpu fcpu)
    {
      return fcpu != null
             && fcpu.HasFProgramSettings
             && fcpu.TypeInformation.HasFirmwareVersion
             && fcpu.FOpcUaFeatureStatus() == FeatureStatus.Supported;
    }

    /// <summary>
    /// No dialogs are offered, so the result is always an empty list.
    /// </summary>
    public IEnumerable<IPageTreeNodeInfo> GetDialogInfos()
    {
      return new List<IPageTreeNodeInfo>();
    }

    /// <summary>
    /// Adapters are built only when the controller wraps as a failsafe CPU and the UaNode input is
    /// a safety provider. The CPU must also hold a provider with the same UaNodeId. Then one
    /// adapter is built per name in OpcUaPropertyAttributes.AllNames; otherwise the list is empty.
    /// </summary>
    public IEnumerable<IPropertyAdapter> GetPropertyAdapters(IReadOnlyDictionary<string, object> inputData, out IReadOnlyDictionary<string, object> outputData)
    {
      var data = new List<IPropertyAdapter>();
      outputData = null;
      IsProviderSelected = false;
      SelectedProviderNodeId = null;

      if (!(inputData?["ControllerTarget"] is IBrowsable cpu))
        return data;

      // Unlike GetInspectorInfos, no subtype or compatibility check is made here.
      var failsafeObjectFactoryCreateResult = ((Siemens.Welrator.Safety.Interface.FOM.Internal.IAbstractFailsafeObjectFactory<IBrowsable>)ServerService.FailsafeObjectFactory).TryCreate(cpu, out m_FCpu);
      if (failsafeObjectFactoryCreateResult)
      {
        IsProviderSelected =
            TryGetSelectedProvider(inputData != null ? inputData["UaNode"] : null, out UaObject providerNode);
        if (IsProviderSelected)
        {
          SelectedProviderNodeId = providerNode?.NodeId;

          // The provider is matched by node id; when none matches, no adapters are returned.
          var fOpcUaProvider = m_FCpu.FOpcUaProviders()
                                 .FirstOrDefault(p => p.UaNodeId.Equals(providerNode.NodeId));
          if(fOpcUaProvider != null)
          {
            var propertyAdapterFactory = new PropertyAdapterFactory(fOpcUaProvider, m_FCpu, ServerService.CommandProcessor);

            // Create adapters for each known property name.
            foreach (var propertyName in OpcUaPropertyAttributes.AllNames)
            {
              // The factory's table must hold every name in AllNames, because an unknown name
              // makes its dictionary lookup throw KeyNotFoundException.
              data.Add(propertyAdapterFactory.BuildPropertyAdapter(propertyName));
            }
          }
        }
      }

      return data;
    }

    /// <summary>
    /// The page is never forced to read-only, and output stays null.
    /// </summary>
    public bool ShouldBeReadonly(IReadOnlyDictionary<string, object> input, out IReadOnlyDictionary<string, object> output)
    {
      output = null;
      return false;
    }

    /// <summary>
    /// Returns the given node as provider object if it is a safety provider.
    /// </summary>
    /// <param name="uaNode"></param>
    /// <param name="providerObject"></param>
    /// <returns></returns>
    private bool TryGetSelectedProvider(object uaNode, out UaObject providerObject)
    {
      // Returns true only for a UaObject that NodesetAccess reports as a safety provider; null or
      // any other node type gives false with a null out value.
      providerObject = null;
      if (uaNode != null)
      {
        if (uaNode is UaObject uaObject && NodesetAccess.IsSafetyProvider(uaObject))
        {
          providerObject = uaObject;
        }
      }

      return providerObject != null;
    }

    private IList<IPageInfo> GetPageInfos()
    {
      // One page holding both sections.
      var sectionInfo = new PageInfo(OpcUaSafety_PageInfo, SafetyPageInfo, GetSectionInfos());
      return new List<IPageInfo>
      {
        sectionInfo
      };
    }

    private IEnumerable<ISectionInfo> GetSectionInfos()
    {
      var sapiSectionInfo = new SectionInfo(OpcUaSafety_SapiMappingSectionInfo, SafetySapiSectionInfo, OpcUaPropertyAttributes.GetSapiControlUnits());

      // The SPI controls get the BaseId generation callback and the selection flag as it stands
      // now. Sections come back SAPI first, then SPI.
      var spiSectionInfo = new SectionInfo(OpcUaSafety_SpiSectionInfo, SafetySpiSectionInfo, OpcUaPropertyAttributes.GetSpiControlUnits(
        new EventHandler(CallbackGenerateBaseId), IsProviderSelected));

      return new List<ISectionInfo>
        {
        sapiSectionInfo,
        spiSectionInfo
      };
    }

    /// <summary>
    /// Generates a BaseId for the provider selected by the latest Get call, on that call's CPU.
    /// Does nothing if either is missing, for example after a call where no safety provider was
    /// selected.
    /// </summary>
    private void CallbackGenerateBaseId(object sender, EventArgs e)
    {
      if ((m_FCpu != null) && (SelectedProviderNodeId != null))
      {
        ServerCommander.CreateBaseId(ServerService.CommandProcessor, m_FCpu, SelectedProviderNodeId);
      }
    }
  }
}
