namespace Siemens.Welrator.Lang.Make.DOL.DataCollection.Tasks
{
  using Siemens.Automation.ObjectFrame;
  using Siemens.Automation.ObjectFrame.BusinessLogic;
  using Siemens.Automation.ObjectFrame.Extensions;
  using Siemens.Automation.ObjectFrame.Filter;
  using Siemens.Welrator.Lang.Blocks.DOLExternal;
  using Siemens.Welrator.Lang.Build.DOLExternal;
  using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
  using Siemens.Welrator.Lang.IdentManager.DOLInternal.DependencyStructures;
  using Siemens.Welrator.Lang.Model.Blocks;
  using Siemens.Welrator.Lang.Model.Structures;
  using Siemens.Welrator.Lang.PlcLibrary.DOLExternal;
  using Siemens.Welrator.Lang.PLInternal.BlockInterface;
  using Siemens.Welrator.Lang.ProgUnit.DOLInternal;
  using Siemens.Welrator.Lang.Toolbox;
  using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
  using Siemens.Welrator.PlcLanguages.BlockLogic;
  using Siemens.Welrator.PlcLanguages.BlockLogic.ThinInterface;
  using Siemens.Welrator.PlcLanguages.PLInternal;
  using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
  using System;
  using System.Collections.Generic;
  using System.Linq;
  using DomainModel = Siemens.Automation.DomainModel;
  using Models = Siemens.Welrator.Lang.Model;
  using Siemens.Welrator.Lang.ProgUnit.DOLExternal;
  using Siemens.Welrator.PlcLanguages.PLExternal;

  // Task which handles all aspects of library block usage inside the target.
  // Outdated library elements are replaced with newer versions, blacklisted elements are removed
  // instruction proxies without connection to an instruction are removed, etc.
  // Objects handled in the TIA PLC language domain model can not be updated during task card target
  // transformation, therefore this task is not itself part of the target transformation.
  internal sealed class LibraryBlocksUpdater
  {
    public static LibraryBlocksUpdater CheckAndUpdate(VELVOTROInfo plc, bool forceCheck = false, bool finalPhase = true)
    {
      // The timestamp check runs before forceCheck is tested, so it is always evaluated. When
      // finalPhase is true, the current task card time is stored even on a forced run. Swapping
      // the operands would skip that store whenever forceCheck is true.
      bool needToCheck = HasLibVersionChangedSinceLastCompile(plc, finalPhase) || forceCheck;
      if (!needToCheck)
      {
        // A null result means the library was not checked at all, so callers must handle null.
        return null;
      }

      // Through precondition checks we can be sure that the PLC has a library.
      var result = new LibraryBlocksUpdater(plc);
      // Library blocks are updated if the current version of the block is no longer valid.
      result.CheckVersionOfLibraryElements();
      // Outputs of instruction proxies get flags to show if the instruction needs to be recompiled if the versions of the linked blocks have changed.
      result.CheckVersionOfInstructionProxies();
      return result;
    }

    private LibraryBlocksUpdater(VELVOTROInfo plc, VelvoTroLibTargetAccess libAccess = null)
    {
      this.PLC = plc ?? throw new ArgumentNullException(nameof(plc));
      this.LibAccess = libAccess ?? plc.PlcLibrary;
      this.CoreContext = plc.ControllerTarget.Context;
    }

    // Check version IDs of all instruction proxies which not are deleted.
    // Proxies with a version ID which is not valid any more need to be recompiled,
    // because the instruction linked instruction wil be no longer available at run time.
    private void CheckVersionOfInstructionProxies()
    {
      ICoreObject programBlocksFolder = this.PLC.ProgramBlocksFolder;
      // Query to get the version ID of all instruction proxies inside the given PLC.
      var getIprVersionsQuery = "USING Siemens.Automation.ObjectFrame "
        + " USING Siemens.Simatic.Lang.Model.Blocks USING Siemens.Simatic.Lang.Model.Idents USING Siemens.Simatic.Lang.Model.Structures USING Siemens.Simatic.Lang.Model.OOP" +
        " SELECT proxy.ID, proxy.IGenericInterfaceData.Version" +
        " FROM OBJECTS (" + programBlocksFolder.GetObjectType().FullName + ") folder, " +
        " folder->Children<IECPLInstructionProxyData> proxy" +
        " WHERE NOT HASLINKS(proxy, DerivesTo)";
      IQueryExpression getInstructionProxyVersionIds = this.CoreContext.CreateQuery(getIprVersionsQuery);

      // Loop all instruction proxies and check if the version is still valid inside the library.
      // LibraryBlockUpdater only needs to be called if an version id is not valid anymore.
      // Short running querys should be done outside the loop because an existing reader prevents write operations.
      using (IResultReader iprVersionIds = this.CoreContext.ExecuteValueQuery(getInstructionProxyVersionIds,
                                                           new List<ICoreObject>() { programBlocksFolder },
                                                           GenericAccessMode.openForRead,
                                                           ReaderBehavior.BatchReader))
      {
        while (iprVersionIds.Read())
        {
          PlcLibElementVersionId versionId = new PlcLibElementVersionId((Guid)iprVersionIds[1]);
          // The version ID alone identifies the element, so no part name is passed.
          const string partName = null; // Concrete part name; from IPR possible but not needed when using version ID.
          ValidationResult isValid = this.LibAccess.IsValid(versionId, partName);
          if (isValid != ValidationResult.IsValid)
          {
            // Get linked instruction.
            var iprId = (ObjectId)iprVersionIds[0];
            ICoreObject ipr = this.CoreContext.LookupInstance(iprId);
            IIdentManagerProgramXRef identManager = PLC.Services.Get<IIdentManagerProgramXRef>();
            // Every block that uses the proxy is marked for recompilation with the flag true. The
            // proxy itself is not touched.
            foreach (ICoreObject usage in identManager.DetermineUsagesOfInstructionProxy(ipr))
            {
              MakeUtilities.SetMakeBlock(usage, true);
            }
          }
        }
      }
    }

    // Go through all library elements in the compilation target and check versions.
    private void CheckVersionOfLibraryElements()
    {
      ICoreObject controllerTarget = this.PLC.ControllerTarget;
      // Check the version of the library elements.
      // Query to get the version ID of all library elements inside the given PLC.
      // ID and version ID are used. All blocks with a version ID need to be updated with the latest version of the library.
      var getLibElementVersions = "USING Siemens.Automation.ObjectFrame " +
        " USING Siemens.Simatic.Lang.Model.Blocks USING Siemens.Simatic.Lang.Model.Idents USING Siemens.Simatic.Lang.Model.Structures USING Siemens.Simatic.Lang.Model.OOP" +
        " SELECT block.ID, block.ICoreTypeObjectAttributes.VersionId" +
          ", block.IGeneralBlockSourceData.OriginalPartName" +
          ", block.IMakeData.SeqNo, block.IMakeData.SeqIndex" +
        " FROM OBJECTS (" + controllerTarget.GetObjectType().FullName + ") target,  target->SWObjectsBelongingToMe<CodeBlockData, UserTypeData, FunctionBlockTemplateData> block" +
        " WHERE block.ICoreTypeObjectAttributes.VersionId <> $emptyGuid";
      IQueryExpression getLibElementVersionIds = this.CoreContext.CreateQuery(getLibElementVersions);
      getLibElementVersionIds.Parameters["emptyGuid"].Value = Guid.Empty;

      // Loop all library elements and check if the version is still valid inside the library.
      // Short running querys should be done outside the loop because an existing reader prevents write operations.
      using (IResultReader libElementVersionIds = this.CoreContext.ExecuteValueQuery(getLibElementVersionIds,
                                                           new List<ICoreObject>() { controllerTarget },
                                                           GenericAccessMode.openForRead,
                                                           ReaderBehavior.BatchReader))
      {
        while (libElementVersionIds.Read())
        {
          var versionId = new PlcLibElementVersionId((Guid)libElementVersionIds[1]);
          var partName = (string)libElementVersionIds[2];
          ValidationResult isValid = this.LibAccess.IsValid(versionId, partName);
          if (isValid != ValidationResult.IsValid)
          {
            // Get library element.
            var libElementId = (ObjectId)libElementVersionIds[0];
            ICoreObject libElement = this.CoreContext.LookupInstance(libElementId);
            // Update library element.
            this.UpdateLibElement(libElement, versionId, partName);
          }
          else if ((ushort)libElementVersionIds[3] != 0 || (ushort)libElementVersionIds[4] != 0)
          {
            var libElementId = (ObjectId)libElementVersionIds[0];
            ICoreObject libElement = this.CoreContext.LookupInstance(libElementId);
            MakeUtil.SetSeqID(libElement, 0);
          }
        }
      }
    }

    // Update the library blocks and create new links to them.
    private void UpdateLibElement(ICoreObject libElement, PlcLibElementVersionId versionId, string partName)
    {
      string name = libElement.GetName();
      Models.Blocks.IGeneralBlockSourceData generalBlockSourceData = libElement.GetAttributeSet<Models.Blocks.IGeneralBlockSourceData>();
      BlockClass bt = generalBlockSourceData.BlockType.ToBlockClass();
      int number = generalBlockSourceData.Number;
      // The IsDerivedFrom link is read before any delete. The non-fail-safe path deletes
      // libElement and nulls it, and this link is still needed afterwards for the symbol check.
      ICoreObject isDerivedFromLink = libElement.GetLinkedObject(CoreObject.IsDerivedFrom);

      // Library blocks which need no update in this scenario
      if (this.PLC.IsClassicPLC && AvoidUpdateClassicSfx(libElement, bt))
      {
        return;
      }

      // Special treatment for FChannel to remain the link FChannelInfoToFunctionBlockLink even during the blockversion update.
      ICoreObject[] fchannelInfos = null;
      DomainModel.IFailSafe failSafe = libElement.TryGetAttributeSet<DomainModel.IFailSafe>();
      bool isFailSafe = this.PLC.IsPlusPLC && failSafe != null && failSafe.IsFailSafe;
      // Fail-safe elements are kept until the copy succeeds, so their F-channel info links can be
      // moved to the new block. All other elements are deleted before the copy, presumably so the
      // new version does not meet the old one in the PLC.
      if (isFailSafe)
      {
        //In case of F-CH, we need to save the links for infos to fblocks, so that we should put them back for the new f-block.
        fchannelInfos = libElement.GetLinkedObjects("ChannelFunctionBlockToFChannelInfos").ToArray();
      }
      else
      {
        // replacing of fbts require an additional step
        libElement.Delete();
        libElement = null;
      }

      // The library is asked for exactly the stored version with the concrete part name. With
      // DontReuseExistingBlocks, an existing block is not reused.
      LookupCriteria lookupCriteria = ((LookupCriteria)new LookupExactVersion(versionId)).WithConcretePartName(partName);
      IIECPLObject libBlock = this.LibAccess.CopyToPlc(lookupCriteria, LookupContext.IdeMakeBlock | LookupContext.DontReuseExistingBlocks)?.ConcretePart;
      // On the non-fail-safe path libElement is already null, so the reference check only excludes
      // the case where a fail-safe element came back unchanged from the copy.
      if (!(libBlock is null) && !ReferenceEquals(libBlock.CoreObject, libElement))
      {
        if (isFailSafe)
        {
          // Restoring links for F-channel.
          libElement.Delete();
          //Put back CommonToSIS links for channel infos.
          foreach (ICoreObject item in fchannelInfos)
          {
            libBlock.CoreObject.AddLink("ChannelFunctionBlockToFChannelInfos", item);
          }
        }
        else
        {
          CheckAndUpdateSymbolInformation(libBlock.CoreObject, isDerivedFromLink, versionId.ToString(), libBlock.PlcLibraryInfo?.VersionGuid.ToString());
        }
        // If the new block has a different block type, the old name and number are not applied to
        // it.
        if (libBlock.Blocktype != bt)
        {
          return;
        }
        libBlock.CoreObject.SetName(name);
        // The old number is restored only for FC and FB code blocks, and only when it differs from
        // the number the copy assigned.
        if (libBlock is ICodeBlock && number != libBlock.Number && (libBlock.Blocktype == BlockClass.Function
                                          || libBlock.Blocktype == BlockClass.FunctionBlock))
        {
          libBlock.SetNumber(number); //restore the changes
        }
      }
      else if (isFailSafe)
      {
        // restore the delete of the udt's (see above), because no new udt is copied.
        // temporary delete legacy call for SFx library migration
        if (name != "F_MUT_P") //The check to remove this code for SFx will be done in the cloud, for the rest of the users we are not causing any harm
        {
          return;
        }

        if ((string)CoreExtensions.GetWorkingContext(libElement).ApplicationId != "Hwcn.Application.Test")
        {
          return;
        }

        ICoreObject instructionVersion = libElement.GetLinkedObject(CoreObject.IsDerivedFrom);
        if (instructionVersion is null)
        {
          return;
        }
        //Setting Makebit to changed for FX instructions in case previous version of lib is loaded when coming from 13, since we won't get the correct library version of fx.
        IIdentManagerProgramXRef identManagerProgramXRef = CoreExtensions.DlcLocater(libElement).GetCommonService<IIdentManagerProgramXRef>();
        foreach (ICoreObject usage in identManagerProgramXRef.DetermineUsagesOfInstructionProxy(instructionVersion))
        {
          // Here the callers are marked with the flag false, unlike the true used for stale
          // proxies.
          MakeUtilities.SetMakeBlock(usage, false);
        }
      }
    }

    // Checks if it is relevant to check for the Symbol Information changes and updates the existing Version ID's after Save as.
    private void CheckAndUpdateSymbolInformation(ICoreObject libElement, ICoreObject linkedProxy, string oldVersionGuid, string newVersionGuid)
    {
      // This applies only to code blocks on Plus PLCs that have a linked proxy. Other elements are
      // skipped silently.
      if (libElement is object && linkedProxy is object && this.PLC.IsPlusPLC && libElement.IsCodeBlockData())
      {
        // Symbol information is compared only when both version GUIDs are present and they differ,
        // ignoring case. An empty GUID or the same version leaves usages unmarked.
        if (oldVersionGuid.IsNullOrEmpty() || newVersionGuid.IsNullOrEmpty()
          || oldVersionGuid.Equals(newVersionGuid, StringComparison.InvariantCultureIgnoreCase))
        {
          return;
        }

        IdentModified identModified = PLCLibrarySymbolInformation.CheckSymbolInformationValues(this.PLC.ControllerTarget, this.PLC.Services.Get<VELVOTROLibraryServiceInternal>(), oldVersionGuid, newVersionGuid);
        if (identModified != IdentModified.no)
        {
          IIdentManagerProgramXRef identManagerXrefService = CoreExtensions.DlcLocater(linkedProxy).GetCommonService<IIdentManagerProgramXRef>();
          foreach (ICoreObject usage in identManagerXrefService.DetermineUsagesOfInstructionProxy(linkedProxy))
          {
            // Callers of the proxy are raised to the HwChanged make level when the library reports
            // modified symbol information.
            MakeUtilities.SetMakeLevel(usage, MakeLevel.HwChanged, true);
          }
        }
      }
    }

    // No update for classic library elements with masked enum parameter when they are not used in the block and only exist as
    // as instance declaration in a block used in the block, e.g. has currently no need to have a certain version inside the set of allowed versions
    private static bool AvoidUpdateClassicSfx(ICoreObject libElement, BlockClass bt)
    {
      if (bt == BlockClass.SfbDataBlock || bt == BlockClass.SystemFunction)
      {
        ICoreObject instructionVersion = libElement.GetLinkedObject(CoreObject.IsDerivedFrom);
        if (instructionVersion != null && instructionVersion.HasLinks(IECPLInstructionProxyData.DependsOnInverse))
        {
          // The update is skipped only when no block uses the element's interface. In that case
          // its callers are marked for a signature change, without a bincode change and without
          // marking the sequence index.
          if (!InterfaceModelHelper.EnumerateBlocksWhereInterfaceIsUsed(libElement, false, true, false, false).Any())
          {
            MakeUtilities.MarkCallersForMake(libElement,
              MakeLevel.SignatureChanged, MakeLevel.BincodeNotChanged);
            return true;
          }
        }
      }
      return false;
    }

    private VELVOTROInfo PLC { get; }

    private VelvoTroLibTargetAccess LibAccess { get; }

    private ICoreContext CoreContext { get; }

    // Check if the library has changed since last compilation.
    // The time stamp of the task card is used to check if a library version has changed.
    // When the library blocks are updated the task card settings modification time is updated.
    // The last checked value of LastTaskCardSettingCompileTime which is an expando data value is compared to the current time stamp of the taskcard settings modification_.
    // If the last checked value is different from the latest time stamp the library blocks are checked for an update.
    internal static bool HasLibVersionChangedSinceLastCompile(VELVOTROInfo plc, bool update)
    {
      ICoreObject programInfo = plc.ProgramInfo;
      DateTime taskCardSettingsModification = programInfo.GetAttributeSet<Models.Blocks.IProgramInformationSourceData>().LastTaskCardSettingsModification;
      IGenericAttributeSet expandoData = programInfo.GetIECPLExpandoData();
      var lastLibVersionChange = expandoData.GetAttribute<DateTime>("LastLibVersionChange");
      // Equality is the only "unchanged" case. A task card time older or newer than the stored
      // value both count as a change. If the expando value was never set, it is compared as read
      // here.
      if (lastLibVersionChange == taskCardSettingsModification)
      {
        return false;
      }
      if (update)
      {
        // The timestamp is stored only when update is set. A non-final call therefore leaves the
        // stored value unchanged, and a later final call still sees the change and stores it.
        expandoData.SetAttribute("LastLibVersionChange", taskCardSettingsModification);
      }
      return true;
    }

    // Get all instruction proxies and check if they have valid instructions.
    // Instruction proxies without instructions are removed.
    internal static DisallowedLibElementCollector RemoveUnusedLibraryElements(VELVOTROInfo plc, bool allLibElementsAndFolders, bool isCompilationSuccess, MakeScope makeScope)
    {
      if (plc is null)
      {
        throw new ArgumentNullException(nameof(plc));
      }

      // Step 1 : In Project as SPL Library cleanup is not desired
      if (!allLibElementsAndFolders)
      {
        // In specific context remove IDB
        if (isCompilationSuccess && makeScope == MakeScope.TransmitCodeStage)
        {
          RemoveUnreferencedIDBofLibBlocks(plc);
        }

        return CleanupInstructionProxies(plc);
      }

      // Step 2: In SPL library define root set + dependencies and delete what is not needed.
      RemoveUnreferencedIDBofLibBlocks(plc);
      // Elements reached from the root set go into libElementsInUse. Candidates go into
      // libElementsToBeDeleted. Whatever is still a candidate after the loop below is deleted.
      var libElementsInUse = new Automation.Basics.Collections.Generic.PEHashSet<ICoreObject>(32);
      var libElementsToBeDeleted = new Automation.Basics.Collections.Generic.PEHashSet<ICoreObject>();

      ICoreObject controllerTarget = plc.ControllerTarget;
      ICoreObject systemDatatypesFolder = plc.GetFolder(SplFolder.SystemDatatypes);
      // Build the root set
      IterateInstructionProxies(plc, libElementsInUse, libElementsToBeDeleted);
      IterateLibraryElements(controllerTarget, systemDatatypesFolder, libElementsInUse, libElementsToBeDeleted);

      foreach (ICoreObject libElement in libElementsInUse)
      {
        // Remove all library elements which are in use and some which are not, e.g empty library folders shall not be deleted.
        if (!libElementsToBeDeleted.Remove(libElement))
        {
          continue;
        }
        if (libElementsToBeDeleted.Count == 0)
        {
          break;
        }
      }

      // Delete all unused library elements.
      controllerTarget.Context.DeleteObjects(libElementsToBeDeleted.ToArray());

      // Delete now empty folders in the "SPL" library like "GraphicsIcons"
      TryDeleteFolder(plc.GetFolder(SplFolder.GraphicsIcons), andParentFolder: true);
      // Delete the aggregating folder "SPL"
      TryDeleteFolder(systemDatatypesFolder);

      // The collector receives the final in-use set, after all deletions.
      return DisallowedLibElementCollector.Collect(plc, libElementsInUse);
    }

    private static void RemoveUnreferencedIDBofLibBlocks(VELVOTROInfo plc)
    {
      var identManagerXRef = plc.Services.Get<IIdentManagerProgramXRef>();
      // Get all IDB fo library blocks.
      ICoreObject[] unusedIdbs = identManagerXRef.GetAllUnreferencedIDBOfLibElements(plc);
      var idbsToDelete = new List<ICoreObject>();
      if (unusedIdbs.Length > 0)
      {
        // get first context
        ICoreContext coreContext = unusedIdbs[0].Context;
        // Instance data flagged NeverRemoveFromSystemFolder is never deleted. The flag defaults to
        // false when it is absent.
        ICoreObject[] idbsFiltered = unusedIdbs.Where(c => !c.GetIECPLExpandoData("NeverRemoveFromSystemFolder", defaultValue: false)).ToArray();
        if (idbsFiltered.Count() != 0)
        {
          // we found IDBs, so fetch System blocks folder - not null guaranteed because we found the instance in it
          idbsToDelete = GetSystemBlocksFolderInsideUnit(idbsFiltered);

          // delete the IDBs
          coreContext.DeleteObjects(idbsFiltered);
        }

        // delete the folder if empty
        foreach (ICoreObject folder in idbsToDelete)
        {
          // A folder in the list may already have been deleted through an earlier parent deletion,
          // so deleted folders are skipped.
          if (folder.IsDeleted)
          {
            continue;
          }
          TryDeleteFolder(folder, andParentFolder: true);
        }
      }
    }

    private static void IterateInstructionProxies(VELVOTROInfo plc, Automation.Basics.Collections.Generic.PEHashSet<ICoreObject> inUse, Automation.Basics.Collections.Generic.PEHashSet<ICoreObject> toDelete)
    {
      foreach (ICoreObject proxy in EnumerateInstructionProxies(plc))
      {
        // A proxy that still has an instruction is a root and keeps everything it derives to and
        // depends on. A proxy without an instruction becomes a candidate only if no other path
        // already marked it in use.
        if (proxy.HasLinks(IECPLInstructionProxyData.InstructionToInstrProxyInverse))
        {
          AddProxyAndDependentObjects(proxy, inUse, toDelete);
        }
        else if (!inUse.Contains(proxy))
        {
          toDelete.Add(proxy);
        }
      }
    }

    private static void IterateLibraryElements(ICoreObject target, ICoreObject systemDatatypesFolder, Automation.Basics.Collections.Generic.PEHashSet<ICoreObject> inUse, Automation.Basics.Collections.Generic.PEHashSet<ICoreObject> toDelete)
    {
      foreach (ICoreObject libElement in LibraryBlocksUpdater.EnumerateLibTypeElements(target, systemDatatypesFolder))
      {
        // Elements already in use, and elements inside a ControllerDataTypeFolder, are never
        // candidates.
        if (inUse.Contains(libElement) || libElement.GetParent().GetCoreSubtype() == "ControllerDataTypeFolder")
        {
          continue;
        }

        // An element is kept if it has type operand idents, is referenced as a structured tag, or
        // is used by a data block, a technology data block, or a non-library block outside the
        // system datatypes folder. It is also kept if it lies in the safety compiler folder or is
        // a draft UDT version.
        if (libElement.HasLinks(CodeBlockData.SWObjectData2TypeOperandIdentContainerData)
          || LibraryBlocksUpdater.IsStructuredTag(libElement)
          || InterfaceModelHelper.EnumerateBlocksWhereInterfaceIsUsed(libElement, false, false, false, false).Any(b =>
               b.IsDataBlockData() || b.IsExactTypeOf(TechnologicalDataBlockData.TypeId)
                || !b.IsLibElement() && b.GetParent() != systemDatatypesFolder)
          || LibraryBlocksUpdater.IsInsideSafetyLibFolder(libElement)
          || LibraryBlocksUpdater.IsUdtVersionInTestMode(libElement))
        {
          if (libElement.IsCodeBlockData())
          {
            // Code blocks are kept through their instruction version, so the proxy and its
            // dependents are kept as well.
            ICoreObject instructionVersion = libElement.GetLinkedObject(CoreObject.IsDerivedFrom);
            AddProxyAndDependentObjects(instructionVersion, inUse, toDelete);
          }
          else
          {
            AddBlockAndDependents(libElement, inUse);
          }
        }
        else
        {
          toDelete.Add(libElement);
        }
      }
    }

    private static bool IsUdtVersionInTestMode(ICoreObject udtCoreObject)
    {
      ICoreObject instanceRoot = udtCoreObject.GetLinkedObject(CoreObject.IsInstanceOf);
      if (instanceRoot != null && instanceRoot.IsTypeOf(typeof(Siemens.Welrator.Lang.Model.Libraries.UserTypeDataByCopyVersionObject)))
      {
        ICoreLibObjectAttributes libObjectAttrs = instanceRoot.TryGetAttributeSet<ICoreLibObjectAttributes>();
        if (libObjectAttrs == null)
        {
          return false;
        }
        // Only the Draft state counts as test mode. A missing attribute set returns false.
        return (libObjectAttrs.State == CoreLibObjectState.Draft);
      }
      return false;
    }

    private static bool IsInsideSafetyLibFolder(ICoreObject libElement)
    {
      string subType = libElement.GetParent().GetCoreSubtype();
      return subType == "SafetyCompilerBlocksFolder";
    }

    private static bool IsStructuredTag(ICoreObject libElement)
    {
      Automation.ObjectFrame.Meta.TypeId typeId = libElement.GetObjectType().Id;
      if (typeId != UserTypeData.TypeId && typeId != SystemDatatypeData.TypeId)
      {
        return false;
      }
      // Only user and system datatypes can be structured tags. They count as such only while
      // something references them as a data type.
      return libElement.HasLinks(UserTypeData.DataTypeRefInverse);
    }

    private static void TryDeleteFolder(ICoreObject folder, bool andParentFolder = false)
    {
      if (folder is object && folder.IsExactTypeOf(DomainModel.FolderData.TypeId) && !folder.HasLinks(DomainModel.FolderData.AggregatedElements))
      {
        if (andParentFolder)
        {
          ICoreObject parent = folder.GetParent();
          // The parent is deleted instead of the folder only when this empty folder is its only
          // aggregated element. In that case the parent is left empty as well.
          if (parent.GetLinkCount(DomainModel.FolderData.AggregatedElements) == 1)
          {
            parent.Delete();
            return;
          }
        }
        folder.Delete();
      }
    }

    private static void AddProxyAndDependentObjects(ICoreObject proxy, Automation.Basics.Collections.Generic.PEHashSet<ICoreObject> inUse, Automation.Basics.Collections.Generic.PEHashSet<ICoreObject> toDelete)
    {
      // A failed Add means the proxy was already visited. This stops endless recursion over cyclic
      // DependsOn links.
      if (!inUse.Add(proxy))
      {
        return;
      }

      // Ensure that even proxies with a @delete are removed and not kept as current proxy
      toDelete.Remove(proxy);

      foreach (ICoreObject block in proxy.EnumerateLinkedObjects(IECPLInstructionProxyData.DerivesTo))
      {
        AddBlockAndDependents(block, inUse);
      }
      foreach (ICoreObject relatedProxy in proxy.EnumerateLinkedObjects(IECPLInstructionProxyData.DependsOn))
      {
        AddProxyAndDependentObjects(relatedProxy, inUse, toDelete);
      }
    }

    private static void AddBlockAndDependents(ICoreObject block, Automation.Basics.Collections.Generic.PEHashSet<ICoreObject> inUse)
    {
      // The same visited check guards the interface recursion against cycles between blocks.
      if (!inUse.Add(block))
      {
        return;
      }
      foreach (ICoreObject usedObject in InterfaceModelHelper.EnumerateBlocksUsedInBlockInterface(block, false, true, true))
      {
        AddBlockAndDependents(usedObject, inUse);
      }
    }

    // Remove instruction proxies without instruction.
    private static DisallowedLibElementCollector CleanupInstructionProxies(VELVOTROInfo plc)
    {
      var filter = new DisallowedLibElementCollector(plc);
      List<ICoreObject> unlinked = new List<ICoreObject>(4);
      foreach (ICoreObject proxy in EnumerateInstructionProxies(plc))
      {
        // A proxy is kept if it has an instruction or derives to a block. All other proxies are
        // deleted together in one call, after the enumeration has finished.
        if (proxy.HasLinks(IECPLInstructionProxyData.InstructionToInstrProxyInverse)
          || proxy.HasLinks(IECPLInstructionProxyData.DerivesTo))
        {
          filter.CollectProxy(proxy);
        }
        else
        {
          unlinked.Add(proxy);
        }
      }

      if (unlinked.Count > 0)
      {
        plc.ControllerTarget.Context.DeleteObjects(unlinked.ToArray());
      }

      return filter.FilterLibTypeElements(EnumerateLibTypeElements(plc.ControllerTarget, null));
    }

    private static IEnumerable<ICoreObject> EnumerateInstructionProxies(VELVOTROInfo plc)
    {
      ICoreObject programBlocksFolder = plc.ProgramBlocksFolder;
      // IFolderRelations.IECPLInstructionProxyData contains only instruction proxies.
      return programBlocksFolder.EnumerateLinkedObjects(IECPLInstructionProxyData.InRelations.Folder2IECPLInstructionProxyData);
    }

    private static IEnumerable<ICoreObject> EnumerateLibTypeElements(ICoreObject target, ICoreObject systemDatatypesFolder)
    {
      string query = target.SelectBlocks(new string[] { "CodeBlockData",
                                         "UserTypeData",
                                         "SystemDatatypeData",
                                         "FunctionBlockTemplateData" }) +
                     " WHERE " +
                     "block" + ".ICoreTypeObjectAttributes.VersionId <> $emptyGuid" +
                     "    OR " + "block" + ".ICoreAttributes.Parent.Id = $systemDatatypesFolderId";
      IQueryExpression queryExpression = target.Context.CreateQuery(query);
      queryExpression.Parameters["emptyGuid"].Value = Guid.Empty;
      // Without a system datatypes folder, ObjectId.Null is used, so the query matches only
      // elements that have a non-empty version ID.
      queryExpression.Parameters["systemDatatypesFolderId"].Value = systemDatatypesFolder?.Id ?? ObjectId.Null;
      return target.RunQuery(queryExpression);
    }

    // This method checks all provided blocks for owning unit, remembers them and then returns the corresponding SystemBlocksFolder group of the enclosing unit if there is one. Of one PG the same folder is added only once.
    private static List<ICoreObject> GetSystemBlocksFolderInsideUnit(ICoreObject[] blockCoreObjects)
    {
      List<ICoreObject> systemBlocksFolders = new List<ICoreObject>();
      foreach (ICoreObject blockCoreObject in blockCoreObjects)
      {
        if (blockCoreObject.IsInsideUnit())
        {
          ICoreObject unitData = blockCoreObject.GetBaseUnitData();
          ICoreObject programBlocksFolder = unitData?.GetProgramBlocksFolder(throwOnError: false);
          ICoreObject systemBlocksFolderGroup = programBlocksFolder?.FindBySubType(DomainModel.FolderData.AggregatedElements,
            "SystemBlocksFolder");
          ICoreObject systemBlocksFolder = systemBlocksFolderGroup?.FindBySubType(DomainModel.FolderData.AggregatedElements,
            "ProgramResourcesFolder");
          if (systemBlocksFolder != null)
          {
            systemBlocksFolders.Add(systemBlocksFolder);
          }
        }
      }
      return systemBlocksFolders;
    }
  }
}
