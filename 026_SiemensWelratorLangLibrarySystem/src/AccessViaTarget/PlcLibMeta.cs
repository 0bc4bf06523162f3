/*
 * Answers library metadata queries for one PLC family: reserved block numbers, OB help and
 * tooltips, instancable basic types, disallowed elements, required versions and type lookup by
 * name. Most answers come from the resource manager's PlcInfoContainer for the provider's
 * LibraryPLCFamily. Others draw on the PLC's own library and its MDD service. Disallowed elements
 * are found by testing each element's forbid conditions against MDD boolean and integer features.
 * Name lookup first prepares the name according to context and classic-PLC mode, then falls back
 * to parsing an absolute data block address.
 */
using System;
using System.Collections.Generic;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Collections.Generic;
using Siemens.Automation.UserProjectManagement.BL;
using Siemens.Welrator.Lang.Blocks.DOLExternal;
using Siemens.Welrator.Lang.Library.SystemLibrary.DOL.LibraryContentService;
using static Siemens.Welrator.Lang.Library.SystemLibrary.DOL.LibraryContentService.LcsResourceManager;
using Siemens.Welrator.Lang.PlcLibrary.DOLExternal;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Lang.Types.DOLInternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using TiaBlockClass = Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.BlockClass;


namespace Siemens.Welrator.Lang.Library.SystemLibrary.DOL.AccessViaTarget
{
  internal sealed class PlcLibMeta : VelvoTroLibMetaInternal
  {
    #region Constructors

    /// <summary>
    /// Only the two references are stored; PLC and LibraryPLCFamily are read from the provider on
    /// every access, so they track whatever the provider currently holds.
    /// </summary>
    public PlcLibMeta(VelvoTroLibServiceProvider serviceProvider, ILCSResourceManagerPrivate libraryContent)
    {
      m_ServiceProvider = serviceProvider;
      LibraryContent    = libraryContent;
    }

    #endregion


    #region VelvoTroLibMeta Members

    ICollection<int> Siemens.Welrator.Lang.PlcLibrary.DOLExternal.VelvoTroLibMeta.GetReservedLibBlockNumbers(BlockClass blockType)
    {
      switch (blockType)
      {
        case BlockClass.FunctionBlock: return PlcInfo.FCNumHtTypeGuidHt.Keys;
        case BlockClass.UDT          : return PlcInfo.UDTNumHtTypeGuidHt.Keys;
      }

      if (blockType == TiaBlockClass.SFunctionBlock)
      {
        return PlcInfo.FBNumHtTypeGuidHt.Keys;
      }

      // Unhandled block classes get an empty array rather than null, so callers can enumerate the
      // result directly.
      return Array.Empty<int>();
    }

    string Siemens.Welrator.Lang.PlcLibrary.DOLExternal.VelvoTroLibMeta.GetOBHelpFile(int libraryNumber)
    {
      // The single-argument TryGetValue yields the OB info or null, so an unknown OB number gives
      // a null help reference here and an empty tooltip below.
      var container = PlcInfo.ObNumHtObInfoHt.TryGetValue(libraryNumber);
      return container?.GetHelpReference();
    }

    MultiLanguageString Siemens.Welrator.Lang.PlcLibrary.DOLExternal.VelvoTroLibMeta.GetOBToolTip(int libraryNumber)
    {
      var container = PlcInfo.ObNumHtObInfoHt.TryGetValue(libraryNumber);
      return container?.GetToolTip() ?? new MultiLanguageString("");
    }

    List<IIECPLObject> Siemens.Welrator.Lang.PlcLibrary.DOLExternal.VelvoTroLibMeta.GetInstancableBasicTypes(BlockClass type)
    {
      var plcInfo = LibraryContent.GetPlcInfo(LibraryPLCFamily);
      var blockTypeHtVersionGuidListHt = plcInfo.BlockTypeHtVersionGuidListHt;

      // A block class without an entry in the PLC info yields a new empty list.
      if (!blockTypeHtVersionGuidListHt.TryGetValue(type, out var list))
      {
        return new List<IIECPLObject>();
      }

      var result = new List<IIECPLObject>(list.Count);

      var dict = LibraryContent.VersionGuidCommonLibInfoInternalElementNodeHt;


      var plcLibTargetAccess = PLC.PlcLibrary;

      foreach (var guid in list)
      {
        // Direct indexing assumes every listed version guid has a node in the resource manager's
        // table.
        var node = dict[guid];
        var plcLibElementTypeId = new PlcLibElementTypeId(node.TypeGuid);
        // The lookup goes by the node's type guid, not its version guid, so several versions can
        // resolve to the same concrete part.
        var resource = plcLibTargetAccess.LookupInLibrary(plcLibElementTypeId, LookupOption.OnlyInstancablePart);
        if (resource == null)
        {
          continue; // ignore non-content type node for concrete version
        }

        var element = resource.ConcretePart;
        // Duplicates from different versions are skipped, keeping the first occurrence and its
        // order.
        if (result.Contains(element))
        {
          continue;
        }

        result.Add(element);
      }

      return result;
    }

    Version Siemens.Welrator.Lang.PlcLibrary.DOLExternal.VelvoTroLibMeta.RequiredESVersion(PlcLibElementVersionId versionId)
    {
      return LibraryContent.RequiredESVersion(versionId);
    }

    PEHashSet<PlcLibElementVersionId> Siemens.Welrator.Lang.PlcLibrary.DOLExternal.VelvoTroLibMeta.DisallowedElements()
    {
      var result = new PEHashSet<PlcLibElementVersionId>();

      var plcInfo = LibraryContent.GetPlcInfo(LibraryPLCFamily);
      var dict    = plcInfo.FamilyVersionGuidHtForbidFurthermoreUseConditionsHt;

      // Each family version is tested against the current PLC's MDD; only those whose conditions
      // match are returned as disallowed.
      foreach (var pair in dict)
      {
        if (CheckForbidFurthermoreUseMddAttributes(PLC.MDD, pair.Value))
        {
          result.Add(pair.Key);
        }
      }

      return result;
    }

    /// <summary>
    /// One matching feature is enough to forbid the element; boolean features are tested before
    /// integer ones, a null table is skipped, and if both are null the element is allowed.
    /// </summary>
    private static bool CheckForbidFurthermoreUseMddAttributes(IMDDService mdd, ForbidFurthermoreUseConditions forbidFurthermoreUseConditions)
    {
      var forbiddenBooleanFeatures = forbidFurthermoreUseConditions.ForbidFurthermoreUseBooleanFeatures;
      if (forbiddenBooleanFeatures != null)
      {
        foreach (var pair in forbiddenBooleanFeatures)
        {
          if (IsFeatureActive(mdd, pair.Key, pair.Value))
          {
            return true;
          }
        }
      }

      var forbiddenIntegerFeatures = forbidFurthermoreUseConditions.ForbidFurthermoreUseIntegerFeatures;
      if (forbiddenIntegerFeatures != null)
      {
        foreach (var pair in forbiddenIntegerFeatures)
        {
          if (IsFeatureActive(mdd, pair.Key, pair.Value.Relation, pair.Value.Value))
          {
            return true;
          }
        }
      }

      return false;
    }

    private static bool IsFeatureActive(IMDDService mdd, string name, bool expected)
    {
      var result = mdd.BooleanDirectAccess(name, out var actual);
      switch (result)
      {
        case MDDDirectAccessResult.OK:
          return actual == expected;

        // A popup during access counts as a match, so the element is treated as forbidden; any
        // result code other than OK or PopupOccured throws.
        case MDDDirectAccessResult.PopupOccured:
          return true;
      }

      throw new NotSupportedException("Unhandled return-code for BooleanDirectAccess: " + result);
    }

    private static bool IsFeatureActive(IMDDService mdd, string name, string relation, int expected)
    {
      var result = mdd.IntegerDirectAccess(name, out var actual);
      switch (result)
      {
        case MDDDirectAccessResult.OK:
          // The actual MDD value is always the left operand: relation "LT" with expected 5 and
          // actual 3 gives 3 < 5, so the feature is active. An unknown relation throws, but only
          // when access returned OK.
          switch (relation)
          {
            case "LT": return actual < expected;
            case "GT": return actual > expected;
            case "LE": return actual <= expected;
            case "GE": return actual >= expected;
            case "EQ": return actual == expected;
          }

          throw new NotSupportedException("Unhandled relation for IntegerDirectAccess: " + relation);

        case MDDDirectAccessResult.PopupOccured:
          return true;
      }

      throw new NotSupportedException("Unhandled return-code for IntegerDirectAccess: " + result);
    }
    #endregion

    #region ILCSProvider Members
    public TypeInfoContainer LookupTypeInfoByName(string typeName, LookupContext context)
    {
      var rootBlock = context.Block;
      // Internal lookup applies when the Internal option is set, for an FB root, or for an FC root
      // during an instancable-part lookup; an FC root in any other lookup gives false. A null or
      // non-code root block fails the type test first, so Kind is never read on it.
      var lookupInternal = context.HasAny(LookupOption.Internal) ||
                           ((rootBlock is ICodeBlock) &&
                            (rootBlock.Kind == BlockKind.FB ||
                              (context.OnlyInstancablePart &&
                                rootBlock.Kind == BlockKind.FC)));

      if (context.OnlyInstancablePart)
      {
        if (!lookupInternal || PLC.IsClassicPLC)
        // This means the type was written by symbolic name, it is from the Std- namespace, or an "internal" type was searched in S7-300/400
        {
          typeName = TypeSystemUtilities.PrepareTypeName(typeName, PLC.IsClassicPLC);
        }
        // else: if the type name is an identifier, or an absolute blocknumber (eg "DB10", "FB123"), leave it as is.        
      }

      var internalElementInfo = LibraryContent.LookupTypeInfoByName(typeName, LibraryPLCFamily, lookupInternal);

      // The absolute-address fallback is tried only for instancable-part lookups that found
      // nothing by name.
      if (internalElementInfo == null && context.OnlyInstancablePart)
      {
        internalElementInfo = TryResolveAbsoluteReference(typeName);
      }

      return internalElementInfo;
    }

    private TypeInfoContainer TryResolveAbsoluteReference(string typeName)
    {
      // Names that do not parse as a block address yield null.
      if (!BlockLookupUtil.TryParseBlockAddress(typeName, out var blockClass, out var blockNumber))
      {
        return null;
      }

      switch (blockClass)
      {
        // Only data block addresses (DataBlock or SDataBlock) resolve; every other block class
        // returns null.
        case BlockClass.DataBlock:
        case BlockClass.SDataBlock:
          var versionId = LibraryContent.GetTypeGuidByBlockTypeAndNumber(blockClass, blockNumber, PLC.ControllerTarget);
          return LibraryContent.GetTypeInfo(LibraryPLCFamily, (Guid)versionId);
        default:
          return null;
      }
    }

    /// <summary>
    /// Fetched from the resource manager on every access, with no caching, so it follows changes to
    /// the provider's PLC family.
    /// </summary>
    public PlcInfoContainer PlcInfo => LibraryContent.GetPlcInfo(LibraryPLCFamily);

    public string GetTypeName(PlcLibElementVersionId versionId)
    {
      // The TryGetValue result is ignored; a missing version leaves node null, so the method
      // returns null.
      LibraryContent.VersionGuidCommonLibInfoInternalElementNodeHt.TryGetValue((Guid)versionId, out var node);
      return node?.ArgumentValue;
    }
    #endregion

    private ILCSResourceManagerPrivate LibraryContent { get; }

    private VELVOTROInfo PLC => m_ServiceProvider.PLC;

    private string LibraryPLCFamily => m_ServiceProvider.LibraryPLCFamily;

    private readonly VelvoTroLibServiceProvider m_ServiceProvider;
  }
}
