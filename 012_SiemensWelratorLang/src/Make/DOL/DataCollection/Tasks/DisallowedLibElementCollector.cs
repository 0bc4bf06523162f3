/*
 * Finds library elements in a PLC program that the PLC library metadata lists as disallowed by
 * version id, or that are system code blocks in forbidden number ranges, and logs errors for them
 * through the make logger. Elements enter either through the static Collect method, which scans a
 * sequence of in-use elements at once, or through the public constructor followed by CollectProxy
 * and FilterLibTypeElements, which fill the same set step by step. Collect and
 * FilterLibTypeElements return null when the set is empty. Report sends instruction proxies and
 * other elements down separate paths that share one set of logged names, so no name is reported
 * twice.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.Basics.Collections.Generic;
using Siemens.Automation.CommonServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Welrator.Lang.Build.DOLExternal;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.DependencyStructures;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.Lang.Model.Idents;
using Siemens.Welrator.Lang.PLInternal.BlockInterface;
using Siemens.Welrator.Lang.PlcLibrary.DOLExternal;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.PLInternal;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;

namespace Siemens.Welrator.Lang.Make.DOL.DataCollection.Tasks
{
  internal sealed class DisallowedLibElementCollector
  {
    /// <summary>
    /// Used only to look up the cross-reference service from the PLC's services.
    /// </summary>
    private readonly VELVOTROInfo m_PLC;
    /// <summary>
    /// Holds everything that Report will log, whether it was found by version id or by block number
    /// range.
    /// </summary>
    private readonly PEHashSet<ICoreObject> m_DisallowedLibElements;
    /// <summary>
    /// Disallowed version ids from the library metadata. Only the public constructor sets this
    /// field.
    /// </summary>
    private readonly PEHashSet<PlcLibElementVersionId> m_DisallowedVersionIds;

    public static DisallowedLibElementCollector Collect(
      VELVOTROInfo plc,
      IEnumerable<ICoreObject> inUseLibElements)
    {
      if (plc == null)
        throw new ArgumentNullException(nameof (plc));
      if (inUseLibElements == null)
        throw new ArgumentNullException(nameof (inUseLibElements));
      IIdentManagerProgramXRef service = plc.Services.Get<IIdentManagerProgramXRef>();
      PEHashSet<ICoreObject> disallowedLibElements = new PEHashSet<ICoreObject>();
      // Read once here so that the loop below only has to do set lookups.
      PEHashSet<PlcLibElementVersionId> disallowedElements = plc.PlcLibrary.Meta.DisallowedElements();

      foreach (ICoreObject coreObject1 in inUseLibElements)
      {
        // Code blocks are judged by block type, number and usage. All other elements are judged by
        // version id.
        if (coreObject1.IsCodeBlockData())
        {
          if (IsUsedSystemCodeBlockForbidden(coreObject1, service))
            disallowedLibElements.Add(coreObject1);
        }
        else
        {
          // Type objects carry their version id in ICoreTypeObjectAttributes. Other elements fall
          // back to the Version of their generic interface data.
          ICoreTypeObjectAttributes coreTypeObjectAttributes1 = coreObject1.TryGetAttributeSet<ICoreTypeObjectAttributes>();
          Guid versionId;
          if (coreTypeObjectAttributes1 != null)
          {
            versionId = coreTypeObjectAttributes1.VersionId;
          }
          else
          {
            IGenericInterfaceData attributeSet = coreObject1.GetAttributeSet<IGenericInterfaceData>();
            versionId = attributeSet.Version;
          }
          if (disallowedElements.Contains(new PlcLibElementVersionId(versionId)))
            disallowedLibElements.Add(coreObject1);
        }
      }
      // A null result tells the caller there is nothing to report, so it never gets an empty
      // collector.
      return disallowedLibElements.Count == 0 ? (DisallowedLibElementCollector) null : new DisallowedLibElementCollector(plc, disallowedLibElements);
    }

    public int Count => m_DisallowedLibElements.Count;

    private DisallowedLibElementCollector(
      VELVOTROInfo plc,
      PEHashSet<ICoreObject> disallowedLibElements)
    {
      m_PLC = plc;
      m_DisallowedLibElements = disallowedLibElements;
    }

    public DisallowedLibElementCollector(VELVOTROInfo plc)
      : this(plc, new PEHashSet<ICoreObject>())
    {
      // Reads the same disallowed version ids that Collect uses, for the later incremental calls.
      m_DisallowedVersionIds = plc.PlcLibrary.Meta.DisallowedElements();
    }

    public void CollectProxy(ICoreObject proxy)
    {
      IGenericInterfaceData attributeSet = proxy.GetAttributeSet<IGenericInterfaceData>();
      // The proxy itself is checked by the version of its generic interface data.
      if (m_DisallowedVersionIds.Contains(new PlcLibElementVersionId(attributeSet.Version)))
        m_DisallowedLibElements.Add(proxy);

      // Besides the proxy itself, every object it derives to is checked against the forbidden
      // system block ranges. A proxy with no such links ends the method here.
      ICoreObjectCollection linkedObjects = proxy.GetLinkedObjects(IECPLInstructionProxyData.DerivesTo);
      if (linkedObjects == null)
        return;
      IIdentManagerProgramXRef service = m_PLC.Services.Get<IIdentManagerProgramXRef>();
      foreach (ICoreObject coreObject in (IEnumerable) linkedObjects)
      {
        if (coreObject != null && IsUsedSystemCodeBlockForbidden(coreObject, service))
          m_DisallowedLibElements.Add(coreObject);
      }
    }

    public DisallowedLibElementCollector FilterLibTypeElements(
      IEnumerable<ICoreObject> libTypeElements)
    {
      foreach (ICoreObject coreObject in libTypeElements)
      {
        ICoreTypeObjectAttributes attributeSet = coreObject.GetAttributeSet<ICoreTypeObjectAttributes>();
        if (m_DisallowedVersionIds.Contains(new PlcLibElementVersionId(attributeSet.VersionId)))
          m_DisallowedLibElements.Add(coreObject);
      }
      // Returns null when neither this call nor earlier CollectProxy calls added anything, which
      // matches the contract of Collect.
      return m_DisallowedLibElements.Count != 0 ? this : (DisallowedLibElementCollector) null;
    }

    public MakeState Report(IMakeLogging logger)
    {
      IIdentManagerProgramXRef service = m_PLC.Services.Get<IIdentManagerProgramXRef>();
      // Shared by both reporting paths so an identifier that several elements resolve to is logged
      // only once.
      var logged = new PEHashSet<string>(m_DisallowedLibElements.Count);
      foreach (ICoreObject coreObject in m_DisallowedLibElements)
      {
        ICoreObject libElement = coreObject;
        // Only objects whose exact type is the instruction proxy type take the proxy path.
        // Everything else, including code blocks, goes through data type usage.
        if (!coreObject.IsExactTypeOf(IECPLInstructionProxyData.TypeId))
          ReportDataTypeUsage(logger, coreObject, service, logged);
        else
          ReportProxyUsage(logger, libElement, service, logged);
      }
      // Errors are returned, since any collected element means an error was logged.
      return MakeState.ChangesWithErrors;
    }

    private static void ReportProxyUsage(
      IMakeLogging logger,
      ICoreObject proxy,
      IIdentManagerProgramXRef imXRef,
      PEHashSet<string> logged,
      ICoreObject libElement = null)
    {
      // With no lib element passed in, the proxy's Author attribute serves as the identifier in
      // the message and as the key in the logged set.
      string identifier = libElement != null ? libElement.GetName() : proxy.GetCoreAttributes().Author;
      if (!logged.Add(identifier))
        return;
      string expandoAttribute = proxy.GetLinkedObject(CoreObject.IsDerivedFrom)?.GetExpandoAttribute<string>("IecplLibraryElementType");
      // Proxies whose base object has the library element type "F", compared without regard to
      // case, are skipped without a message, although their identifier stays in the logged set.
      if ("F".Equals(expandoAttribute, StringComparison.OrdinalIgnoreCase))
        return;
      if (IsSystemCodeBlockForbidden(libElement))
      {
        // For forbidden system blocks, the reported usage is the first one that is not know-how
        // protected. If there is none, the message is logged without a location.
        ICoreObject block = imXRef.DetermineUsagesOfInstructionProxy(proxy).FirstOrDefault<ICoreObject>((Func<ICoreObject, bool>) (co => !IsSystemKnowHowProtected(co)));
        ReportBlockNotSupported(logger, identifier, block);
      }
      else
      {
        ICoreObject block = imXRef.DetermineUsagesOfInstructionProxy(proxy).FirstOrDefault<ICoreObject>();
        Report(logger, identifier, block);
      }
    }

    private static void ReportDataTypeUsage(
      IMakeLogging logger,
      ICoreObject libElement,
      IIdentManagerProgramXRef imXRef,
      PEHashSet<string> logged)
    {
      ICoreObject block = libElement;
      if (!libElement.IsCodeBlockData())
      {
        // For a non-code element, the first block that uses its interface is the location. If no
        // block uses it, nothing is logged for the element.
        block = InterfaceModelHelper.EnumerateBlocksWhereInterfaceIsUsed(libElement, false, false, false, false).FirstOrDefault<ICoreObject>();
        if (block == null)
          return;
      }
      ICoreObject linkedObject = block.GetLinkedObject(CoreLibraryType.IsDerivedFrom);
      // A block derived from an instruction proxy is reported through the proxy path, so the
      // proxy's "F" check and block rules apply, with the element's name as the identifier.
      if (linkedObject != null && linkedObject.IsExactTypeOf(IECPLInstructionProxyData.TypeId))
        ReportProxyUsage(logger, linkedObject, imXRef, logged, libElement);
      else if (logged.Add(libElement.GetName()))
        Report(logger, libElement.GetName(), block);
      // Only function block templates go on to check the blocks built on them.
      if (!libElement.IsExactTypeOf(FunctionBlockTemplateData.TypeId))
        return;
      foreach (ICoreObject coreObject in InterfaceModelHelper.EnumerateBlocksWhereInterfaceIsUsed(libElement, true, false, false, false))
      {
        // Recurses only for blocks whose base object is this template. Each result is reported
        // under its own name and location.
        if (InterfaceModelHelper.GetBaseObject(coreObject.GetIECPLObject())?.CoreObject == libElement)
          ReportDataTypeUsage(logger, coreObject, imXRef, logged);
      }
    }

    private static void ReportBlockNotSupported(
      IMakeLogging logger,
      string libElementName,
      ICoreObject block)
    {
      Report(logger, libElementName, block, "FeedbackBlocklogic", "BL_BLOCK_NOT_SUPPORTED");
    }

    private static void Report(IMakeLogging logger, string libElementName, ICoreObject block)
    {
      Report(logger, libElementName, block, "FeedbackResource", "MsgInvalidLibElement");
    }

    private static void Report(
      IMakeLogging logger,
      string libElementName,
      ICoreObject block,
      string serviceId,
      string msgId)
    {
      // With no block, the error is logged without a navigation target.
      ILocationNavigator locationNavigator = block == null ? (ILocationNavigator) null : logger.GotoPNV(block.GetIECPLObject(), (string) null);
      MessageCellParameters cellParameters = new MessageCellParameters(locationNavigator, (object) libElementName);
      logger.LogError(serviceId, msgId, cellParameters);
    }

    private static bool IsSystemCodeBlockForbidden(ICoreObject codeBlock)
    {
      // Anything that is not a code block is never forbidden by number.
      if (!codeBlock.IsCodeBlockData())
        return false;
      BlockClass blockType = codeBlock.GetBlockType();
      int blockNumber = codeBlock.GetBlockNumber();
      // When the global validation switch is set, no system block counts as forbidden.
      if (GlobalContext.DisableBlockInterfaceContextValidation)
        return false;
      bool isInForbiddenRange;
      switch (blockType)
      {
        case BlockClass.OrganizationBlock:
          // Organization blocks are forbidden from 65000 upward. For example, 65000 and 65489 are
          // forbidden.
          isInForbiddenRange = blockNumber >= 65000;
          break;
        case BlockClass.SystemFunction:
          // System functions are forbidden from 65500 upward. For example, 65499 is allowed and
          // 65500 is forbidden.
          isInForbiddenRange = blockNumber >= 65500;
          break;
        default:
          return false;
      }
      // Organization block 65490 is the one exception inside its range. It returns false although
      // it passes the 65000 bound.
      return isInForbiddenRange && blockType == BlockClass.OrganizationBlock && blockNumber == 65490 ? false : isInForbiddenRange;
    }

    private static bool IsUsedSystemCodeBlockForbidden(
      ICoreObject codeBlock,
      IIdentManagerProgramXRef imXRef)
    {
      if (!IsSystemCodeBlockForbidden(codeBlock))
        return false;
      // The block must derive from a library object, which is then passed to the usage lookup as
      // the instruction proxy. If there is no such link, the block is not flagged.
      ICoreObject linkedObject = codeBlock.GetLinkedObject(CoreLibraryType.IsDerivedFrom);
      if (linkedObject == null)
        return false;
      string expandoAttribute = linkedObject.GetLinkedObject(CoreObject.IsDerivedFrom)?.GetExpandoAttribute<string>("IecplLibraryElementType");

      // The block is flagged only if the library element type is not "F" and at least one usage of
      // the proxy is not know-how protected. Usages that are only know-how protected do not count.
      return !"F".Equals(expandoAttribute, StringComparison.OrdinalIgnoreCase) && imXRef.DetermineUsagesOfInstructionProxy(linkedObject).FirstOrDefault<ICoreObject>((Func<ICoreObject, bool>) (co => !IsSystemKnowHowProtected(co))) != null;
    }

    private static bool IsSystemKnowHowProtected(ICoreObject coreObject)
    {
      if (coreObject == null)
        return false;
      ICoreAttributes coreAttributes = coreObject.TryGetAttributeSet<ICoreAttributes>();
      // A missing core attribute set counts as not protected.
      return coreAttributes != null && coreAttributes.Protection == ProtectionMode.KnowhowProtect;
    }
  }
}
