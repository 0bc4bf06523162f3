/*
 * Marks an imported declaration as a library element: it clears the library-values state, adjusts
 * the version data's context and state flags, relinks the block's current interface as its library
 * interface and sets make data on the block. For organization blocks it only relinks and freezes.
 * Otherwise the version element is locked, version element links are dropped, and the private
 * SetLibraryData registers the element with the library support where one exists and fills in
 * library data. SetLongFunctionData separately stores the tracking guid and current model version
 * for objects inside master copies.
 */
namespace Siemens.Welrator.Lang.BlockInterface.ExportImport
{
  using System;
  using Siemens.Welrator.Lang.BlockInterface.Core.Storage;
  using Siemens.Welrator.Lang.Model.Structures;
  using Siemens.Welrator.Lang.PlcLibrary.DOLExternal;
  using Siemens.Welrator.Lang.PlcLibrary.DOLInternal;
  using Siemens.Welrator.Lang.Toolbox;
  using Siemens.Welrator.Lang.Types.Services.Internal;
  using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
  using Siemens.Welrator.Lang.Model.Blocks;
  using Siemens.Automation.ObjectFrame;
  using Lang.BlockInterface.ExportImport;
  using Lang.PLInternal.BlockInterface;
  using Siemens.Welrator.PlcLanguages.BlockLogic;
  using Siemens.Welrator.Lang.BlockInterface.DOLInternal.Types;
  using Siemens.Automation.ObjectFrame.Extensions;
  using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;

  internal class LibraryImporterDataUpdater : ILibraryImporterDataUpdater
  {
    /// <summary>
    /// Sets the library data.
    /// </summary>
    /// <param name="decl">Declaration object.</param>
    public void SetLibraryData(IDeclaration decl, bool isOB = false)
    {
      ((IDeclarationBuilder)decl).Set(InterfaceState.HasLibraryValues, false);

      var rootPart = decl.RootPart;
      var currentInterface = rootPart.PartCoreObject;
      var blockCoreObject = decl.CoreObject;

      // Context and state are adjusted for both paths before any links change.
      var data = SetContextAndState(rootPart, isOB);
      if (isOB)
      {
        blockCoreObject.RemoveLink(BlockInterfaceBaseData.CurrentInterface, currentInterface);
        blockCoreObject.AddLink(BlockInterfaceBaseData.CurrentLibraryInterface, currentInterface);

        var makeData = blockCoreObject.GetAttributeSet<IMakeData>();
        makeData.Level = MakeLevel.FinishedAllOutline_CheckFinalState;
        // OBs get a finished, user-forced-freeze make state and no library registration or library
        // data.
        makeData.SeqIndex = (ushort)MakeDataModes.FiniteStateMachine_UserForcedFreeze;
      }
      else
      {
        // Locked while the interface is still linked as current.
        VersionElementWorkflowHandler.Instance.LockVersionElement(currentInterface); //Try to lock VersionElement of LibraryType

        blockCoreObject.RemoveLink(BlockInterfaceBaseData.CurrentInterface, currentInterface);

        // the versionElement coreObjects are behind the current interface => remove!
        blockCoreObject.RemoveLinks(BlockInterfaceBaseData.BlockToVersionElements);

        blockCoreObject.AddLink(BlockInterfaceBaseData.CurrentLibraryInterface, currentInterface);

        this.SetLibraryData(decl, data);
      }
    }

    /// <summary>
    /// Sets the data of the IecplObject that identifies the long function.
    /// </summary>
    /// <param name="decl">declaration object</param>
    /// <param name="trackingGuid">External library's Tracking guid value </param>
    public void SetLongFunctionData(IDeclaration decl, Guid trackingGuid)
    {
      if (decl.CoreObject.IsInsideMasterCopies())
      {
        if (trackingGuid == Guid.Empty)
        {
          throw new BlockInterfaceException("Tracking guid is missing");
        }

        var blockInterfaceVersionData = decl.RootPart.VersionData;
        blockInterfaceVersionData.TrackingGuid = trackingGuid;
        blockInterfaceVersionData.Version = ModelHelper.CurrentVersion;
      }
    }

    /// <summary>
    /// Registers the element only outside master copies; a missing library support manager leaves
    /// plcLib null, and then only name and make data are written.
    /// </summary>
    private void SetLibraryData(IDeclaration decl, IInterfaceVersionData data)
    {
      VelvoTroLibElement plcLib = null;
      if (!decl.CoreObject.IsInsideMasterCopies())
      {
        var plcLibMgr = PlcLibGenerationSupport.GetLibCreationSupport(new DlcLocater(decl.WorkingContext));
        plcLib = plcLibMgr?.RegisterLibElement(decl.BlockLogicObject);
      }

      data.BlockName = plcLib?.DisplayName ?? decl.Name;
      data.MemberDeletedChangeCounter = 0;

      var typeClass = decl.BlockType;
      // Functions and data types count as finished after the syntax check and only need external
      // code; every other block type starts at Undefined and needs internal code.
      var blckGenLevel = (typeClass == BlockClass.Function || typeClass == BlockClass.Datatype)
                          // needs no CodeGeneration
                       ? MakeLevel.FinishedSyntaxCheck
                       // needs CodeGeneration
                       : MakeLevel.Undefined;

      var currentInterface = decl.CoreObject;

      currentInterface.GetAttributeSet<IGeneralBlockSourceData>().CompileArtifacts =
        blckGenLevel == MakeLevel.Undefined
        ? CompileNeededFor.InternalCode
        : CompileNeededFor.ExternalCode;

      var makeData = currentInterface.GetAttributeSet<IMakeData>();
      makeData.Level = blckGenLevel;
      makeData.BodyCompileState = BodyCompileState.FullValid;
      makeData.SeqNo = 0;
      // A frozen interface keeps the user-forced-freeze mode; others get the mode set as a result
      // of make.
      makeData.SeqIndex = decl.IsFreezedInterface ?
        (ushort)MakeDataModes.FiniteStateMachine_UserForcedFreeze :
        (ushort)MakeDataModes.FiniteStateMachine_SetAsResultOfMake;

      if (plcLib == null)
        return; // do nothing if no library was attached


      var currentLibInterface = data.CoreObject;
      var libData = currentLibInterface.GetAttributeSet<IInterfaceLibraryData>();

      libData.PartTypeId = plcLib.TypeGuid;
      libData.VersionId = plcLib.VersionGuid;

      libData.PartName = plcLib.PartName;
      var appVersion = plcLib.Version.ToString(3);
      libData.Version = appVersion + ";" + PlcLibUtilities.GetPlcFamilyString(plcLib);

      if (currentInterface.IsExactTypeOf(FunctionBlockTemplateData.TypeId))
      {
        // Assigned, not OR-ed, so this comes before the flags added below.
        libData.Flags = InterfaceLibraryFlag.TemplateType;
      }

      var coreCompilerSwitch = plcLib.LibBlockRef.CompilerSwitch;
      // The compiler is recorded only when a switch is present and is not "Siemens.Simatic.IECPL".
      if (coreCompilerSwitch.IsNotNullOrEmpty() && coreCompilerSwitch != "Siemens.Simatic.IECPL")
      {
        libData.Compiler = coreCompilerSwitch; // none ::= not known
      }

      if (!decl.RootPart.Data.MemberFlags.Has(Siemens.Welrator.Lang.BlockInterface.DOLInternal.Members.MemberFlags.FixedSafe))
      {
        libData.Flags |= InterfaceLibraryFlag.HasUnsafeInterface;
      }

      if (decl.IsClassicPLC)
      {
        var blockName = decl.Name;
        if (blockName == "USEND_CLASSIC" || blockName == "BSEND_SFB_PART_CLASSIC" || blockName == "BSEND")
        {
          libData.Flags |= InterfaceLibraryFlag.CSideProtectedFuC;
        }
      }

      data.TrackingGuid = plcLib.VersionGuid;

      // The version element name has the form "_BIVE:<block name>/<version>/<version guid>", e.g.
      // "_BIVE:FB1/2.1.0/" followed by the guid.
      var name = MakeVersionElementName(currentInterface, appVersion, plcLib.VersionGuid.ToString());
      libData.CoreObject.SetName(name);
    }

    private string MakeVersionElementName(Siemens.Automation.ObjectFrame.ICoreObject block, string version, string guid)
    {
      if (block == null)
        throw new ArgumentNullException("block");

      var prefix = "_BIVE:";

      string blockName = InterfaceModelHelper.GetBlockNameForVersionElement(block);
      return prefix + blockName + "/" + version + "/" + guid;
    }

    private IInterfaceVersionData SetContextAndState(IXmlPartRoot rootPart, bool isOB)
    {
      var data = rootPart.VersionData;

      var context = data.Context;

      // Only outside system library creation: SystemLibType is cleared for blocks flagged as
      // system library blocks and set for all others.
      if (false == BlockInterfaceContext.IsCreateSysLibActive)
      {
        if (rootPart.TypeFlags.Has(TypeFlags.SystemLibraryBlock))
        {
          context &= ~InterfaceContext.SystemLibType;
        }
        else
        {
          context |= InterfaceContext.SystemLibType; // regular ET200S slaves
        }
      }

      // Always cleared; IsLibType is added for every block except OBs.
      context &= ~InterfaceContext.FromExtLibDB; // is only set by TIA systems
      if (!isOB)
      {
        context |= InterfaceContext.IsLibType; // set for function and function blocks only, StartupOB != AuxBlock
      }

      data.Context = context;
      // have to remote the transition info always, as it might got corrupted...
      data.State &= ~InterfaceState.AppliedTransitionFlags;
      return data;
    }

  }
}
