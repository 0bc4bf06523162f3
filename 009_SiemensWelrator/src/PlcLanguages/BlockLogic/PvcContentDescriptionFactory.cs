/*
 * Builds the XML description that drives the property pages of a PLC block or user data type, and
 * fills the dictionary of callback objects those pages use. GetPvcXmlDescription sorts a block
 * into method, code, data or class block, and the matching private builder starts an XmlMerger
 * from an embedded general resource. The builder then merges further embedded resources chosen by
 * PLC kind, language, block type, subtype and feature-set flags. Optional language-service
 * extenders can add a stream of extra sections, which is checked so that no section name repeats
 * on the same page. The callback methods build or update a caller-owned dictionary by key, and the
 * unit-code-element extender always runs last so its entries win. The only shared state is the
 * lazily created interface wrapper and a fixed tooltip mapping.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Collections.Generic;
using Siemens.Automation.Basics.Xml;
using Siemens.Automation.DomainModel;
using Siemens.Automation.DomainServices.Online.BusinessLogic;
using Siemens.Automation.DomainServices.ProgUnit;
using Siemens.Automation.FrameApplication;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Hwcn;
using Siemens.Welrator.Lang.Blocks.DOLExternal;
using Siemens.Welrator.Lang.Blocks.DOLInternal;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Lang.BlockLogic.DOLInternal.NoImpl;
using Siemens.Welrator.Lang.Common.DOLExternal;
using Siemens.Welrator.Lang.FLDiagram.DOLInternal;
using Siemens.Welrator.Lang.IPI.DOLExternal;
using Siemens.Welrator.Lang.Model.DOLExternal;
using Siemens.Welrator.Lang.Load.DOLInternal;
using Siemens.Welrator.Lang.Online.PlcContent.TIA;
using Siemens.Welrator.Lang.OOC.DOLInternal;
using Siemens.Welrator.Lang.ProDiagSv.DOLInternal;
using Siemens.Welrator.Lang.ProDiagSv.DOLInternal.SupervisionBL;
using Siemens.Welrator.Lang.ProDiagSv.UIInternal;
using Siemens.Welrator.Lang.ProgUnit.DOLExternal;
using Siemens.Welrator.Lang.ResourceHandling.DOLExternal;
using Siemens.Welrator.Lang.Infrastructure.DOLInternal;
using Siemens.Welrator.Lang.CrossReference.DOLInternal;
using Siemens.Welrator.Lang.SwTarget;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic.DOLInternal;
using Siemens.Welrator.PlcLanguages.BlockLogic.LibraryTypes;
using Siemens.Welrator.PlcLanguages.BlockLogic.Manifests;
using static Siemens.Welrator.PlcLanguages.StringDefs;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox.Extensions;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.Lang.Block.DOLInternal;
using Siemens.Welrator.Lang.Infrastructure.UI.View;
using Siemens.Welrator.Lang.OOC.DOLExternal;
using Siemens.Welrator.Lang.PLInternal.StringDefs;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
  public static class PvcContentDescriptionFactory
  {
    #region Private Static fields

    /// <summary>
    /// Pairs of tooltip help references: UpdateTooltips swaps each key for its value. Only
    /// GetCodeBlockXmlDescription uses the table, for OBs on a PLC whose PlcScope is
    /// ADVANCED_CONTROLLER.
    /// </summary>
    private static readonly PEDictionary<string, string> s_OBTooltipMapping1500 =
      new PEDictionary<string, string>
      {
        {"oh-hlp:CTPLC/2002065", "oh-hlp:CTPLC/1900"},
        {"oh-hlp:CTPLC/1112005062", "oh-hlp:CTPLC/1130"},
        {"oh-hlp:CTPLC/1112005063", "oh-hlp:CTPLC/1131"}
      };

    #endregion

    #region Instance

    /// <summary>
    /// Gets the instance of <c>PvcContentDescriptionFactory</c>.
    /// </summary>
    public static IPvcContentDescriptionFactory Instance
    {
      // Creates the wrapper on first access and returns the same object afterwards. The wrapper
      // has no state of its own, so every caller reaches the same static methods.
      get { return m_Instance ?? (m_Instance = new PvcContentDescriptionFactoryInstance()); }
    }

    /// <summary>
    /// An instance of interface <c>IPvcContentDescriptionFactory</c> to handle calls of interface methods.
    /// </summary>
    private static IPvcContentDescriptionFactory m_Instance;

    #endregion

    #region Implementaion of interface IPvcContentDescriptionFactory


    /// <summary>
    /// Returns null in two cases: when there is no usable core object or PLC, and when the block is
    /// of no handled kind. An unsupported block gets a placeholder document instead. The builders
    /// themselves can also return null on an IO or XML error.
    /// </summary>
    public static XmlDocument GetPvcXmlDescription(IBlockBase block)
    {
      // Checked before IsSupported because it also catches a null block or core object, which the
      // later member calls would not survive.
      if (IsUnsupportedPlc(block))
      {
        return null;
      }

      // A block that is reachable but not supported still gets a description: a fixed page loaded
      // from an embedded resource rather than null.
      if (!block.IsSupported(true))
      {
        return GetXmlDescriptionForUnsupported();
      }

      // This test runs before ICodeBlock, so a method block that also implements ICodeBlock gets
      // the short method description and not the full code block one.
      if (block is IMethodBlock)
      {
        return GetMethodBlockXmlDescription();
      }

      if (block is ICodeBlock)
      {
        return GetCodeBlockXmlDescription(block as ICodeBlock);
      }
      if (block is IDataBlock)
      {
        return GetDataBlockXmlDescription(block as IDataBlock);
      }
      if (block is IClassBlock)
      {
        return GetClassBlockXmlDescription(block as IClassBlock);
      }

      // A block that is none of the four kinds gets no property description.
      return null;
    }

    /// <summary>
    /// Returns default PvcXmlDescription for CodeBlock.
    /// This is used for two cases:
    /// 1. When Plc is just created and hasn't been connected yet.
    /// 2. When CodeBlock or Plc is not supported.
    /// </summary>
    public static XmlDocument GetDefaultPvcXmlDescriptionForCodeBlock()
    {
      // Uses the same general code block resource as the first step of GetCodeBlockXmlDescription,
      // but loads it directly without any merging.
      string blockGeneralPropertyFileName =
        "Siemens.Simatic.PlcLanguages.BlockLogic._Resource._PropertyEditor.Simatic-Lang-Property-CodeBlock-General.xml";

      // Try to load pvc description from the embedded manifest
      var document = new SecureXmlDocument();
      using (Stream xmlStream = BlockLogicResource.Assembly.GetManifestResourceStream(blockGeneralPropertyFileName))
      {
        // If the resource is missing, the method returns an empty document rather than null, so
        // callers always get an object back.
        if (xmlStream != null)
        {
          document.Load(xmlStream);
        }
      }
      return document;
    }

    public static XmlDocument GetUdtPvcXmlDescription(IUserDataType userDataType)
    {
      // Unlike blocks, a UDT gets no IsSupported check of its own and no placeholder: only a
      // missing core object or an unsupported PLC leads to null.
      if (IsUnsupportedPlc(userDataType))
      {
        return null;
      }

      return GetUserDatatypeXmlDescription(userDataType);
    }

    /// <summary>
    /// This method adds callbacks to the dictionary for block based values(e.g. Usage, UnitNumber, DBNumber).
    /// </summary>
    /// <param name="block">The block to <see cref="IBlockBase" />.</param>
    /// <param name="uiWorkingContext">The working context of UI.</param>
    /// <param name="callbackHandler">A reference to the dictionary to <see cref="IDictionary{TKey,TValue}" />.</param>
    /// <param name="isReadOnly">New parameter to get the read only information.</param>
    public static void GetPvcCallbackHandler(IBlockBase block, IWorkingContext uiWorkingContext,
      ref IDictionary<string, object> callbackHandler, bool isReadOnly = false)
    {
      // A missing block or core object clears the caller's reference, even when a dictionary was
      // passed in, so the caller sees null and not stale handlers.
      if (block?.CoreObject == null)
      {
        callbackHandler = null;
        return;
      }

      // The protection, trigger, ProDiag and extender entries are added only when the dictionary
      // is created here. A dictionary passed in receives only the replacements below and the unit
      // code element entries.
      if (callbackHandler == null)
      {
        callbackHandler = new PEDictionary<string, object>();

        callbackHandler.Add("ProtectionDialogHandler", new CallbackHandler(uiWorkingContext, block));

        if (block.PLC.IsPlusPLC)
        {
          string subtype = block.Subtype;
          // Triggercontrol dialog only for HWIP and HwIEx
          if (subtype == "OB.HWProcessInterrupt" ||
              subtype == "OB.HWProcessInterruptExtended")
          {
            // The exact subtype test covers only the two plain subtype strings, and only on a Plus
            // PLC; other interrupt OBs get no trigger-control callback.
            callbackHandler.Add("CreateTriggerControl", new CallbackHandler(uiWorkingContext, block));
          }
        }

        var dataBlock = block as IDataBlock;
        if (dataBlock != null)
        {
          // Uses the same two conditions that make GetDataBlockXmlDescription merge the ProDiag
          // page, so a page built from that XML finds its "PDiagTarget" view.
          if (ShouldProDiagBeShownInPropertyPage(dataBlock) || IsAssignedSupervisionFbManagedOnDataBlockLevel(dataBlock))
          {
            // The view is loaded by name through the UI working context and receives the block and
            // the read-only flag as its payload before it is stored.
            var proDiagView = ((IWorkingContextDlcFacade)WorkingContextExtensionFacade.Instance).LoadDlc<IView>(
              uiWorkingContext,
              "Siemens.Simatic.Lang.ProDiagSv.UI.AssignedProDiagFbExtension.InstanceDBPropertyPageAttributeExtension");
            var userControlPayload = new UserControlPayload(block, isReadOnly);
            proDiagView.SetPayload(userControlPayload);
            callbackHandler.Add("PDiagTarget", proDiagView);
          }
        }

        bool isPresent;
        // An empty service id means this block's language adds no extender. isPresent is not used
        // here; only the id decides.
        string serviceId = InternalUtilities.GetLanguageService<ICompilerDescriptionService>(block)
          .GetLanguageServiceId(block, "Siemens.Simatic.PlcLanguages.BlockLogic.IIECPLPvcContentExtender",
            out isPresent);
        if (!string.IsNullOrEmpty(serviceId))
        {
          // The extender is loaded through the block's core object, unlike the unit-code-element
          // extender, which is loaded through the UI working context.
          var dlc = block.CoreObject.LoadDlc<IIECPLPvcContentExtender>(serviceId);
          var dic = dlc.GetCallbackProvider(block, uiWorkingContext);
          if (dic != null)
          {
            foreach (var item in dic)
            {
              // The indexer is used so extender entries replace any key already set above, such as
              // "ProtectionDialogHandler", instead of throwing on a duplicate.
              callbackHandler[item.Key] = item.Value;
            }
          }
        }
      }

      // Overload the callbackHandler with own implementation
      if (callbackHandler.ContainsKey("NumericUpDownHandler"))
      {
        callbackHandler.Remove("NumericUpDownHandler");
      }
      // Removing the key first keeps this Add from failing when the caller's dictionary, or an
      // extender, already supplied a "NumericUpDownHandler". This object then replaces that one.
      callbackHandler.Add("NumericUpDownHandler", new CallbackHandler(uiWorkingContext, block));

      // Overload the callbackHandler with own implementations
      if (callbackHandler.ContainsKey("WriteProtectionCheckBoxHandler"))
      {
        callbackHandler.Remove("WriteProtectionCheckBoxHandler");
      }
      if (callbackHandler.ContainsKey("WriteProtectionPasswordButtonHandler"))
      {
        callbackHandler.Remove("WriteProtectionPasswordButtonHandler");
      }
      if (callbackHandler.ContainsKey("CopyProtectionHandler"))
      {
        callbackHandler.Remove("CopyProtectionHandler");
      }
      // Both write-protection keys, like "CopyProtectionHandler" below, are removed first, so the
      // handlers from this class always replace any supplied earlier.
      callbackHandler.Add("WriteProtectionCheckBoxHandler", new WriteProtectionCallbackHandler(
        uiWorkingContext, block));
      callbackHandler.Add("WriteProtectionPasswordButtonHandler", new WriteProtectionCallbackHandler(
        uiWorkingContext, block));
      // protection
      callbackHandler.Add("CopyProtectionHandler", new CallbackHandler(uiWorkingContext, block));

      // Runs last and writes by indexer, so unit-code-element entries override every key set
      // before, including the replacements just added.
      AddUnitCodeElementCallBackHandler(block, uiWorkingContext, ref callbackHandler);
    }

    /// <summary>
    /// This method adds callbacks to the dictionary for UDT based values(e.g. DBNumber).
    /// </summary>
    /// <param name="userDataType">The userDataType to <see cref="IUserDataType"/>.</param>
    /// <param name="uiWorkingContext">The working context of UI.</param>
    /// <param name="callBackHandler">A reference to the dictionary to <see cref="IDictionary{TKey,TValue}"/>.</param>
    public static void GetUdtPvcCallbackHandler(IUserDataType userDataType, IWorkingContext uiWorkingContext,
      ref IDictionary<string, object> callBackHandler)
    {
      // Same contract as for blocks: with no UDT or core object, the caller's reference becomes
      // null.
      if (userDataType?.CoreObject == null)
      {
        callBackHandler = null;
        return;
      }

      if (callBackHandler == null)
      {
        // A UDT gets no protection, trigger, ProDiag or extender entries; a new dictionary starts
        // empty apart from the two steps below.
        callBackHandler = new PEDictionary<string, object>();
      }

      // Overload the callbackHandler with own implementation
      if (callBackHandler.ContainsKey("NumericUpDownHandler"))
      {
        callBackHandler.Remove("NumericUpDownHandler");
      }
      // Remove-then-add, as in GetPvcCallbackHandler, so this handler replaces one already in a
      // dictionary passed in.
      callBackHandler.Add("NumericUpDownHandler", new CallbackHandler(uiWorkingContext, userDataType));

      // Added last, so unit-code-element entries can overwrite "NumericUpDownHandler".
      AddUnitCodeElementCallBackHandler(userDataType, uiWorkingContext, ref callBackHandler);
    }

    #endregion

    #region AttributePvcExtender extensions

    private static void AddUnitCodeElementCallBackHandler(IIECPLObject iecplObject, IWorkingContext uiWorkingContext,
      ref IDictionary<string, object> callBackHandlerDictionary)
    {
      // TryLoadDlc is used, so if the extender cannot be loaded, extender is null and the
      // dictionary is left unchanged.
      IIECPLPvcContentExtender extender =
        ((IWorkingContextDlcFacade)WorkingContextExtensionFacade.Instance).TryLoadDlc<IIECPLPvcContentExtender>(
          uiWorkingContext, "Siemens.Simatic.Lang.ProgUnit.UI.PvcExtender.UnitCodeElementPvcContentExtender");
      // If there is no extender or it offers no callbacks, callBackProvider is null and nothing is
      // added.
      var callBackProvider = extender?.GetCallbackProvider(iecplObject, uiWorkingContext);
      if (callBackProvider != null)
      {
        foreach (var item in callBackProvider)
        {
          // Writes by indexer, so an entry with an existing key replaces the earlier value rather
          // than throwing.
          callBackHandlerDictionary[item.Key] = item.Value;
        }
      }
    }

    private static void MergeUnitCodeElementXmlDescription(IIECPLObject iecplObject, XmlMerger xmlMerger)
    {
      // The extender is found through the object's own DLC locator, not a UI working context, so
      // this path needs no working context.
      IIECPLPvcContentExtender extender = iecplObject.DlcLocater()
        .TryLoadDlc<IIECPLPvcContentExtender>(
          "Siemens.Simatic.Lang.ProgUnit.UI.PvcExtender.UnitCodeElementPvcContentExtender");
      // The type pattern also filters out null: nothing is merged unless the extender returns a
      // Stream.
      if (extender?.ExtendPvcContentDescription(iecplObject) is Stream pvcExtensionStream)
      {
        xmlMerger.MergeXmlStream(pvcExtensionStream);
      }
    }

    #endregion

    #region Private Methods

    /// <summary>
    /// Builds the code block description as a fixed sequence of merges: general page, language or
    /// OB extras, information, time stamps, compilation, simulation, library conformance,
    /// protection, attributes, OB extras, extender content. Most steps are guarded by PLC or block
    /// conditions. Only IOException and XmlException are turned into null; other exceptions, such
    /// as the BlockLogicException for a failed extender load, reach the caller.
    /// </summary>
    private static XmlDocument GetCodeBlockXmlDescription(ICodeBlock block)
    {
      try
      {
        bool isPlus = block.PLC.IsPlusPLC;

        // The feature set is read once and reused for the simulation, copy protection, low latency
        // and bumpless download choices below.
        var plcFeatureSet = block.PLC.GetFeatureSet<IInternalFeatureSet>();

        string subtype = block.Subtype;
        var merger = new XmlMerger
        {
          EmbeddedXml = true,
          Caller = "PvcContentDescriptionFactory"
        };

        string GeneralXmlFileName =
          "Siemens.Simatic.PlcLanguages.BlockLogic._Resource._PropertyEditor.Simatic-Lang-Property-CodeBlock-General.xml";
        // OBs on a Plus PLC start from their own general resource; every other block starts from
        // the common code block one.
        if (isPlus && block.Blocktype == BlockClass.OB)
        {
          GeneralXmlFileName =
            "Siemens.Simatic.PlcLanguages.BlockLogic._Resource._PropertyEditor.Simatic-Lang-Property-PlusCodeBlock-OB-General.xml";
        }

        // Load must come before any MergeXmlFile call, because it supplies the base document that
        // later resources are merged into.
        merger.Load(GeneralXmlFileName, string.Empty, "mstns", string.Empty);
        // These two entries map the element names TreeNode and Page to parent paths in the base
        // document. The merges that follow rely on them, so they must be registered right after
        // Load.
        merger.MergeNodes.Add("TreeNode", "/mstns:PropertiesDialogData/mstns:PropertiesDialogs/mstns:TreeHierarchy");
        merger.MergeNodes.Add("Page", "/mstns:PropertiesDialogData/mstns:PropertiesDialogs");

        string xmlFileName;
        bool isPresent;
        // This is the head of an else-if chain. A Plus OB never reaches the GRAPH or PRODIAG
        // branches below, even if its language would match them.
        if (isPlus && block.Blocktype == BlockClass.OB)
        {
          var onlineOb = (IOnlinePlusCodeBlock)block;
          // OBData may be null, which leaves obType null and skips the PIP merge.
          var obType = (IOBTypeInternal)onlineOb.OBData?.OBType;
          // PIP only exists with this flag
          if (obType != null && obType.PipSupported)
          {
            // Synchronous cycle OBs choose by safety kind: a failsafe block gets the NoSFC
            // resource and all others get the SFC one. Other PIP-capable OBs get the plain PIP
            // resource.
            if (StringDefs.OBSubtypes.EqualsSynchronousCycle(subtype))
            {
              xmlFileName =
                IsFailsafeBlock(block)
                  ? "Siemens.Simatic.PlcLanguages.BlockLogic._Resource._PropertyEditor.Simatic-Lang-Property-PlusCodeBlock-OB-PIP-NoSFC.xml"
                  : "Siemens.Simatic.PlcLanguages.BlockLogic._Resource._PropertyEditor.Simatic-Lang-Property-PlusCodeBlock-OB-PIP-SFC.xml";
            }
            else
            {
              xmlFileName =
                "Siemens.Simatic.PlcLanguages.BlockLogic._Resource._PropertyEditor.Simatic-Lang-Property-PlusCodeBlock-OB-PIP.xml";
            }

            merger.MergeXmlFile(xmlFileName);
          }
        }
        else if (block.Language == ProgrammingLanguage.GRAPH ||
                 block.Language == ProgrammingLanguage.GRAPH_Failsafe)
        {
          // Both GRAPH kinds get the GRAPH general resource. GRAPH_Failsafe then gets a second
          // resource merged on top of it.
          xmlFileName =
            "Siemens.Simatic.PlcLanguages.BlockLogic._Resource._PropertyEditor.Simatic-Lang-Property-CodeBlock-General-GRAPH.xml";
          merger.MergeXmlFile(xmlFileName);
          if (block.Language == ProgrammingLanguage.GRAPH_Failsafe)
          {
            xmlFileName =
              "Siemens.Simatic.PlcLanguages.BlockLogic._Resource._PropertyEditor.Simatic-Lang-Property-PlusCodeBlock-General-GRAPH.xml";
            merger.MergeXmlFile(xmlFileName);
          }
        }
        else if (block.Language == ProgrammingLanguage.PRODIAG &&
                 block.PLC.IsProDiagAvailableOnTarget() &&
                 block.CoreObject.IsProDiagVersionAvailable("V2.0"))
        {
          // The ProDiag general resource needs three things at once: the language is PRODIAG, the
          // target offers ProDiag, and version "V2.0" is available for the core object.
          xmlFileName =
            "Siemens.Simatic.PlcLanguages.BlockLogic._Resource._PropertyEditor.Simatic-Lang-Property-PlusCodeBlock-General-PRODIAG.xml";
          merger.MergeXmlFile(xmlFileName);
        }

        // Marks the description with the failsafe icon for FAILSAFE_PLAIN and
        // FAILSAFE_SAFETY_PROGRAM blocks.
        if (IsFailsafeBlock(block))
        {
          merger.AddFailsafeIconToPropertyViewControl();
        }

        // OBs never get the unit-code-element sections, even when they carry a unit code element.
        if (block.UnitCodeElement != null && block.Blocktype != BlockClass.OB)
        {
          MergeUnitCodeElementXmlDescription(block, merger);
        }

        xmlFileName =
          "Siemens.Simatic.PlcLanguages.BlockLogic._Resource._PropertyEditor.Simatic-Lang-Property-CodeBlock-Information.xml";
        merger.MergeXmlFile(xmlFileName);

        // if PRODIAG block merge information
        if (block.Language == ProgrammingLanguage.PRODIAG &&
            block.PLC.IsProDiagAvailableOnTarget())
        {
          // Unlike the ProDiag general page above, this information page needs only the PRODIAG
          // language and target support, not the "V2.0" version check.
          xmlFileName =
            "Siemens.Simatic.PlcLanguages.BlockLogic._Resource._PropertyEditor.Simatic-Lang-Property-CodeBlock-Information-PRODIAG.xml";
          merger.MergeXmlFile(xmlFileName);
        }

        xmlFileName =
          "Siemens.Simatic.PlcLanguages.BlockLogic._Resource._PropertyEditor.Simatic-Lang-Property-CodeBlock-TimeStamps.xml";
        merger.MergeXmlFile(xmlFileName);

        xmlFileName =
          "Siemens.Simatic.PlcLanguages.BlockLogic._Resource._PropertyEditor.Simatic-Lang-Property-CodeBlock-Compilation.xml";
        // Plus PLCs replace the compilation resource; only one of the two is merged.
        if (isPlus)
        {
          xmlFileName =
            "Siemens.Simatic.PlcLanguages.BlockLogic._Resource._PropertyEditor.Simatic-Lang-Property-PlusCodeBlock-Compilation.xml";
        }
        merger.MergeXmlFile(xmlFileName);

        // Simulation and Virtual PLC
        if (isPlus)
        {
          // On Plus PLCs exactly one simulation resource is merged: the variant with virtual PLC
          // when VPlc binaries are supported, otherwise the plain one.
          if (plcFeatureSet.IsVPlcBinarySupported())
          {
            xmlFileName =
              "Siemens.Simatic.PlcLanguages.BlockLogic._Resource._PropertyEditor.Simatic-Lang-Property-CodeBlock-SimulationAndVirtualPlc.xml";
            merger.MergeXmlFile(xmlFileName);
          }
          else
          {
            xmlFileName =
              "Siemens.Simatic.PlcLanguages.BlockLogic._Resource._PropertyEditor.Simatic-Lang-Property-CodeBlock-Simulation.xml";
            merger.MergeXmlFile(xmlFileName);
          }
        }

        // The library conformance page needs a core object type that LibraryTypeHelper enables,
        // and is left out for know-how-protected blocks.
        if (LibraryTypeHelper.EnabledCoreObjectType(block.CoreObject) &&
            block.Kind != BlockKind.KNOWLEDGE_PROTECT)
        {
          xmlFileName =
            "Siemens.Simatic.PlcLanguages.BlockLogic._Resource._PropertyEditor.Simatic-Lang-Property-CodeBlock-LibraryConformance.xml";
          merger.MergeXmlFile(xmlFileName);
        }

        xmlFileName =
          "Siemens.Simatic.PlcLanguages.BlockLogic._Resource._PropertyEditor.Simatic-Lang-Property-CodeBlock-Protection.xml";
        merger.MergeXmlFile(xmlFileName);

        // Write protection
        xmlFileName =
          "Siemens.Simatic.PlcLanguages.BlockLogic._Resource._PropertyEditor.Simatic-Lang-Property-CodeBlock-WriteProtection.xml";
        merger.MergeXmlFile(xmlFileName);

        // Copy Protection
        if (isPlus)
        {
          // Copy protection has three levels, checked in order: dynamic binding with password,
          // dynamic binding alone, and otherwise the "-Sec" resource. Each Plus PLC gets exactly
          // one of them.
          if (plcFeatureSet.IsDynamicBindingWithPasswordSupported())
          {
            xmlFileName =
              "Siemens.Simatic.PlcLanguages.BlockLogic._Resource._PropertyEditor.Simatic-Lang-Property-Block-CopyProtection-Pwd.xml";
          }
          else if (plcFeatureSet.IsDynamicBindingSupported())
          {
            xmlFileName =
              "Siemens.Simatic.PlcLanguages.BlockLogic._Resource._PropertyEditor.Simatic-Lang-Property-Block-CopyProtection.xml";
          }
          else
          {
            xmlFileName =
              "Siemens.Simatic.PlcLanguages.BlockLogic._Resource._PropertyEditor.Simatic-Lang-Property-Block-CopyProtection-Sec.xml";
          }
          merger.MergeXmlFile(xmlFileName);
        }

        if (isPlus)
        {
          xmlFileName =
            "Siemens.Simatic.PlcLanguages.BlockLogic._Resource._PropertyEditor.Simatic-Lang-Property-PlusCodeBlock-Attributes.xml";
          // Picks one attributes resource by language: STL, GRAPH of either kind, BRIVOBEX
          // (library or not), CEM_Failsafe, or PRODIAG. Any other language, or a PRODIAG block
          // that misses a condition, keeps the default Plus attributes file.
          if (block.Language == ProgrammingLanguage.STL)
          {
            xmlFileName =
              "Siemens.Simatic.PlcLanguages.BlockLogic._Resource._PropertyEditor.Simatic-Lang-Property-PlusCodeBlock-Attributes-STL.xml";
          }
          else if (block.Language == ProgrammingLanguage.GRAPH ||
                   block.Language == ProgrammingLanguage.GRAPH_Failsafe)
          {
            xmlFileName =
              "Siemens.Simatic.PlcLanguages.BlockLogic._Resource._PropertyEditor.Simatic-Lang-Property-PlusCodeBlock-Attributes-GRAPH.xml";
          }
          else if (block.Language == ProgrammingLanguage.BRIVOBEX)
          {
            // A BRIVOBEX block with PlcLibraryInfo gets the library variant; without it, the plain
            // BRIVOBEX attributes.
            if (block.PlcLibraryInfo != null)
            {
              xmlFileName =
                "Siemens.Simatic.PlcLanguages.BlockLogic._Resource._PropertyEditor.Simatic-Lang-Property-PlusCodeBlock-Attributes-BRIVOBEX-Library.xml";
            }
            else
            {
              xmlFileName =
                "Siemens.Simatic.PlcLanguages.BlockLogic._Resource._PropertyEditor.Simatic-Lang-Property-PlusCodeBlock-Attributes-BRIVOBEX.xml";
            }
          }
            // CompileMode section for CEM Block
          else if (block.Language == ProgrammingLanguage.CEM_Failsafe)
          {
            xmlFileName =
              "Siemens.Simatic.PlcLanguages.BlockLogic._Resource._PropertyEditor.Simatic-Lang-Property-PlusCodeBlock-Attributes-CEM.xml";
          }
            // CompileMode section for PRODIAG block
          else if (block.Language == ProgrammingLanguage.PRODIAG &&
                   block.PLC.IsProDiagAvailableOnTarget() &&
                   block.ControllerTarget.IsInitialValueAcquisitionAvailable() &&
                   block.ControllerTarget.IsCentralTimeStampAvailable())
          {
            // Reached only when the language is PRODIAG, the target offers ProDiag, and the
            // controller target supports both initial value acquisition and central time stamps.
            xmlFileName =
              "Siemens.Simatic.PlcLanguages.BlockLogic._Resource._PropertyEditor.Simatic-Lang-Property-PlusCodeBlock-Attributes-PRODIAG.xml";
          }
          merger.MergeXmlFile(xmlFileName);

          if (block.Blocktype == BlockClass.OB)
          {
            // For Plus OBs, multicore support takes precedence: the scheduling page replaces the
            // priority page, and the priority page is used only when the OB type declares
            // HasSwEventPriority.
            var mcObInfoProvider = new MultiCore();
            // The OB type may be null when OBData is absent; both later uses check for null first.
            var obTypeExt = (IOBTypeInternal)((IOnlinePlusCodeBlock)block).OBData?.OBType;
            if (mcObInfoProvider.IsSupported(block))
            {
              xmlFileName =
                "Siemens.Simatic.PlcLanguages.BlockLogic._Resource._PropertyEditor.Simatic-Lang-Property-PlusCodeBlock-OB-Scheduling.xml";
              merger.MergeXmlFile(xmlFileName);
            }
            else if (obTypeExt != null && obTypeExt.HasSwEventPriority)
            {
              xmlFileName =
                "Siemens.Simatic.PlcLanguages.BlockLogic._Resource._PropertyEditor.Simatic-Lang-Property-CodeBlock-OB-Priority.xml";
              merger.MergeXmlFile(xmlFileName);
            }

            // The event buffer page does not depend on the scheduling and priority choice and can
            // be added next to either one.
            if (obTypeExt != null && obTypeExt.HasEventBufferRange)
            {
              xmlFileName =
                "Siemens.Simatic.PlcLanguages.BlockLogic._Resource._PropertyEditor.Simatic-Lang-Property-PlusCodeBlock-OB-EventBuffer.xml";
              merger.MergeXmlFile(xmlFileName);
            }
          }

          // Debug
          if (IsDebugSwitchAvailable())
          {
            // IsDebugSwitchAvailable returns false, so this debug attributes resource is not
            // merged.
            xmlFileName =
              "Siemens.Simatic.PlcLanguages.BlockLogic._Resource._PropertyEditor.Simatic-Lang-Property-PlusCodeBlock-Attributes-Debug.xml";
            merger.MergeXmlFile(xmlFileName);
          }

          if (block.Language == ProgrammingLanguage.STL)
          {
            // STL blocks on Plus PLCs get the register passing page in addition to the STL
            // attributes page chosen above.
            xmlFileName =
              "Siemens.Simatic.PlcLanguages.BlockLogic._Resource._PropertyEditor.Simatic-Lang-Property-PlusCodeBlock-Attributes-RegisterPassing.xml";
            merger.MergeXmlFile(xmlFileName);
          }

          // On a Plus PLC, FBs get the FB attributes page only when the PLC's scope is
          // ADVANCED_CONTROLLER.
          if (block.Blocktype == BlockClass.FB &&
              block.PLC.PlcScope == PlcScope.ADVANCED_CONTROLLER)
          {
            xmlFileName =
              "Siemens.Simatic.PlcLanguages.BlockLogic._Resource._PropertyEditor.Simatic-Lang-Property-CodeBlock-Attributes-FB.xml";
            merger.MergeXmlFile(xmlFileName);
          }

          // Retentivity for Plus FBs also depends on the global feature switch in BlockUtil.
          if (block.Blocktype == BlockClass.FB && BlockUtil.IsRetentivityFeatureEnabled())
          {
            xmlFileName =
              "Siemens.Simatic.PlcLanguages.BlockLogic._Resource._PropertyEditor.Simatic-Lang-Property-Retentivity.xml";
            merger.MergeXmlFile(xmlFileName);
          }
        }
        else
        {
          // The non-Plus path uses the same language choice with the non-Plus resources. It has no
          // CEM or PRODIAG variant; those languages keep the default file.
          xmlFileName =
            "Siemens.Simatic.PlcLanguages.BlockLogic._Resource._PropertyEditor.Simatic-Lang-Property-CodeBlock-Attributes.xml";
          if (block.Language == ProgrammingLanguage.STL)
          {
            xmlFileName =
              "Siemens.Simatic.PlcLanguages.BlockLogic._Resource._PropertyEditor.Simatic-Lang-Property-CodeBlock-Attributes-STL.xml";
          }
          else if (block.Language == ProgrammingLanguage.GRAPH ||
                   block.Language == ProgrammingLanguage.GRAPH_Failsafe)
          {
            xmlFileName =
              "Siemens.Simatic.PlcLanguages.BlockLogic._Resource._PropertyEditor.Simatic-Lang-Property-CodeBlock-Attributes-GRAPH.xml";
          }
          else if (block.Language == ProgrammingLanguage.BRIVOBEX)
          {
            if (block.PlcLibraryInfo != null)
            {
              xmlFileName =
                "Siemens.Simatic.PlcLanguages.BlockLogic._Resource._PropertyEditor.Simatic-Lang-Property-CodeBlock-Attributes-BRIVOBEX-Library.xml";
            }
            else
            {
              xmlFileName =
                "Siemens.Simatic.PlcLanguages.BlockLogic._Resource._PropertyEditor.Simatic-Lang-Property-CodeBlock-Attributes-BRIVOBEX.xml";
            }
          }

          merger.MergeXmlFile(xmlFileName);

          // Every non-Plus OB gets the priority page, without the OB type checks used on Plus
          // PLCs.
          if (block.Blocktype == BlockClass.OB)
          {
            xmlFileName =
              "Siemens.Simatic.PlcLanguages.BlockLogic._Resource._PropertyEditor.Simatic-Lang-Property-CodeBlock-OB-Priority.xml";
            merger.MergeXmlFile(xmlFileName);
          }

          // Non-Plus FBs get the FB attributes page unless they are written in GRAPH of either
          // kind.
          if (block.Blocktype == BlockClass.FB &&
              (block.Language != ProgrammingLanguage.GRAPH &&
               block.Language != ProgrammingLanguage.GRAPH_Failsafe))
          {
            xmlFileName =
              "Siemens.Simatic.PlcLanguages.BlockLogic._Resource._PropertyEditor.Simatic-Lang-Property-CodeBlock-Attributes-FB.xml";
            merger.MergeXmlFile(xmlFileName);
          }
        }

        // User-defined attributes are offered only for FCs and FBs.
        if (block.Blocktype == BlockClass.FC ||
            block.Blocktype == BlockClass.FB)
        {
          xmlFileName =
            "Siemens.Simatic.PlcLanguages.BlockLogic._Resource._PropertyEditor.Simatic-Lang-Property-User-Defined-Attributes.xml";
          merger.MergeXmlFile(xmlFileName);
        }

        // The jitter reduction page depends only on the PLC's low latency support, not on the
        // block kind.
        if (plcFeatureSet.IsLowLatencySupported())
        {
          xmlFileName =
            "Siemens.Simatic.PlcLanguages.BlockLogic._Resource._PropertyEditor.Simatic-Lang-Property-Block-JitterReduction.xml";
          merger.MergeXmlFile(xmlFileName);
        }

        if (block.Blocktype == BlockClass.OB)
        {
          // The time-base variant comes from the PLC's edit attributes. A resolution of 0 selects
          // the millisecond resource and any other value selects the microsecond one. If the edit
          // attributes are not IMDDPlusServiceEdit, no cyclic interrupt page is merged.
          if (StringDefs.OBSubtypes.EqualsCyclicInterrupt(subtype))
          {
            var mddPlus = block.PLC.MDD.EditAttributes as IMDDPlusServiceEdit;
            if (mddPlus != null)
            {
              if (mddPlus.CyclicInterruptResolution == 0)
              {
                xmlFileName =
                  "Siemens.Simatic.PlcLanguages.BlockLogic._Resource._PropertyEditor.Simatic-Lang-Property-PlusCodeBlock-OB-Cyclic-Interrupt-Ms.xml";
              }
              else
              {
                xmlFileName =
                  "Siemens.Simatic.PlcLanguages.BlockLogic._Resource._PropertyEditor.Simatic-Lang-Property-PlusCodeBlock-OB-Cyclic-Interrupt-Us.xml";
              }
              merger.MergeXmlFile(xmlFileName);
            }
          }
          else if (subtype.StartsWith("OB.HWProcessInterrupt") ||
                   subtype.StartsWith("OB.HWProcessInterruptExtended"))
          {
            // The first prefix test already matches subtypes starting with
            // "OB.HWProcessInterruptExtended". Both interrupt kinds, and any longer subtype with
            // that prefix, get the trigger page, on any PLC.
            xmlFileName =
              "Siemens.Simatic.PlcLanguages.BlockLogic._Resource._PropertyEditor.Simatic-Lang-Property-PlusCodeBlock-OB-Trigger.xml";
            merger.MergeXmlFile(xmlFileName);
          }
          else if (subtype.StartsWith("OB.TimeOfDay"))
          {
            // Time-of-day OBs get this page on any PLC; the synchronous cycle and transformation
            // pages below are limited to Plus PLCs.
            xmlFileName =
              "Siemens.Simatic.PlcLanguages.BlockLogic._Resource._PropertyEditor.Simatic-Lang-Property-CodeBlock-OB-TimeOfDay.xml";
            merger.MergeXmlFile(xmlFileName);
          }
          else if (isPlus && subtype.StartsWith("OB.SynchronousCycle"))
          {
            xmlFileName =
              "Siemens.Simatic.PlcLanguages.BlockLogic._Resource._PropertyEditor.Simatic-Lang-Property-PlusCodeBlock-OB-Synchronous-Cycle.xml";
            merger.MergeXmlFile(xmlFileName);
          }
          else if (isPlus && subtype.StartsWith("OB.Transformation"))
          {
            // Transformation OBs on Plus PLCs get the DB number page.
            xmlFileName =
              "Siemens.Simatic.PlcLanguages.BlockLogic._Resource._PropertyEditor.Simatic-Lang-Property-PlusCodeBlock-OB-DBNumber.xml";
            merger.MergeXmlFile(xmlFileName);
          }
        }

        // Passes false as the second argument, as every bumpless download check in this class
        // does.
        if (plcFeatureSet.IsBumplessDownloadSupported(block, false))
        {
          xmlFileName =
            "Siemens.Simatic.PlcLanguages.BlockLogic._Resource._PropertyEditor.Simatic-Lang-Property-Block-BumplessDownload.xml";
          merger.MergeXmlFile(xmlFileName);
        }
        // The compiler description service is obtained by casting the block to
        // ILanguageServiceProvider. The data block builder reaches the same service through the
        // DLC locator.
        string serviceId = ((block as PLInterface.ILanguageServiceProvider)
          .GetLanguageService(typeof(ICompilerDescriptionService))
          as ICompilerDescriptionService
        ).GetLanguageServiceId(block, "Siemens.Simatic.PlcLanguages.BlockLogic.IIECPLPvcContentExtender", out isPresent);
        // An empty id means no extender contributes to this block; isPresent is not read.
        if (!string.IsNullOrEmpty(serviceId))
        {
          var dlc = block.CoreObject.GetWorkingContext().DlcManager.Load(serviceId) as IIECPLPvcContentExtender;
          if (dlc == null)
          {
            // A service id that cannot be loaded as an extender stops the build. This exception is
            // not one of the two caught below, so it reaches the caller.
            throw new BlockLogicException("PvcContentDescriptionFactory - The dlc with service id " + serviceId +
                                          " could not be loaded");
          }
          Stream xmlDescriptionStream = dlc.ExtendPvcContentDescription(block);
          if (xmlDescriptionStream != null)
          {
            // Takes a snapshot of the merged XML before the extension is applied. Comparing
            // against the description after the merge would find every extension section in both
            // documents and always report a clash.
            var oldXmlDoc = new SecureXmlDocument();
            oldXmlDoc.LoadXml(merger.Xml);
            // The merger returns the merged extension content, which is compared page by page
            // against the snapshot.
            var sectionList = merger.MergeXmlStream(xmlDescriptionStream);
            // A non-empty result names the first section that the extension defines again on a
            // page that already had it, for example "Info (Page: General)"; that is treated as an
            // error.
            string invalidSection = CheckExtendedXml(oldXmlDoc, sectionList);
            if (!string.IsNullOrEmpty(invalidSection))
            {
              throw new BlockLogicException("PvcContentDescriptionFactory - For block '" + block.Name +
                                            "' the following section has been defined multiply: " + invalidSection);
            }
          }
        }

        if (block.Blocktype == BlockClass.OB &&
            block.PLC.PlcScope == PlcScope.ADVANCED_CONTROLLER)
        {
          // Runs after the extender merge, so the tooltip swap sees the fully merged description.
          merger.UpdateTooltips(s_OBTooltipMapping1500);
        }

        // Parses the merger's final XML text into a new SecureXmlDocument; an XmlException here
        // becomes a null result.
        XmlDocument result = new SecureXmlDocument();
        result.LoadXml(merger.Xml);
        return result;
      }
      catch (IOException)
      {
        return null;
      }
      catch (XmlException)
      {
        return null;
      }
    }
    /// <summary>
    /// Indicates whether the given block is failsafe or not.
    /// </summary>
    /// <param name="block">The block.</param>
    /// <returns>true in case <paramref name="block"/> is either <c>FailsafePlain</c> or <c>FailsafeSafetyProgram</c>, false in any other case.</returns>
    private static bool IsFailsafeBlock(IIECPLObject block)
    {
      // Only these two kinds count as failsafe here. Other kinds, including KNOWLEDGE_PROTECT,
      // return false.
      return block.Kind == BlockKind.FAILSAFE_PLAIN ||
             block.Kind == BlockKind.FAILSAFE_SAFETY_PROGRAM;
    }

    /// <summary>
    /// Builds the data block description in the same merge style as code blocks, choosing resources
    /// by target context, online state and DB type, and applying the same extender check.
    /// TargetContext, PLC and the feature set are read before the try, so errors from them are not
    /// turned into null.
    /// </summary>
    private static XmlDocument GetDataBlockXmlDescription(IDataBlock block)
    {
      // isClassic is true only when TargetContext is exactly "PlusCode"; in that case the Plus*
      // data block resources are chosen below.
      bool isClassic = block.TargetContext == "PlusCode";
      // Online state depends only on the block type implementing IOnlineBlock.
      bool isOnline = block is IOnlineBlock;

      var plcFeatureSet = block.PLC.GetFeatureSet<IInternalFeatureSet>();

      try
      {
        // Read once and reused by the array DB, attributes, retentivity and user-defined-attribute
        // choices.
        DatablockType dataBlockType = block.DatablockType.Type;

        var merger = new XmlMerger
        {
          EmbeddedXml = true,
          Caller = "PvcContentDescriptionFactory"
        };

        string xmlFileName =
          "Siemens.Simatic.PlcLanguages.BlockLogic._Resource._PropertyEditor.Simatic-Lang-Property-DataBlock-General.xml";

        merger.Load(xmlFileName, string.Empty, "mstns", string.Empty);
        merger.MergeNodes.Add("TreeNode", "/mstns:PropertiesDialogData/mstns:PropertiesDialogs/mstns:TreeHierarchy");
        merger.MergeNodes.Add("Page", "/mstns:PropertiesDialogData/mstns:PropertiesDialogs");

        if (IsFailsafeBlock(block))
        {
          merger.AddFailsafeIconToPropertyViewControl();
        }

        // Unlike code blocks, no block type is excluded; any data block with a unit code element
        // gets its sections.
        if (block.UnitCodeElement != null)
        {
          MergeUnitCodeElementXmlDescription(block, merger);
        }

        xmlFileName =
          "Siemens.Simatic.PlcLanguages.BlockLogic._Resource._PropertyEditor.Simatic-Lang-Property-CodeBlock-Information.xml";
        merger.MergeXmlFile(xmlFileName);

        // Array DBs get their extra page only when isClassic is true.
        if (isClassic && dataBlockType == DatablockType.ARRAY_DB)
        {
          xmlFileName =
            "Siemens.Simatic.PlcLanguages.BlockLogic._Resource._PropertyEditor.Simatic-Lang-Property-PlusDataBlock-ArrayDB.xml";
          merger.MergeXmlFile(xmlFileName);
        }

        xmlFileName =
          "Siemens.Simatic.PlcLanguages.BlockLogic._Resource._PropertyEditor.Simatic-Lang-Property-DataBlock-TimeStamps.xml";
        // Online blocks whose TargetContext is not "PlusCode" use the ClassicOnline time stamp
        // resource; all others keep the default.
        if (isOnline && !isClassic)
        {
          xmlFileName =
            "Siemens.Simatic.PlcLanguages.BlockLogic._Resource._PropertyEditor.Simatic-Lang-Property-DataBlock-TimeStamps-ClassicOnline.xml";
        }
        merger.MergeXmlFile(xmlFileName);

        // Compilation has four variants: online and offline for a "PlusCode" target, and online
        // and offline otherwise.
        if (isClassic)
        {
          if (isOnline)
          {
            xmlFileName =
              "Siemens.Simatic.PlcLanguages.BlockLogic._Resource._PropertyEditor.Simatic-Lang-Property-PlusDataBlock-Compilation-Online.xml";
          }
          else
          {
            xmlFileName =
              "Siemens.Simatic.PlcLanguages.BlockLogic._Resource._PropertyEditor.Simatic-Lang-Property-PlusDataBlock-Compilation.xml";
          }
        }
        else if (isOnline) // Classic db online show different properties
        {
          xmlFileName =
            "Siemens.Simatic.PlcLanguages.BlockLogic._Resource._PropertyEditor.Simatic-Lang-Property-DataBlock-Compilation-Online.xml";
        }
        else
        {
          xmlFileName =
            "Siemens.Simatic.PlcLanguages.BlockLogic._Resource._PropertyEditor.Simatic-Lang-Property-DataBlock-Compilation.xml";
        }
        merger.MergeXmlFile(xmlFileName);

        xmlFileName =
          "Siemens.Simatic.PlcLanguages.BlockLogic._Resource._PropertyEditor.Simatic-Lang-Property-DataBlock-Protection.xml";
        merger.MergeXmlFile(xmlFileName);

        if (isClassic)
        {
          xmlFileName =
            "Siemens.Simatic.PlcLanguages.BlockLogic._Resource._PropertyEditor.Simatic-Lang-Property-PlusDataBlock-Attributes.xml";
          // Instance DBs and safety program instance DBs share the IDB attributes resource; every
          // other DB type keeps the general one.
          if ((dataBlockType == DatablockType.INSTANCE) ||
            (dataBlockType == DatablockType.IDB_SafetyProgram))
          {
            xmlFileName =
              "Siemens.Simatic.PlcLanguages.BlockLogic._Resource._PropertyEditor.Simatic-Lang-Property-PlusDataBlock-IDB-Attributes.xml";
          }
          merger.MergeXmlFile(xmlFileName);
          // Retentivity
          if (BlockUtil.IsRetentivityFeatureEnabled())
          {
            // Retentivity is considered only for "PlusCode" targets with the feature switch on,
            // and MergeRetentivityXML then filters by DB type.
            MergeRetentivityXML(merger, dataBlockType);
          }
        }
        else
        {
          xmlFileName =
            "Siemens.Simatic.PlcLanguages.BlockLogic._Resource._PropertyEditor.Simatic-Lang-Property-DataBlock-Attributes.xml";
          if ((dataBlockType == DatablockType.INSTANCE) ||
            (dataBlockType == DatablockType.IDB_SafetyProgram))
          {
            xmlFileName =
              "Siemens.Simatic.PlcLanguages.BlockLogic._Resource._PropertyEditor.Simatic-Lang-Property-DataBlock-IDB-Attributes.xml";
          }
          merger.MergeXmlFile(xmlFileName);
        }

        // Uses the same two conditions as the "PDiagTarget" callback in GetPvcCallbackHandler, so
        // the page and its view appear together.
        if (ShouldProDiagBeShownInPropertyPage(block) || IsAssignedSupervisionFbManagedOnDataBlockLevel(block))
        {
          xmlFileName = "Siemens.Simatic.PlcLanguages.BlockLogic._Resource._PropertyEditor.Simatic-Lang-Property-Block-ProDiag.xml";
          merger.MergeXmlFile(xmlFileName);
        }

        // Only plain INSTANCE DBs get user-defined attributes; IDB_SafetyProgram and failsafe
        // instances do not.
        if (dataBlockType == DatablockType.INSTANCE)
        {
          xmlFileName =
            "Siemens.Simatic.PlcLanguages.BlockLogic._Resource._PropertyEditor.Simatic-Lang-Property-User-Defined-Attributes.xml";
          merger.MergeXmlFile(xmlFileName);
        }

        if (plcFeatureSet.IsLowLatencySupported())
        {
          xmlFileName =
            "Siemens.Simatic.PlcLanguages.BlockLogic._Resource._PropertyEditor.Simatic-Lang-Property-Block-JitterReduction.xml";
          merger.MergeXmlFile(xmlFileName);
        }

        if (plcFeatureSet.IsBumplessDownloadSupported(block, false))
        {
          xmlFileName =
            "Siemens.Simatic.PlcLanguages.BlockLogic._Resource._PropertyEditor.Simatic-Lang-Property-Block-BumplessDownload.xml";
          merger.MergeXmlFile(xmlFileName);
        }
        bool isPresent;
        // The compiler description service is found through the block's DLC locator, unlike the
        // code block path, but the id and extender handling that follow are the same.
        var serviceId = block.DlcLocater().GetCommonService<ICompilerDescriptionService>()
          .GetLanguageServiceId(block, "Siemens.Simatic.PlcLanguages.BlockLogic.IIECPLPvcContentExtender",
            out isPresent);
        if (!string.IsNullOrEmpty(serviceId))
        {
          var dlc = block.CoreObject.GetWorkingContext().DlcManager.Load(serviceId) as IIECPLPvcContentExtender;
          if (dlc == null)
          {
            throw new BlockLogicException("PvcContentDescriptionFactory - The dlc with service id " + serviceId +
                                          " could not be loaded");
          }
          Stream xmlDescriptionStream = dlc.ExtendPvcContentDescription(block);
          if (xmlDescriptionStream != null)
          {
            // Snapshot before merging, for the same reason as in GetCodeBlockXmlDescription: the
            // duplicate check must compare against the description without the extension.
            var oldXmlDoc = new SecureXmlDocument();
            oldXmlDoc.LoadXml(merger.Xml);
            var sectionList = merger.MergeXmlStream(xmlDescriptionStream);
            string invalidSection = CheckExtendedXml(oldXmlDoc, sectionList);
            if (!string.IsNullOrEmpty(invalidSection))
            {
              throw new BlockLogicException("PvcContentDescriptionFactory - For block '" + block.Name +
                                            "' the following section has been defined multiply: " + invalidSection);
            }
          }
        }

        // The final XML text is reparsed into a new SecureXmlDocument and returned.
        XmlDocument result = new SecureXmlDocument();
        result.LoadXml(merger.Xml);
        return result;
      }
      catch (IOException)
      {
        return null;
      }
      catch (XmlException)
      {
        return null;
      }
    }

    /// <summary>
    /// Adds the retentivity page for the DB types listed below and does nothing for any other type.
    /// </summary>
    private static void MergeRetentivityXML(XmlMerger merger, DatablockType dataBlockType)
    {
      // Rejects a null merger before the switch, so a DB type with no page does not hide a null
      // argument.
      if (merger == null)
      {
        throw new ArgumentNullException("merger");
      }
      // Only INSTANCE, ARRAY_DB and GLOBAL get the page; every other DatablockType falls through
      // without a merge.
      switch (dataBlockType)
      {
        case DatablockType.INSTANCE:
        case DatablockType.ARRAY_DB:
        case DatablockType.GLOBAL:
          {
            string xmlFileName = "Siemens.Simatic.PlcLanguages.BlockLogic._Resource._PropertyEditor.Simatic-Lang-Property-Retentivity.xml";
            merger.MergeXmlFile(xmlFileName);
            break;
          }
      }
    }

    /// <summary>
    /// Checks if the given userDataType belongs to an instance of a library udt.
    /// </summary>
    /// <param name="userDataType">The udt.</param>
    /// <returns>True if the <paramref name="userDataType"/> has a <c>CoreObject</c>, is not deleted and is not online. Additionally <paramref name="userDataType"/> need to be assignable to  <see cref="LibraryTypeHelper.EnabledCoreObjectType"/> and must have a <see cref="SWObjectData.IsInstanceOf"/> link to a <see cref="SWObjectData.UserDataType"/>; False otherwise.</returns>
    private static bool IsUserDataTypeFromUserLibrary(IUserDataType userDataType)
    {
      // A null UDT counts like a missing core object and gives false.
      ICoreObject coObj = (userDataType != null) ? userDataType.CoreObject : null;

      // Trefs, deleted objects and UDTs on an online PLC are never treated as library instances,
      // whatever their links are.
      if (coObj == null ||
          coObj.IsDeleted ||
          coObj.IsTRef ||
          userDataType.PLC.IsOnline)
        return false;

      if (!LibraryTypeHelper.EnabledCoreObjectType(coObj))
        return false;

      // Only the presence of an IsInstanceOf link decides; the linked object itself is not
      // checked.
      var instanceOfLinks = coObj.GetLinkedObject(SWObjectData.IsInstanceOf);

      return instanceOfLinks != null;
    }

    /// <summary>
    /// Builds the UDT description from one of two base resources, then adds bumpless download,
    /// unit-code-element and compilation content as their conditions allow. IO and XML errors give
    /// null.
    /// </summary>
    private static XmlDocument GetUserDatatypeXmlDescription(IUserDataType userDataType)
    {
      try
      {
        string xmlFileName =
          "Siemens.Simatic.PlcLanguages.BlockLogic._Resource._PropertyEditor.Simatic-Lang-Property-PLCDatatype.xml";
        // A UDT that is an instance of a library type starts from the FromUserLib base resource
        // instead of the plain one.
        if (IsUserDataTypeFromUserLibrary(userDataType))
        {
          xmlFileName =
          "Siemens.Simatic.PlcLanguages.BlockLogic._Resource._PropertyEditor.Simatic-Lang-Property-PLCDatatype-FromUserLib.xml";
        }

        var merger = new XmlMerger
          {
            EmbeddedXml = true,
            Caller = "PvcContentDescriptionFactory"
          };

        merger.Load(xmlFileName, string.Empty, "mstns", string.Empty);
        merger.MergeNodes.Add("TreeNode", "/mstns:PropertiesDialogData/mstns:PropertiesDialogs/mstns:TreeHierarchy");
        merger.MergeNodes.Add("Page", "/mstns:PropertiesDialogData/mstns:PropertiesDialogs");

        IInternalFeatureSet plcFeatureSet = userDataType.PLC.GetFeatureSet<IInternalFeatureSet>();
        // Passes false as the second argument, as the block builders do.
        if (plcFeatureSet.IsBumplessDownloadSupported(userDataType, false))
        {
          xmlFileName =
              "Siemens.Simatic.PlcLanguages.BlockLogic._Resource._PropertyEditor.Simatic-Lang-Property-PLCDatatype-BumplessDownload.xml";
          merger.MergeXmlFile(xmlFileName);
        }

        ISwUnitCodeElement ice = userDataType.UnitCodeElement;
        // Unit-code-element sections are merged only when the UDT's unit is not the default unit;
        // a UDT without a unit code element skips them.
        if (ice != null && !ice.Unit.IsDefaultUnit)
        {
          MergeUnitCodeElementXmlDescription(userDataType, merger);
        }

        // only show compilation information for non global library udts
        if (LibraryTypeHelper.EnabledCoreObjectType(userDataType.CoreObject) &&
            (userDataType.Kind != BlockKind.KNOWLEDGE_PROTECT))
        {
          xmlFileName =
            "Siemens.Simatic.PlcLanguages.BlockLogic._Resource._PropertyEditor.Simatic-Lang-Property-PLCDatatype-Compilation.xml";
          merger.MergeXmlFile(xmlFileName);
        }

        // The merged text is reparsed into a new SecureXmlDocument.
        var result = new SecureXmlDocument();
        result.LoadXml(merger.Xml);
        return result;
      }
      catch (IOException)
      {
        return null;
      }
      catch (XmlException)
      {
        return null;
      }
    }

    /// <summary>
    /// Class blocks always get the same five resources, plus bumpless download when the feature set
    /// allows it. There is no extender merge and no duplicate check.
    /// </summary>
    private static XmlDocument GetClassBlockXmlDescription(IClassBlock classBlock)
    {
      // Read before the try, so an exception from the feature-set lookup propagates instead of
      // becoming null.
      var plcFeatureSet = classBlock.PLC.GetFeatureSet<IInternalFeatureSet>();

      try
      {
        var merger = new XmlMerger
        {
          EmbeddedXml = true,
          Caller = "PvcContentDescriptionFactory"
        };

        string xmlFileName =
          "Siemens.Simatic.PlcLanguages.BlockLogic._Resource._PropertyEditor.Simatic-Lang-Property-ClassBlock-General.xml";

        merger.Load(xmlFileName, string.Empty, "mstns", string.Empty);
        merger.MergeNodes.Add("TreeNode", "/mstns:PropertiesDialogData/mstns:PropertiesDialogs/mstns:TreeHierarchy");
        merger.MergeNodes.Add("Page", "/mstns:PropertiesDialogData/mstns:PropertiesDialogs");

        xmlFileName =
          "Siemens.Simatic.PlcLanguages.BlockLogic._Resource._PropertyEditor.Simatic-Lang-Property-ClassBlock-Information.xml";
        merger.MergeXmlFile(xmlFileName);

        xmlFileName =
          "Siemens.Simatic.PlcLanguages.BlockLogic._Resource._PropertyEditor.Simatic-Lang-Property-ClassBlock-TimeStamps.xml";
        merger.MergeXmlFile(xmlFileName);

        xmlFileName =
          "Siemens.Simatic.PlcLanguages.BlockLogic._Resource._PropertyEditor.Simatic-Lang-Property-ClassBlock-Compilation.xml";
        merger.MergeXmlFile(xmlFileName);

        xmlFileName =
          "Siemens.Simatic.PlcLanguages.BlockLogic._Resource._PropertyEditor.Simatic-Lang-Property-ClassBlock-Attributes.xml";
        merger.MergeXmlFile(xmlFileName);

        if (plcFeatureSet.IsBumplessDownloadSupported(classBlock, false))
        {
          xmlFileName =
              "Siemens.Simatic.PlcLanguages.BlockLogic._Resource._PropertyEditor.Simatic-Lang-Property-Block-BumplessDownload.xml";
          merger.MergeXmlFile(xmlFileName);
        }
        // Reparses the merged text so the caller gets a new SecureXmlDocument.
        var result = new SecureXmlDocument();
        result.LoadXml(merger.Xml);
        return result;
      }
      catch (IOException)
      {
        return null;
      }
      catch (XmlException)
      {
        return null;
      }
    }

    /// <summary>
    /// Method blocks get a fixed three-resource description with no block-specific choice, which is
    /// why no block argument is passed.
    /// </summary>
    static XmlDocument GetMethodBlockXmlDescription()
    {
      try
      {
        var merger = new XmlMerger
        {
          EmbeddedXml = true,
          Caller = "PvcContentDescriptionFactory"
        };

        string xmlFileName =
          "Siemens.Simatic.PlcLanguages.BlockLogic._Resource._PropertyEditor.Simatic-Lang-Property-MethodBlock-General.xml";

        merger.Load(xmlFileName, string.Empty, "mstns", string.Empty);
        merger.MergeNodes.Add("TreeNode", "/mstns:PropertiesDialogData/mstns:PropertiesDialogs/mstns:TreeHierarchy");
        merger.MergeNodes.Add("Page", "/mstns:PropertiesDialogData/mstns:PropertiesDialogs");

        xmlFileName =
          "Siemens.Simatic.PlcLanguages.BlockLogic._Resource._PropertyEditor.Simatic-Lang-Property-MethodBlock-Information.xml";
        merger.MergeXmlFile(xmlFileName);

        xmlFileName =
          "Siemens.Simatic.PlcLanguages.BlockLogic._Resource._PropertyEditor.Simatic-Lang-Property-MethodBlock-Attributes.xml";
        merger.MergeXmlFile(xmlFileName);

        // An XML error in the merged text is caught below and gives null.
        var result = new SecureXmlDocument();
        result.LoadXml(merger.Xml);
        return result;
      }
      catch (IOException)
      {
        return null;
      }
      catch (XmlException)
      {
        return null;
      }
    }

    /// <summary>
    /// Loads the fixed placeholder page for blocks that fail IsSupported(true). Unlike the other
    /// builders, it uses no merger and catches no exceptions.
    /// </summary>
    private static XmlDocument GetXmlDescriptionForUnsupported()
    {
      var enResult = new SecureXmlDocument();
      string xmlFileName =
        "Siemens.Simatic.PlcLanguages.BlockLogic._Resource._PropertyEditor.Simatic-Lang-Property-Unsupported-Block.xml";

      // The resource is read from the BlockLogicResource assembly, as in
      // GetDefaultPvcXmlDescriptionForCodeBlock.
      using (Stream strm = BlockLogicResource.Assembly.GetManifestResourceStream(xmlFileName))
      {
        enResult.Load(strm);
      }

      return enResult;
    }

    /// <summary>
    /// Returns the first section name in xmlDocExt that xmlDocMain already has on the page of the
    /// same name, formatted as "Section (Page: Page)". It returns an empty string when nothing
    /// collides. Sections on pages that exist only in the extension never collide.
    /// </summary>
    private static string CheckExtendedXml(XmlDocument xmlDocMain, XmlDocument xmlDocExt)
    {
      // Both documents are reduced to page name → distinct section names, so each lookup below is
      // by page name.
      var pageDic = FillPageDictionary(xmlDocMain);
      var pageDicExt = FillPageDictionary(xmlDocExt);

      // Pages are checked in dictionary order and the first clash found is returned, so only one
      // duplicate is reported even if there are several.
      foreach (var extPage in pageDicExt)
      {
        List<string> lstSectionName;
        if (pageDic.TryGetValue(extPage.Key, out lstSectionName) == true)
        {
          foreach (var extSection in extPage.Value)
          {
            // Example: main has page "General" with "Info" and "Name"; the extension has "General"
            // with "Info". This test matches "Info" and the method returns "Info (Page: General)".
            if (lstSectionName.Contains(extSection))
            {
              return (extSection + " (Page: " + extPage.Key + ")");
            }
          }
        }
      }
      return string.Empty;
    }

    /// <summary>
    /// Collects, for every Page element under PropertiesDialogs, the names of its Section children.
    /// Repeated page elements with the same name are merged into one list without duplicate section
    /// names.
    /// </summary>
    private static PEDictionary<string, List<string>> FillPageDictionary(XmlDocument xmlDocument)
    {
      var pageDic = new PEDictionary<string, List<string>>();

      // The mstns prefix matches the one used for the merge-node paths in the builders.
      string xPath = "/mstns:PropertiesDialogData/mstns:PropertiesDialogs/mstns:Page";

      var nsMgr = new XmlNamespaceManager(xmlDocument.NameTable);
      // The prefix is bound to an empty namespace URI before the queries below use it.
      nsMgr.AddNamespace("mstns", "");

      // Every Page element must carry a "name" attribute and every Section one too; the Attributes
      // lookups below assume they exist.
      foreach (XmlNode page in xmlDocument.SelectNodes(xPath, nsMgr))
      {
        // Only direct Section children of a page are considered, not nested elements.
        var nodes = page.SelectNodes("Section", nsMgr);
        string namePage = page.Attributes["name"].Value;
        List<string> lstSection;
        // A second Page element with a known name adds its new sections to the existing list, so
        // the result has one entry per distinct page name.
        if (pageDic.ContainsKey(namePage) == true)
        {
          lstSection = pageDic[namePage];
          foreach (XmlNode node in nodes)
          {
            string nameSection = node.Attributes["name"].Value;
            // Duplicates within a page are dropped. For example, two "Info" sections on "General"
            // leave one "Info" in the list.
            if (lstSection.Contains(nameSection) == false)
            {
              lstSection.Add(nameSection);
            }
          }
        }
        else
        {
          // The first Page element with a given name creates the list and registers it before its
          // sections are added.
          lstSection = new List<string>();
          pageDic.Add(namePage, lstSection);
          foreach (XmlNode node in nodes)
          {
            string nameSection = node.Attributes["name"].Value;
            if (lstSection.Contains(nameSection) == false)
            {
              lstSection.Add(nameSection);
            }
          }
        }
      }
      return pageDic;
    }

    #region isUnsupportedPlc|isUnsupportedPlatform

    /// <summary>
    /// Treats a missing object or core object as unsupported, so callers can return null without
    /// touching the PLC.
    /// </summary>
    private static bool IsUnsupportedPlc(IIECPLObject iecplObject)
    {
      if ((iecplObject?.CoreObject == null))
      {
        return true;
      }

      // Otherwise only the PLC's IsSupported flag decides; the object itself is not checked here.
      return !iecplObject.PLC.IsSupported;
    }

    #endregion

    /// <summary>
    /// Returns true if the debug switch should be available.
    /// </summary>
    /// <returns></returns>
    private static bool IsDebugSwitchAvailable()
    {
      // Feature disabled.
      return false;
    }

    /// <summary>
    /// Checks if the given <c>DataBlock</c> has an assigned supervision function block.
    /// </summary>
    /// <param name="dataBlock">The data block.</param>
    /// <returns>True if an assigned supervision function block is available, else otherwise.</returns>
    private static bool IsAssignedSupervisionFbManagedOnDataBlockLevel(IDataBlock dataBlock)
    {
      // A null data block counts as having no assigned supervision.
      if (dataBlock == null)
        return false;

      bool isAssignedSupervisionFbManagedOnDataBlockLevel = false;

      // Only INSTANCE and INSTANCE_Failsafe DBs can manage an assigned supervision FB; every other
      // DB type returns false.
      DatablockType dbType = dataBlock.DatablockType.Type;
      if (dbType == DatablockType.INSTANCE ||
          dbType == DatablockType.INSTANCE_Failsafe)
      {
        // Supervision is considered present exactly when the instance supervision container is not
        // null.
        isAssignedSupervisionFbManagedOnDataBlockLevel = dataBlock.GetInstSupervisionContainer() != null;
      }
      else
      {
        isAssignedSupervisionFbManagedOnDataBlockLevel = false;
      }

      return isAssignedSupervisionFbManagedOnDataBlockLevel;
    }

    /// <summary>
    /// Checks if the ProDiag tab has to be shown for the given data block.
    /// Should only be triggered for Data Blocks
    /// </summary>
    /// <param name="dataBlock">Data block.</param>
    /// <returns></returns>
    internal static bool ShouldProDiagBeShownInPropertyPage(IDataBlock dataBlock)
    {
      // Without ProDiag on the target, no further check is made.
      if ((dataBlock.PLC.IsProDiagAvailableOnTarget() == false))
        return false;

      // Decisions are based on the DB's source object: the FB or UDT the DB is based on. A DB
      // without one, or with a know-how-protected source, gets no tab.
      IIECPLObject iecplObject = dataBlock.SourceObject;
      if ((iecplObject == null) || iecplObject.Kind == BlockKind.KNOWLEDGE_PROTECT)
        return false;

      // the ProDiag Tab only has to be enabled for the ProDiag FB or UDT, should never show the tab for other blocks like BRIVOBEX, LAD, STL, ...
      ICodeBlock iecplCodeblockObject = iecplObject as ICodeBlock;
      // A source code block written in PRODIAG returns false here, so only non-PRODIAG FBs and
      // UDTs get past this check.
      if ((iecplCodeblockObject != null) && (iecplCodeblockObject.Language == ProgrammingLanguage.PRODIAG))
        return false;

      IUserDataType iecplUdtObject = iecplObject as IUserDataType;
      // Sources that are neither code blocks nor UDTs are excluded.
      if ((iecplCodeblockObject == null) && (iecplUdtObject == null))
        return false;

      // A read- or write-protected source also hides the tab.
      ProtectionLevel useProtectionLevel = iecplObject.ObjectState.ProtectionLevel;
      if (useProtectionLevel == ProtectionLevel.READ_PROTECTION ||
          useProtectionLevel == ProtectionLevel.WRITE_PROTECTION)
        return false;

      // Example: an unprotected instance DB of an LAD FB on a target with ProDiag passes every
      // check and returns true.
      return true;
    }

    #endregion

    #region Nested types

    /// <summary>
    /// Forwards the calls of interface <c>IPvcContentDescriptionFactory</c> to the static methods.
    /// </summary>
    private class PvcContentDescriptionFactoryInstance : IPvcContentDescriptionFactory
    {
      /// <summary>
      /// The three-argument interface overload forwards with isReadOnly set to false.
      /// </summary>
      void IPvcContentDescriptionFactory.GetPvcCallbackHandler(IBlockBase block, IWorkingContext uiWorkingContext,
        ref IDictionary<string, object> callbackHandler)
      {
        PvcContentDescriptionFactory.GetPvcCallbackHandler(block, uiWorkingContext, ref callbackHandler, false);
      }

      void IPvcContentDescriptionFactory.GetPvcCallbackHandler(IBlockBase block, IWorkingContext uiWorkingContext,
        ref IDictionary<string, object> callbackHandler, bool isReadOnly)
      {
        // Passes the caller's read-only flag on, which sets the payload of the ProDiag view.
        PvcContentDescriptionFactory.GetPvcCallbackHandler(block, uiWorkingContext, ref callbackHandler, isReadOnly);
      }

      /// <summary>
      /// Only the block methods are exposed through the interface; the UDT methods are reached only
      /// through the static class.
      /// </summary>
      XmlDocument IPvcContentDescriptionFactory.GetPvcXmlDescription(IBlockBase block)
      {
        return PvcContentDescriptionFactory.GetPvcXmlDescription(block);
      }
    }

    #endregion
  }
}
