/*
 * Picks which version of each requested library type to use for a controller target, stores the
 * chosen versions, and returns the matching library parts. It also keeps the renumbering records
 * of code blocks tied to project library elements current when those blocks are deleted.
 * FindLibraryElementParts gathers candidate parts by type and version, drops versions that lack
 * parts, then settles types pass by pass. A type with one candidate is settled at once; otherwise
 * the version the project last used is preferred, then the latest. OnDeleting fills
 * m_ControllerTargetLibraryCodeBlockProjLibElementHtHt and OnDelete consumes it, so the two hooks
 * depend on running in that order. The XML helpers read PLC arrays, cached per version in
 * m_VersionGuidPLCArrayHt, to choose reference nodes by PLC family, compiler and selector
 * children.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.Lang.Model.Idents;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.PLInternal;
using System.Xml;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Lang.Types.DOLExternal.RuntimeId;
using Siemens.Welrator.Lang.TypeSystem.DOLInternal;
using Siemens.Automation.ObjectFrame.BusinessLogic;
using Siemens.Welrator.Lang.Library.SystemLibrary.DOL.LibraryContentService;
using Siemens.Welrator.Lang.API.TypeSystem;
using Siemens.Welrator.Lang.Types.NamedValueTypes;
using Siemens.Welrator.Lang.Model.CodeBlocks;
using Siemens.Automation.Basics.Collections.Generic;
using Siemens.Welrator.Lang.Model.Idents.InterfaceElementTemplates;
using Siemens.Welrator.Lang.Library.BlockHandling;
using Siemens.Welrator.Lang.Library.BlockHandling.VersionControl;
using Siemens.Welrator.Hwcn.Itf;
using Siemens.Welrator.Lang.Model.CrossReference.Mapping;
using Siemens.Welrator.PlcLanguages.PLLib.TransparentChange;

using System.Windows.Forms;
using Siemens.Welrator.Lang.Model.CrossReference;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Welrator.PlcLanguages.PLInterface.ModificationService;
using Siemens.Welrator.Lang.Model.StandardData.Common;
using Siemens.Welrator.PlcLanguages.BlockLogic.BlockModificationService;
using Siemens.Welrator.Lang.Library.SystemLibrary.DOL.LcsResources;

namespace Siemens.Welrator.Lang.Library.SystemLibrary.DOL
{
  internal sealed partial class PLCLibraryService : DlcBase, VELVOTROLibraryServicePrivate, Siemens.Welrator.PlcLanguages.PLInternal.VELVOTROLibraryServiceInternal, Siemens.Welrator.PlcLanguages.BlockLogic.VELVOTROLibraryService, Siemens.Welrator.PlcLanguages.PLInternal.VELVOTROLibraryServiceInternalUpgrade, Siemens.Automation.ObjectFrame.BusinessLogic.IBusinessLogicObjectFactory, Siemens.Automation.ObjectFrame.BusinessLogic.IDeletingHook, Siemens.Automation.ObjectFrame.BusinessLogic.ICoreHook, Siemens.Automation.ObjectFrame.BusinessLogic.IDeleteHook
  {
    #region VELVOTROLibraryService Members

    /// <summary>
    /// Parts whose Type is system function block or system function skip version resolution and are
    /// added at the end. The result lists the parts of each chosen version in the order the
    /// versions were settled, then the system instruction parts in reverse input order.
    /// </summary>
    public IList<IIdentifiedPlcLibraryElementPart> FindLibraryElementParts(IList<Siemens.Welrator.PlcLanguages.PLInternal.PlcLibraryPartInformation> partInformation,
                                                                           ICoreObject controllerTarget, Version projectVersion)
    {
      // Only projectVersion is checked here; a null partInformation or controllerTarget is not
      // caught by this method.
      if (null == projectVersion)
      {
        throw new ArgumentNullException("projectVersion");
      }

      String libPlcFamily = LCSDefines.GetLibraryPLCFamily(controllerTarget);
      LibraryVersionService libVersionService = m_LibraryContentService.LibraryVersionService;

      // Version GUID to a map of other type GUIDs and their version GUID sets, as filled by
      // DetermineElementsForUndertakeStorageInternal. The standardBdTypes set that call also fills
      // is not kept.
      PEDictionary<Guid, IDictionary<Guid, HashSet<Guid>>> elementVersionGuidBdTypeGuidsHt = new PEDictionary<Guid, IDictionary<Guid, HashSet<Guid>>>();
      // Type GUID to its candidate version GUIDs, each kept at most once.
      PEDictionary<Guid, List<Guid>> typeGuidVersionGuidsHt = new PEDictionary<Guid, List<Guid>>();
      // Type GUID to the largest number of distinct part IDs found in any single version of that
      // type.
      PEDictionary<Guid, int> typeGuidMaxBdTypeNumberHt = new PEDictionary<Guid, int>();
      // Version GUID to part ID to library object. Only the versions that survive pruning are used
      // to build the result.
      PEDictionary<Guid, IDictionary<String, ICoreObject>> versionGuidExisitingLibElementGuidsHt = new PEDictionary<Guid, IDictionary<string, ICoreObject>>();
      List<PlcLibraryPartInformation> sfxInstructionCandidates = new List<PlcLibraryPartInformation>();
      foreach (PlcLibraryPartInformation lpInfo in partInformation)
      {
        // These are resolved later by block number through the SFB and SFC lookup tables, not
        // through version selection.
        if (BlockClass.SystemFunctionBlock == lpInfo.Type || BlockClass.SystemFunction == lpInfo.Type)
        {
          sfxInstructionCandidates.Add(lpInfo);
          continue;
        }

        var foundLibRefs = m_LibraryContentService.FindAllLibraryElementParts(lpInfo, libPlcFamily, controllerTarget, projectVersion);
        foreach (var libRef in foundLibRefs)
        {
          var attribute = libRef.GetAttributeSet<ICoreTypeObjectAttributes>();
          // Dependencies are computed once per version. The type's own entry is removed so that
          // only the other types this version relies on remain.
          if (false == elementVersionGuidBdTypeGuidsHt.ContainsKey(attribute.VersionId))
          {
            HashSet<Guid> standardBdTypes = new HashSet<Guid>();
            PEDictionary<Guid, HashSet<Guid>> typeKeyedBdTypesDict = new PEDictionary<Guid, HashSet<Guid>>();
            libVersionService.DetermineElementsForUndertakeStorageInternal(libPlcFamily, attribute.TypeObjectId, attribute.VersionId, standardBdTypes, typeKeyedBdTypesDict);
            typeKeyedBdTypesDict.Remove(attribute.TypeObjectId);
            elementVersionGuidBdTypeGuidsHt.Add(attribute.VersionId, typeKeyedBdTypesDict);
          }

          List<Guid> versionGuids;
          if (false == typeGuidVersionGuidsHt.TryGetValue(attribute.TypeObjectId, out versionGuids))
          {
            versionGuids = new List<Guid>();
            typeGuidVersionGuidsHt.Add(attribute.TypeObjectId, versionGuids);
          }
          if (false == versionGuids.Contains(attribute.VersionId))
          {
            versionGuids.Add(attribute.VersionId);
          }

          IDictionary<String, ICoreObject> existingVersionIds;
          if (false == versionGuidExisitingLibElementGuidsHt.TryGetValue(attribute.VersionId, out existingVersionIds))
          {
            existingVersionIds = new PEDictionary<string, ICoreObject>();
            versionGuidExisitingLibElementGuidsHt.Add(attribute.VersionId, existingVersionIds);
          }

          // GeneratePartInformationForId turns this ID back into part information when the result
          // is built, so the two must round-trip.
          String partInformationId = GenerateIdForPartInformation(lpInfo);
          ICoreObject tmpExisitingLibObj;
          // Within one version, a part ID must always resolve to the same object instance; a
          // different instance is treated as inconsistent and throws.
          if (existingVersionIds.TryGetValue(partInformationId, out tmpExisitingLibObj))
          {
            if (!ReferenceEquals(tmpExisitingLibObj, libRef))
            {
              throw new BlockLogicException("StoredPart and part differ for same ID '" + partInformationId + "' !");
            }
          }
          else
          {
            existingVersionIds.Add(partInformationId, libRef);

            // The first part of a type sets its maximum to 1. Later parts raise it when their
            // version's part map has grown past the stored value.
            if (false == typeGuidMaxBdTypeNumberHt.ContainsKey(attribute.TypeObjectId))
            {
              typeGuidMaxBdTypeNumberHt.Add(attribute.TypeObjectId, 1);
            }
            else if (existingVersionIds.Count > typeGuidMaxBdTypeNumberHt[attribute.TypeObjectId])
            {
              typeGuidMaxBdTypeNumberHt[attribute.TypeObjectId] = existingVersionIds.Count;
            }
          }
        }
      }

      // Drops any version that has fewer parts than the best version of its type. For example, if
      // version A holds parts p1 and p2 and version B holds only p1, the maximum is 2 and B is
      // removed. The loops run backwards by index so that removals do not shift entries still to
      // be visited.
      for (int outerIndex = typeGuidVersionGuidsHt.Count; 0 < outerIndex; outerIndex--)
      {
        Guid currKey = typeGuidVersionGuidsHt.ElementAt(outerIndex - 1).Key;
        if (1 < typeGuidVersionGuidsHt[currKey].Count)
        {
          for (int innerIndex = typeGuidVersionGuidsHt[currKey].Count; 0 < innerIndex; innerIndex--)
          {
            Guid tmpVG = typeGuidVersionGuidsHt[currKey].ElementAt(innerIndex - 1);
            if (versionGuidExisitingLibElementGuidsHt[tmpVG].Count < typeGuidMaxBdTypeNumberHt[currKey])
            {
              versionGuidExisitingLibElementGuidsHt.Remove(tmpVG);
              typeGuidVersionGuidsHt[currKey].Remove(tmpVG);
            }
          }
          // The counter is a throwaway here. Whatever RemoveTypeWithInvalidDeriveFrom does to it
          // is ignored.
          int currCounter = int.MaxValue;
          RemoveTypeWithInvalidDeriveFrom(typeGuidVersionGuidsHt, elementVersionGuidBdTypeGuidsHt, ref currCounter);
        }
      }

      // These flags are passed by ref to every StoreElement call, so they carry state from one
      // call to the next.
      bool wasInsert = false;
      bool isStandardTypeHandling = false;
      bool hadVersionStorage = false;
      // These three XML documents are created once and shared by all StoreElement and version
      // lookup calls below.
      XmlDocument elementExitanceTaskCardSettings = LibraryVersionService.InitializeElementTaskCardSettings();
      XmlDocument internalLibTaskCardSettings = LibraryVersionService.GetInitialLibraryTaskCardSettingsNode();
      XmlDocument lastUsedLibraryElementVersionStorage = LibraryVersionService.InitializeLibraryElementVersionStorage();

      List<Guid> returnVersionGuids = new List<Guid>();
      // The loop ends once one version has been chosen for each type left after pruning. With no
      // types, a single pass adds nothing, the throw condition is false because 0 equals 0, and
      // the loop exits.
      int originalTypeGuidsCount = typeGuidVersionGuidsHt.Count;
      // Only changes to this counter matter. It starts at int.MaxValue, is decremented for each
      // settled type and is adjusted by the helpers, then compared with the snapshot taken at the
      // start of each pass.
      int tmpTypeGuidsCount = int.MaxValue;

      do
      {
        // A snapshot used to tell whether this pass settled or narrowed anything.
        int counterPerIteration = tmpTypeGuidsCount;

        for (int outerIndex = typeGuidVersionGuidsHt.Count; 0 < outerIndex; outerIndex--)
        {
          Guid currKey = typeGuidVersionGuidsHt.ElementAt(outerIndex - 1).Key;
          // A type with exactly one candidate is settled: the versions it needs are stored, its
          // version is added to the result and the type is removed from the candidates.
          if (1 == typeGuidVersionGuidsHt[currKey].Count)
          {
            Guid tmpVersionGuid = typeGuidVersionGuidsHt[currKey][0];

            // as we only have one version standing in the list further storing handling is save.
            PEDictionary<Guid, Guid> currTypeVersionHt =
              new PEDictionary<Guid, Guid>
              {
                {currKey, tmpVersionGuid}
              };

            // For each type this returns a collection of versions. Only the first version of each
            // non-empty collection is stored.
            var rootBlockTypeVersionStorageHt = libVersionService.DetermineElementsForUndertakeStorage(libPlcFamily, currTypeVersionHt);

            foreach (var typeGuid in rootBlockTypeVersionStorageHt.Keys)
            {
              if (0 < rootBlockTypeVersionStorageHt[typeGuid].Count)
              {
                Guid tmpStandardVersionGuid = rootBlockTypeVersionStorageHt[typeGuid].ElementAt(0);
                libVersionService.StoreElement(controllerTarget, typeGuid, tmpStandardVersionGuid,
                                               internalLibTaskCardSettings, lastUsedLibraryElementVersionStorage, elementExitanceTaskCardSettings,
                                               ref wasInsert, ref isStandardTypeHandling, ref hadVersionStorage, true, false, libPlcFamily);
              }
            }

            if (false == returnVersionGuids.Contains(tmpVersionGuid))
            {
              returnVersionGuids.Add(tmpVersionGuid);
            }

            RemoveTypeWithInvalidDeriveFrom(typeGuidVersionGuidsHt, elementVersionGuidBdTypeGuidsHt, ref tmpTypeGuidsCount);

            // Removing the entry and decrementing the counter is what signals progress to the
            // check after the pass.
            typeGuidVersionGuidsHt.Remove(currKey);
            tmpTypeGuidsCount--;

            // 1. Delete unused versions of types which getting added as standard BD-Type to returnVersionGuids
            foreach (var tmpTypeGuid in elementVersionGuidBdTypeGuidsHt[tmpVersionGuid].Keys)
            {
              // A dependency type that is still unresolved is narrowed to the version the chosen
              // element needs, but only if that version is among its candidates. It then becomes a
              // single-candidate type and is settled in a later pass.
              List<Guid> tmpVersionGuids;
              if (typeGuidVersionGuidsHt.TryGetValue(tmpTypeGuid, out tmpVersionGuids))
              {
                Guid tmpStandardVersionGuid = elementVersionGuidBdTypeGuidsHt[tmpVersionGuid][tmpTypeGuid].ElementAt(0);
                if (tmpVersionGuids.Contains(tmpStandardVersionGuid))
                {
                  RemoveNotNeededVersions(tmpVersionGuids, tmpStandardVersionGuid, ref tmpTypeGuidsCount);
                }
              }
            }
          }
        }

        // No type was settled in this pass. Each fallback below narrows at most one type and then
        // breaks out, so the single-candidate handling runs again before the next fallback is
        // used.
        if (counterPerIteration == tmpTypeGuidsCount)
        {
          // Priority 1 - Take version which is known to project (last version the project was using)
          foreach (var currTypeGuid in typeGuidVersionGuidsHt.Keys)
          {
            // A type is skipped when the project has no recorded version for it, or when that
            // version has no visualization version GUID.
            string versionGuid = libVersionService.GetLibVersionInternal(currTypeGuid, controllerTarget, internalLibTaskCardSettings);
            if (null == versionGuid)
            {
              continue;
            }

            string visualizationVersionGuid = libVersionService.GetVisualizationElementVersionGuidByTypeGuidInternal(controllerTarget, currTypeGuid, versionGuid,
                                                                                                                      internalLibTaskCardSettings, elementExitanceTaskCardSettings);
            if (null == visualizationVersionGuid)
            {
              continue;
            }

            Guid versionGuidToSearch = new Guid(visualizationVersionGuid);

            List<Guid> currVersionGuids = typeGuidVersionGuidsHt[currTypeGuid];
            // The recorded version is used only if it is still a candidate and TypeHasDerivedTos
            // returns false for the type.
            if (currVersionGuids.Contains(versionGuidToSearch) && (!TypeHasDerivedTos(currTypeGuid, currVersionGuids, typeGuidVersionGuidsHt)))
            {
              RemoveNotNeededVersions(currVersionGuids, versionGuidToSearch, ref tmpTypeGuidsCount);
              break;
            }
          }

          // No known version left. Take latest version.
          if (counterPerIteration == tmpTypeGuidsCount)
          {
            foreach (var currTypeGuid in typeGuidVersionGuidsHt.Keys)
            {
              List<Guid> currVersionGuids = typeGuidVersionGuidsHt[currTypeGuid];
              // Guid.Empty means no latest version could be found among the candidates.
              Guid latestVersionGuidOfTypeGuid = libVersionService.GetLatestVersionGuid(libPlcFamily, currTypeGuid, currVersionGuids);
              if (latestVersionGuidOfTypeGuid != Guid.Empty && currVersionGuids.Contains(latestVersionGuidOfTypeGuid) && (!TypeHasDerivedTos(currTypeGuid, currVersionGuids, typeGuidVersionGuidsHt)))
              {
                RemoveNotNeededVersions(currVersionGuids, latestVersionGuidOfTypeGuid, ref tmpTypeGuidsCount);
                break;
              }
            }
          }

          // Nothing could be decided for the remaining types, so no further pass can progress.
          if (counterPerIteration == tmpTypeGuidsCount && originalTypeGuidsCount != returnVersionGuids.Count)
          {
            // This is reached only when neither the project's recorded version nor the latest
            // version narrowed any type in this pass.
            throw new BlockLogicException("No version could be determined for the remaining library types!");
          }
        }
      }
      while ((originalTypeGuidsCount != returnVersionGuids.Count));

      // Each chosen version must still have its part map, otherwise an exception is thrown.
      IList<IIdentifiedPlcLibraryElementPart> lcsRef = new List<IIdentifiedPlcLibraryElementPart>();
      foreach (Guid vg in returnVersionGuids)
      {
        IDictionary<String, ICoreObject> vgHt;
        if (false == versionGuidExisitingLibElementGuidsHt.TryGetValue(vg, out vgHt))
        {
          throw new BlockLogicException("No entry found in dictionary for version guid '" + vg + "' !");
        }

        foreach (String partInformationId in vgHt.Keys)
        {
          lcsRef.Add(new IdentifiedPlcLibraryElementPart(GeneratePartInformationForId(partInformationId), vgHt[partInformationId]));
        }
      }

      // Fill SFX-Candidates in too
      var sfbNumHtTypeGuidHt = libVersionService.LCSResourceManager.SfbNumHtTypeGuidHt(controllerTarget);
      var sfcNumHtTypeGuidHt = libVersionService.LCSResourceManager.SfcNumHtTypeGuidHt(controllerTarget);
      // A candidate is skipped silently if its number is not mapped, if no project version or
      // visualization version is recorded, if no type object is found, or if no referencing
      // instruction exists.
      for (int innerIndex = sfxInstructionCandidates.Count; 0 < innerIndex; innerIndex--)
      {
        PlcLibraryPartInformation tmpVG = sfxInstructionCandidates.ElementAt(innerIndex - 1);
        var ht = (BlockClass.SystemFunctionBlock == tmpVG.Type) ? sfbNumHtTypeGuidHt : sfcNumHtTypeGuidHt;
        Guid sfxTypeGuid;
        if (!ht.TryGetValue(tmpVG.Number, out sfxTypeGuid))
        {
          continue;
        }

        string sfxStandardVersionGuid = libVersionService.GetLibVersionInternal(sfxTypeGuid, controllerTarget, internalLibTaskCardSettings);
        if (null == sfxStandardVersionGuid)
        {
          continue;
        }

        string sfxStandardVisualizationVersionGuid = libVersionService.GetVisualizationElementVersionGuidByTypeGuidInternal(controllerTarget, sfxTypeGuid, sfxStandardVersionGuid,
                                                                                                                            internalLibTaskCardSettings, elementExitanceTaskCardSettings);
        if (null == sfxStandardVisualizationVersionGuid)
        {
          continue;
        }

        ICoreObject obj = m_LibraryContentService.FindTypeByVersionGuid(new Guid(sfxStandardVisualizationVersionGuid), controllerTarget);
        if (null == obj)
        {
          continue;
        }

        ICoreObject referencingInstruction = GetSfxFromInstruction(obj, libPlcFamily, tmpVG.Type, tmpVG.Number);
        if (null == referencingInstruction)
        {
          continue;
        }

        // The original part information is paired with the instruction object that was resolved
        // for it.
        lcsRef.Add(new IdentifiedPlcLibraryElementPart(tmpVG, referencingInstruction));
      }
      return lcsRef;
    }

    /// <summary>
    /// Calls are compiled only when DEBUG is defined, and the body is empty, so a call has no
    /// effect in either build.
    /// </summary>
    [System.Diagnostics.Conditional("DEBUG")]
    [System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
    private static void Trace(string format, params object[] args)
    {
    }

    #endregion

    #region IBusinessLogicObjectFactory Members

    public Siemens.Automation.ObjectFrame.BusinessLogic.IBusinessLogicObject CreateBusinessLogicObject(Siemens.Automation.ObjectFrame.ICoreObject coreObject, int serviceCookie)
    {
      // A null is returned for every core object, so this factory never supplies a business logic
      // object.
      return null;
    }

    #endregion

    #region IDeletingHook Members

    /// <summary>
    /// Records which project library element a code block came from, for use by OnDelete. Nothing
    /// is recorded during a copy operation, for non-code-block objects, for objects without a
    /// target, when the target itself is being deleted, or when version storage is not allowed for
    /// the target.
    /// </summary>
    void Siemens.Automation.ObjectFrame.BusinessLogic.IDeletingHook.OnDeleting(Siemens.Automation.ObjectFrame.ICoreObject objectToDelete, Siemens.Automation.ObjectFrame.IDeleteContext deleteContext)
    {
      if (GlobalContext.CurrentContext == OperationContext.Copy)
      {
        return;
      }
      if (!objectToDelete.IsTypeOf(Siemens.Welrator.Lang.Model.Blocks.CodeBlockData.FullName))
      {
        return;
      }

      ICoreObject controllerTarget = objectToDelete.GetTarget();
      if (null == controllerTarget)
      {
        return;
      }

      // In multi selection mode there will be an OnDeleting hook for all selected objects, first and then for any object an OnDelete hook
      // We are only interested in deleting objects if the code block is not anyhow marked for deletion via the multiselection list 
      if (deleteContext.IsDeleteObject(controllerTarget))
      {
        return;
      }

      if (false == m_LibraryContentService.LibraryVersionService.VersionStorageIsAllowed(controllerTarget))
      {
        return;
      }

      // The project library element is found by following IsDerivedFrom twice: from the block to
      // an intermediate object, and from there to the element. If either link is missing, nothing
      // is recorded.
      ICoreObject vgAttrib = objectToDelete.GetLinkedObject(CoreLibraryType.IsDerivedFrom);
      ICoreObject projectLibElement = (null != vgAttrib) ? vgAttrib.GetLinkedObject(CoreLibraryType.IsDerivedFrom) : null;
      if (null != projectLibElement)
      {
        PEDictionary<ICoreObject, ICoreObject> htObj;
        if (false == m_ControllerTargetLibraryCodeBlockProjLibElementHtHt.TryGetValue(controllerTarget, out htObj))
        {
          htObj = new PEDictionary<ICoreObject, ICoreObject>();
          m_ControllerTargetLibraryCodeBlockProjLibElementHtHt.Add(controllerTarget, htObj);
        }
        htObj.Add(objectToDelete, projectLibElement);
      }
    }

    #endregion

    #region IDeleteHook Members

    /// <summary>
    /// Uses the records made in OnDeleting to patch renumbered numbers and remove the renumbering
    /// entry of the deleted block. The record is removed afterwards even when no patch is made.
    /// </summary>
    void Siemens.Automation.ObjectFrame.BusinessLogic.IDeleteHook.OnDelete(Siemens.Automation.ObjectFrame.ICoreObject deletedObject, Siemens.Automation.ObjectFrame.IDeleteContext deleteContext)
    {
      if (0 == m_ControllerTargetLibraryCodeBlockProjLibElementHtHt.Count)
      {
        return;
      }
      if (!deletedObject.IsTypeOf(Siemens.Welrator.Lang.Model.Blocks.CodeBlockData.FullName))
      {
        return;
      }

      // The keys are copied to an array first because targets can be removed from the dictionary
      // inside the loop. The loop also runs backwards by index.
      var keys = new ICoreObject[m_ControllerTargetLibraryCodeBlockProjLibElementHtHt.Count];
      m_ControllerTargetLibraryCodeBlockProjLibElementHtHt.Keys.CopyTo(keys, 0);
      for (int index = m_ControllerTargetLibraryCodeBlockProjLibElementHtHt.Count; 0 < index; index--)
      {
        ICoreObject tmpKey = (ICoreObject)keys.GetValue(index - 1);
        ICoreObject projLibElement;
        if (m_ControllerTargetLibraryCodeBlockProjLibElementHtHt[tmpKey].TryGetValue(deletedObject, out projLibElement))
        {
          // If the target is itself being deleted, the patch is skipped, but the record below is
          // still removed.
          if (!tmpKey.IsDeleting && !tmpKey.IsDeleted)
          {
            ICoreTypeObjectAttributes projLibAttributes = projLibElement.GetAttributeSet<ICoreTypeObjectAttributes>();
            XmlElement libInternalStorageRoot = GetLibraryPartRoot(tmpKey, projLibAttributes.VersionId.ToString());
            if (null != libInternalStorageRoot)
            {
              String libPartName = PLCLibraryUtilities.GetLibraryPartName(deletedObject);
              XmlElement renumerationNode = GetLibraryPartNode(libInternalStorageRoot, libPartName);
              if (null != renumerationNode)
              {
                // XmlElement.GetAttribute returns an empty string for a missing attribute, and
                // UInt16.Parse then throws. Both numbers must therefore be present and fit in 0 to
                // 65535.
                UInt16 origNumber = UInt16.Parse(renumerationNode.GetAttribute("OriginalNumber"));
                UInt16 actNumber = UInt16.Parse(renumerationNode.GetAttribute("ActualNumber"));
                String blockType = renumerationNode.GetAttribute("BlockType");
                BlockClass blockClass;
                // Only FB and FC renumbering entries are handled; any other stored block type
                // throws.
                switch (blockType)
                {
                  case "FB": blockClass = BlockClass.FunctionBlock; break;
                  case "FC": blockClass = BlockClass.FunctionUserDefined; break;
                  default:
                    throw new BlockLogicException("Blocktype:" + blockType + " in renumeration storage  for Partname:" + libPartName + " is invalid!");
                }
                IDictionary<ICoreObject, IDictionary<TypeClass, List<UInt16>>> compatibilityHt =
                  new PEDictionary<ICoreObject, IDictionary<TypeClass, List<UInt16>>>();

                // The patch runs before the storage node is deleted, using the actual number as
                // the current value and the original number as the target. The compatibility map
                // is new on each call and is discarded afterwards.
                RenumerationPatchOfAlreadyCopiedParts(projLibElement, blockClass, actNumber, origNumber, tmpKey, false, compatibilityHt);

                DeleteLibraryPartNode(tmpKey, projLibAttributes.VersionId.ToString(), libPartName);
              }
            }
          }
          // Removing the last block of a target also removes the target key, so the emptiness
          // check at the top of OnDelete stays accurate.
          m_ControllerTargetLibraryCodeBlockProjLibElementHtHt[tmpKey].Remove(deletedObject);
          if (0 == m_ControllerTargetLibraryCodeBlockProjLibElementHtHt[tmpKey].Count)
          {
            m_ControllerTargetLibraryCodeBlockProjLibElementHtHt.Remove(tmpKey);
          }
        }
      }
    }

    #endregion

    /// <summary>
    /// The parsed document is cached per interface Version, so two interface data objects with the
    /// same Version share one document. A missing or empty blob returns null, and that result is
    /// not cached, so the blob is loaded again on the next call.
    /// </summary>
    private XmlDocument GetXmlFromPLCArray(IGenericInterfaceData genInterfaceData)
    {
      if (null == genInterfaceData)
      {
        throw new ArgumentNullException("genInterfaceData");
      }

      XmlDocument targetNode;
      if (false == m_VersionGuidPLCArrayHt.TryGetValue(genInterfaceData.Version, out targetNode))
      {
        CoreXmlBlob plcArray = genInterfaceData.PLCArray;
        if (null != plcArray && 0 < plcArray.Length)
        {
          targetNode = plcArray.LoadAsXmlDocument();
          m_VersionGuidPLCArrayHt.Add(genInterfaceData.Version, targetNode);
        }
      }

      return targetNode;
    }

    /// <summary>
    /// Returns the first child of the document root whose Name contains the PLC family as a
    /// substring. If that first match has no children, null is returned and later children are not
    /// checked.
    /// </summary>
    private XmlNode GetTargetNode(IGenericInterfaceData genIf, ICoreObject controllerTarget)
    {
      XmlDocument doc = GetXmlFromPLCArray(genIf);
      if (null == doc)
      {
        return null;
      }
      String libPlcFamily = LCSDefines.GetLibraryPLCFamily(controllerTarget);
      foreach (XmlNode node in doc.FirstChild.ChildNodes)
      {
        if (node.Attributes["Name"].Value.Contains(libPlcFamily))
        {
          return node.HasChildNodes ? node : null;
        }
      }

      return null;
    }

    /// <summary>
    /// Yields lazily every entry under the root's reference containers. Containers without children
    /// are skipped. A null plc includes every container; otherwise a container's Name must contain
    /// plc as a substring.
    /// </summary>
    private IEnumerable<XmlNode> EnumerateReferenceNodes(ICoreObject instructionOrProxy, string plc)
    {
      var genIf = instructionOrProxy.GetAttributeSet<IGenericInterfaceData>();
      var xmlDocument = GetXmlFromPLCArray(genIf);
      if (null == xmlDocument)
      {
        yield break;
      }

      var referenceContainer = xmlDocument.FirstChild; // typeReferenceContainer

      foreach (XmlNode containerNode in referenceContainer.ChildNodes)
      {
        if (!containerNode.HasChildNodes)
        {
          continue;
        }

        if (null != plc && !containerNode.Attributes["Name"].Value.Contains(plc))
        {
          continue;
        }

        foreach (XmlNode node in containerNode.ChildNodes)
        {
          yield return node;
        }
      }
    }

    /// <summary>
    /// Matches the Code attribute ignoring case and returns the first matching node in enumeration
    /// order, or null.
    /// </summary>
    private XmlNode GetReferenceNodeByName(ICoreObject instructionOrProxy, string name, string plc)
    {
      foreach (var node in EnumerateReferenceNodes(instructionOrProxy, plc))
      {
        var nameAttribute = node.Attributes["Code"];
        if (string.Equals(nameAttribute.Value, name, StringComparison.OrdinalIgnoreCase))
        {
          return node;
        }
      }

      return null;
    }

    /// <summary>
    /// Returns the first child of the PLC family node that fits the compiler and passes every
    /// TypeSelector and OperationSelector child. Returns null if there is no PLC family node, no
    /// usable compiler or no matching child.
    /// </summary>
    private XmlNode GetReferenceNodeInternal(IGenericInterfaceData genIf, IList<string> paramName,
                                             IList<ISplSwType> paramType, IList<string> operationName,
                                             IList<string> operationType,
                                             string typeOfCompiler, ICoreObject controllerTarget)
    {
      XmlNode targetNode = GetTargetNode(genIf, controllerTarget);
      if (null == targetNode)
      {
        return null;
      }

      // GetCompiler may replace typeOfCompiler with the standard compiler. A null afterwards means
      // neither compiler applies to this node.
      string standardTypeOfCompiler = GetCompiler(ref typeOfCompiler, targetNode);
      if (null == typeOfCompiler)
      {
        return null;
      }

      ITargetInfoContainer plc = controllerTarget.GetTargetInfo();

      foreach (XmlNode node in targetNode.ChildNodes)
      {
        if (node.HasChildNodes)
        {
          XmlNodeList tmpNodeList = node.ChildNodes;
          IsRightPrivateCompilerState isRightPrivateCompilerState = IsRightPrivateCompiler(tmpNodeList, typeOfCompiler);

          // Any state other than the two cases below falls through, and the next node is tried.
          switch (isRightPrivateCompilerState)
          {
            case IsRightPrivateCompilerState.TRUE_NO_OTHER_TEMPLATES:
              {
                return node;
              }
            case IsRightPrivateCompilerState.TRUE:
              {
                bool internalReturn = true;

                foreach (XmlNode internalNode in tmpNodeList)
                {
                  // A TypeSelector is ignored when no parameter lists are given. Otherwise its
                  // Name must appear in paramName, and at least one supported operand must share
                  // the TypeClass of the parameter at the same index. paramName and paramType are
                  // therefore expected to be parallel lists.
                  if (internalNode.Name == "TypeSelector")
                  {
                    if (null == paramName || null == paramType)
                    {
                      continue;
                    }
                    XmlAttribute foundNodeParamName = internalNode.Attributes["Name"];
                    if (null == foundNodeParamName)
                    {
                      throw new BlockLogicException("Error getting Name of TypeSelector child!");
                    }
                    int indexTypesPossible = paramName.IndexOf(foundNodeParamName.Value);
                    if (-1 == indexTypesPossible)
                    {
                      internalReturn = false;
                      break;
                    }

                    TypeClass foundParamType = paramType[indexTypesPossible].TypeClass;

                    IEnumerable<ISplSwType> allDataTypes = EnumerateSupportedOperands(internalNode, plc);

                    if (!allDataTypes.All(e => e.TypeClass != foundParamType))
                    {
                      continue;
                    }

                    internalReturn = false;
                    break;
                  }
                  else if (internalNode.Name == "OperationSelector" && null != operationName)
                  {
                    XmlAttribute foundNodeParamName = internalNode.Attributes["Name"];
                    if (null == foundNodeParamName)
                    {
                      throw new BlockLogicException("Error getting Name of OperandSelector child!");
                    }
                    int indexTypesPossible = operationName.IndexOf(foundNodeParamName.Value);
                    if (-1 == indexTypesPossible)
                    {
                      internalReturn = false;
                      break;
                    }

                    XmlAttribute foundNodeExpectedParamType = internalNode.Attributes["Value"];
                    if (null == foundNodeExpectedParamType)
                    {
                      throw new BlockLogicException("Error getting Value of OperandSelector child!");
                    }
                    IList<string> operationTypes = foundNodeExpectedParamType.Value.Split(' ');
                    if (!operationTypes.Contains(operationType[indexTypesPossible]))
                    {
                      internalReturn = false;
                      break;
                    }

                  }
                }

                if (!internalReturn)
                {
                  continue;
                }

                return node;
              }
          }
        }
        else
        {
          // A childless node is accepted only when the requested or the standard compiler is the
          // fixed default compiler name.
          if (typeOfCompiler == "Siemens.Simatic.IECPL"
              || standardTypeOfCompiler == "Siemens.Simatic.IECPL")
          {
            return node;
          }
        }
      }

      return null;
    }

    /// <summary>
    /// Reads the compilers named in ContainedCompiler, separated by spaces, or from the fallback
    /// retriever when that attribute is absent. It looks up the standard compiler for the requested
    /// one. If the requested compiler is not contained, the argument is replaced by that standard
    /// compiler, which is null when the lookup fails. For example, with A requested, B C contained
    /// and A mapped to B, typeOfCompiler becomes B and B is returned.
    /// </summary>
    private string GetCompiler(ref string typeOfCompiler, XmlNode node)
    {
      String containedCompiler = (node.Attributes["ContainedCompiler"] == null
                                    ? TemporaryFallBackRetrieverUntilAllProjectsPerformedARemoveAllLibraryElementsGetCompiler(node)
                                    : node.Attributes["ContainedCompiler"].Value);

      string[] containedCompilers = containedCompiler.Split(' ');
      String standardTypeOfCompiler;
      m_LibraryContentService.LibraryVersionService.LCSResourceManager.PrivateCompilerDict.TryGetValue(typeOfCompiler,
                                                                                                       out
                                                                                                         standardTypeOfCompiler);

      if (!containedCompilers.Contains(typeOfCompiler))
      {
        typeOfCompiler = standardTypeOfCompiler;
      }
      return standardTypeOfCompiler;
    }

    /// <summary>
    /// Yields lazily. SelectedTypes lists type names separated by spaces, each resolved through the
    /// target. AdvancedType builds one type from its DataType, DataTypeNumber and DataTypeName
    /// attributes. Children with any other name are ignored.
    /// </summary>
    private static IEnumerable<ISplSwType> EnumerateSupportedOperands(XmlNode node, VELVOTROInfo plc)
    {
      foreach (XmlNode internalNode in node.ChildNodes)
      {
        switch (internalNode.Name)
        {
          case "SelectedTypes":
            {
              foreach (var typeName in internalNode.InnerText.Split(' '))
              {
                ISplSwType foundParmType = plc.ResolveType(typeName);
                yield return foundParmType;
              }
              break;
            }
          case "AdvancedType":
            {
              String dataTypeName = internalNode.Attributes["DataTypeName"].Value;
              TypeClass dataType = internalNode.Attributes["DataType"].Value.AsOperandType();
              UInt32 dataTypeNumber = UInt32.Parse(internalNode.Attributes["DataTypeNumber"].Value);
              RId2 dataTypeRid = PLCLibraryUtilities.TypeToRid(dataType, dataTypeNumber);
              ISplSwType foundParmType = SplTypes.GetCompatibilityWrapperFactory().CreateType(dataType, (uint)dataTypeRid, dataTypeName);
              yield return foundParmType;
              break;
            }
        }
      }
    }

    #region VELVOTROLibraryServiceInternal Members

    /// <summary>
    /// Returns a list with at most one entry, taken from the first node that FilterCodeBlock
    /// accepts. That entry is the Value of its first child when that child is a
    /// PrivateCompilerSelector, and otherwise the fixed default compiler name. The list is empty
    /// when there is no target node or no node matches. FilterCodeBlock receives codeBlockName by
    /// ref and may change it for later nodes.
    /// </summary>
    List<string> VELVOTROLibraryServiceInternal.GetTypeOfCompilerForCodeBlock(string codeBlockName,
                                                                          IGenericInterfaceData genIf,
                                                                          string versionGuid,
                                                                          ICoreObject controllerTarget)
    {
      XmlNode targetNode = GetTargetNode(genIf, controllerTarget);
      if (null == targetNode)
      {
        return new List<string>();
      }
      var typeOfCompilers = new List<string>();
      foreach (XmlNode node in targetNode.ChildNodes)
      {
        if (FilterCodeBlock(node, ref codeBlockName, versionGuid, controllerTarget))
        {
          XmlNodeList tmpNodeList = node.ChildNodes;
          if (node.HasChildNodes && tmpNodeList[0].Name == "PrivateCompilerSelector")
          {
            typeOfCompilers.Add(tmpNodeList[0].Attributes["Value"].Value);
          }
          else
          {
            typeOfCompilers.Add("Siemens.Simatic.IECPL");
          }
          break;
        }
      }
      return typeOfCompilers;
    }

    #endregion
  }
}
