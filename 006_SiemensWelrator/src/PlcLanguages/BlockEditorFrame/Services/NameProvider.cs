using Siemens.Automation.CommonServices.ClipboardService;
using Siemens.Automation.UI.Controls.Grid;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Network;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Network.IoHandling;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Cooperation;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services
{
  /// <summary>
  /// Abstract base class for a name provider
  /// </summary>
  [DlcBundle(typeof(NameProvider), DlcBundle.Behavior.DerivedFromType)]
  public abstract class NameProvider
  {
    /// <summary>
    /// Dlc name for core context
    /// </summary>
    private const string g_CoreContextDLCName = "Siemens.Automation.ObjectFrame.CoreContext";

    /// <summary>
    /// Dlc name for command processor
    /// </summary>
    private const string g_CommandProcessorDLCName = "Siemens.Automation.CommonServices.CommandProcessor";

    /// <summary>
    /// Dlc name for undo manager
    /// </summary>
    private const string g_UndoManagerDLCName = "Siemens.Automation.CommonServices.UndoManager";

    /// <summary>
    /// Dlc name for command router
    /// </summary>
    private const string g_CommandRouterDLCName = "Siemens.Automation.CommonServices.CommandRouter";

    /// <summary>
    /// Name for compare result
    /// </summary>
    private const string g_CompareResultViewName = "PLFrameCompare_CompareResult";

    /// <summary>
    /// The clipboard format for the block identifier.
    /// </summary>
    private const string c_ClipboardFormatBlockIdentifier = "Siemens.Simatic.PlcLanguages.BlockIdentifier";

    /// <summary>
    /// Name of the parent block feedback context
    /// </summary>
    private const string c_ParentBlockFeedbackContext = "Siemens.Simatic.PlcLanguages.BlockEditorFrame.ParentBlockFeedbackContext";

    /// <summary>
    /// Force overriding of CodeBlockBusinessLogicName
    /// </summary>
    public abstract string CodeBlockBusinessLogicName { get; }

    /// <summary>
    /// Force overriding of ErrorViewName
    /// </summary>
    public abstract string ErrorViewName { get; }

    /// <summary>
    /// Force overriding of SuggestionViewName
    /// </summary>
    public abstract string SuggestionViewName { get; }

    /// <summary>
    /// Force overriding of ErrorViewCompareName
    /// </summary>
    public abstract string ErrorViewCompareName { get; }

    /// <summary>
    /// Force overriding of CompileUnitCoreObjectName
    /// </summary>
    public abstract string CompileUnitCoreObjectName { get; }

    /// <summary>
    /// Force overriding of DeleteNetworkCommandID
    /// </summary>
    public abstract string DeleteNetworkCommandID { get; }

    /// <summary>
    /// Force overriding of ClipboardFormatNetworksV2
    /// </summary>
    public abstract string ClipboardFormatNetworksV2 { get; }

    /// <summary>
    /// Force overriding of TriggerConditionViewName
    /// </summary>
    public abstract string TriggerConditionViewName { get; }

    /// <summary>
    /// Force overriding of MonitoringStructuresViewId
    /// </summary>
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1720:IdentifiersShouldNotContainTypeNames", MessageId = "Id", Justification = "false rule detection.")]
    public abstract string MonitoringStructuresViewId { get; }

    /// <summary>
    /// Force overriding of GetNextTagCommentSettingValue
    /// </summary>
    /// <param name="current"></param>
    /// <returns></returns>
    public abstract ShowTagCommentsValues GetNextTagCommentSettingValue(ShowTagCommentsValues current);

    /// <summary>
    /// Format of the clipboard
    /// </summary>
    /// <value>The clipboard format.</value>
    public virtual string ClipboardFormatBlockIdentifier
    {
      get
      {
        return NameProvider.c_ClipboardFormatBlockIdentifier;
      }
    }

    /// <summary>
    /// Gets the maximum number of networks.
    /// </summary>
    /// <value>The maximum number of networks.</value>
    public virtual int MaxNetworks
    {
      // Default upper limit of 999 networks per block; derived providers may override it.
      get { return 999; }
    }

    /// <summary>
    /// Gets the reference name for core context
    /// </summary>
    /// <value>The  reference name for core context.</value>
    public virtual string CoreContextDLCName
    {
      get
      {
        return NameProvider.g_CoreContextDLCName;
      }
    }

    /// <summary>
    /// Gets the reference name for command processor
    /// </summary>
    /// <value>The  reference name for command processor</value>
    public virtual string CommandProcessorDLCName
    {
      get
      {
        return NameProvider.g_CommandProcessorDLCName;
      }
    }

    /// <summary>
    /// Gets the reference name for undo manager
    /// </summary>
    /// <value>The  reference name for undo manager</value>
    public virtual string UndoManagerDLCName
    {
      get
      {
        return NameProvider.g_UndoManagerDLCName;
      }
    }

    /// <summary>
    /// Gets the reference name for command router
    /// </summary>
    /// <value>The  reference name for command router</value>
    public virtual string CommandRouterDLCName
    {
      get
      {
        return NameProvider.g_CommandRouterDLCName;
      }
    }

    /// <summary>
    /// Gets the service name for is online block
    /// </summary>
    /// <value>Service name for is online block</value>
    public virtual string IsOnlineBlockServiceName
    {
      // The IsOnlineBlock, IsInCompareMode and IsLibraryBlock members return service-name strings,
      // not flags.
      get
      {
        return "Siemens.Simatic.PlcLanguages.PLFrame.IsOnlineBlock";
      }
    }

    /// <summary>
    /// Gets the service name for is in compare mode
    /// </summary>
    /// <value>Service name for is in compare mode</value>
    public virtual string IsInCompareMode
    {
      get
      {
        return "Siemens.Simatic.PlcLanguages.BlockEditorFrame.IsInCompareMode";
      }
    }

    /// <summary>
    /// Gets the service name for is library block
    /// </summary>
    /// <value>Service name for is library block</value>
    public virtual string IsLibraryBlock
    {
      get { return "Siemens.Simatic.PlcLanguages.PLFrame.IsLibraryBlock"; }
    }

    /// <summary>
    /// Gets the name for compare result view
    /// </summary>
    /// <value>Name for compare result view</value>
    public virtual string CompareResultViewName
    {
      get
      {
        return NameProvider.g_CompareResultViewName;
      }
    }

    /// <summary>
    /// Gets the parent block feedback context name
    /// </summary>
    /// <value>Parent block feedback context name</value>
    public virtual string ParentBlockFeedbackContext
    {
      get
      {
        return NameProvider.c_ParentBlockFeedbackContext;
      }
    }

    /// <summary>
    /// Gets the next operand representation value (no text, symbol, full representation).
    /// </summary>
    /// <param name="current">The current.</param>
    /// <returns>Returns the next value.</returns>
    public virtual OperandRepresentationValues GetNextOperandRepresentation(OperandRepresentationValues current)
    {
      return Enumeration.GetNextEnumValue(current);

    }

    /// <summary>
    /// Gets the next location tag comments value (no tag comments, overlapping instruction size, overlapping half of the instruction size)
    /// </summary>
    /// <param name="current">The current.</param>
    /// <returns>Returns the next value.</returns>
    public virtual TagCommentsLocationValues GetNextTagCommentsLocationValues(TagCommentsLocationValues current)  
    {
      return Enumeration.GetNextEnumValue(current);
    }     
    
  }
}
