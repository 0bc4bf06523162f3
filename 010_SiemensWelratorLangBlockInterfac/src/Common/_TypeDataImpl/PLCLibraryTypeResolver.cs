/*
 * Turns library references and type names for one declaration into ExternalType values by looking
 * them up in the PLC's library access object, usually copying the element found into the PLC. The
 * constructor captures the declaration and its library access. ResolveLibBlock and ResolveName
 * choose the lookup criteria and options, then pass the element found to the private
 * CreateTypeData. CreateTypeData rejects any element not located in the library. The static
 * helpers build an ExternalType or LibBlockRef straight from a core object, with no lookup.
 */
using System;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.BusinessLogic;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.Lang.Model.Structures;
using Siemens.Welrator.Lang.PlcLibrary.DOLExternal;
using Siemens.Welrator.Lang.PlcLibrary.DOLInternal;
using Siemens.Welrator.Lang.PLInternal.BlockInterface;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.PLInternal;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;

namespace Siemens.Welrator.Lang.BlockInterface.Common._TypeDataImpl
{
  internal sealed class PLCLibraryTypeResolver
  {
    private readonly VelvoTroLibTargetAccessInternal m_LibAccess;

    internal PLCLibraryTypeResolver(IDeclaration declaration)
    {
      Declaration = declaration ?? throw new ArgumentNullException(nameof (declaration));
      // PLC may be null here, which leaves m_LibAccess null; the lookup methods then treat the
      // library as absent.
      m_LibAccess = (VelvoTroLibTargetAccessInternal) declaration.BlockLogicObject.PLC?.PlcLibrary;
    }

    private IDeclaration Declaration { get; }

    /// <summary>
    /// Chooses one of three lookup paths. Without a valid version GUID, the element is copied by
    /// part name, and a miss throws. During classic migration, a firmware element is looked up
    /// again by its display name, and an instruction whose part name differs from the request
    /// yields null. Otherwise, the flags add exact-name and preverified-version options. When the
    /// part name found differs from the one requested, typeIfRedirect overrides the display name.
    /// </summary>
    public ExternalType ResolveLibBlock(LibBlockRef libRef, bool checkLibVersion = true, bool checkExactPartName = true)
    {
      // Returns null without any lookup when the declaration cannot write to the object frame, no
      // reference is given, or there is no library.
      if (!Declaration.CanWriteToObjectFrame || libRef == null || this.m_LibAccess == null)
        return (ExternalType) null;
      string typeIfRedirect = (string) null;
      LookupContext context = new LookupContext(Declaration.BlockLogicObject, LookupOption.LoadFromLibrary);
      VelvoTroLibElement plcLibElement;
      if (!libRef.VersionGuid.IsValid)
      {
        LibElementVersion elemVersion;
        // When CompilerSwitch does not parse as a version, it is used as the compiler type, and
        // elemVersion keeps its default value for the lookup below.
        if (!LibElementVersion.TryParse(libRef.CompilerSwitch, out elemVersion))
          context.TypeOfCompiler = libRef.CompilerSwitch;
        LookupByTypeName lookupCriteria1 = new LookupByTypeName(libRef.PartName).WithElementVersion(elemVersion);
        plcLibElement = this.m_LibAccess.CopyToPlc(lookupCriteria1, context);
        if (plcLibElement == null)
          throw new BlockInterfaceException(string.Format("{0}: lib element {1} not found with TypeOfCompiler={2}", (object) this.Declaration, (object) libRef.PartName, (object) libRef.CompilerSwitch));
      }
      else if (BlockInterfaceContext.IsClassicMigrationActive)
      {
        plcLibElement = this.m_LibAccess.LookupInLibrary((LookupCriteria) libRef, context);
        if (plcLibElement != null && plcLibElement.IsFwElement)
        {
          string partName = plcLibElement.DisplayName;
          plcLibElement = this.m_LibAccess.LookupInLibrary((LookupCriteria) partName, context);
        }
        else if (plcLibElement is VelvoTroLibInstruction && plcLibElement.PartName != libRef.PartName)
          return (ExternalType) null;
        // In this branch, lookup and copy are separate steps, and the copy runs only for a
        // non-null element.
        plcLibElement?.CopyToPlc();
        if (plcLibElement?.ConcretePart is IUserDataType && plcLibElement.PartName != libRef.PartName)
          typeIfRedirect = plcLibElement.ConcretePart.Name;
      }
      else
      {
        if (checkExactPartName)
          context.Options |= LookupOption.Exact;
        // The preverified version is used only when checking is requested, the version is not
        // globally forced, and the declaration's scope is offline.
        if (checkLibVersion && !GlobalContext.ForceLibVersion && Declaration.IsScopeOffline)
          context.Options |= LookupOption.UsePreverifiedLibVersion;
        plcLibElement = this.m_LibAccess.CopyToPlc((LookupCriteria) libRef, context);
        // For a system data type found under another part name, the requested name is kept for
        // display, whereas the migration branch shows the found user data type's own name.
        if (plcLibElement?.ConcretePart is ISystemDataType && plcLibElement.PartName != libRef.PartName)
          typeIfRedirect = libRef.PartName;
      }
      return CreateTypeData(plcLibElement, displayName: typeIfRedirect);
    }

    public ExternalType ResolveName(string datatypeName, string typeOfCompiler = null)
    {
      IIECPLObject blockLogicObject = this.Declaration.BlockLogicObject;
      LookupContext context = new LookupContext(blockLogicObject, LookupOption.LoadFromLibrary)
      {
        TypeOfCompiler = typeOfCompiler
      };
      // Looks up by name first; if nothing is found and the name parses as a GUID, the lookup is
      // retried with it as an element version id. A missing library yields null.
      VelvoTroLibElement plcLibElement = this.m_LibAccess?.CopyToPlc((LookupCriteria) datatypeName, context);
      if (plcLibElement == null)
      {
        Guid result;
        if (Guid.TryParse(datatypeName, out result))
          plcLibElement = this.m_LibAccess?.CopyToPlc((LookupCriteria) new PlcLibElementVersionId(result), context);
      }
      return PLCLibraryTypeResolver.CreateTypeData(plcLibElement);
    }

    public bool IsInstructionAvailable(string typeName)
    {
      if (BlockInterfaceContext.IsCreateSysLibActive)
        return true;
      // Because of short-circuit order, the library is queried only when the stubbed-library,
      // failsafe and online checks all fail, and that query does not load from the library.
      return BlockInterfaceContext.UsesStubbedLibrary || this.Declaration.IsFailsafe || !this.Declaration.IsScopeOffline || this.m_LibAccess?.LookupInLibrary((LookupCriteria) typeName, (LookupContext) LookupOption.DoNotLoadFromLibrary) != null;
    }

    public bool IsLibraryVersionValidOnCurrentTarget(PlcLibElementVersionId plcLibElementVersionId)
    {
      // A missing library gives null, which is not equal to true, so the result is false.
      return this.m_LibAccess?.IsValidVersionOnCurrentTarget(plcLibElementVersionId) == true;
    }

    private static ExternalType CreateTypeData(VelvoTroLibElement libElement, string displayName = null)
    {
      IIECPLObject concretePart = libElement?.ConcretePart;
      // Returns null for a null element, an element without a concrete part, or one whose location
      // is not Library.
      if (concretePart == null || libElement.Location != Siemens.Welrator.Lang.PlcLibrary.DOLExternal.Location.Library)
        return (ExternalType) null;
      LibBlockRef libRef = libElement.LibBlockRef;
      // For a classic PLC with a valid instruction type GUID, this writes the UseInterface flag
      // onto the library root part's attribute set, and only when the flag is not already set.
      if (libRef.InstrTypeGuid.IsValid && concretePart.PLC.IsClassicPLC)
      {
        ICoreObject sourceCoreObj = concretePart.CoreObject.GetLibraryRootPart();
        IInterfaceLibraryData attributeSet = sourceCoreObj.GetAttributeSet<IInterfaceLibraryData>();
        if (!attributeSet.Flags.Has(InterfaceLibraryFlag.UseInterface))
          attributeSet.Flags |= InterfaceLibraryFlag.UseInterface;
      }
      return new ExternalType(concretePart.CoreObject, displayName ?? libElement.DisplayName, libRef);
    }

    public static ExternalType CreateTypeData(ICoreObject libBlock)
    {
      LibBlockRef libBlockRef = LibBlockRef.Retrieve(libBlock);
      // Returns null when no reference can be retrieved from the block; otherwise the display name
      // comes from that reference.
      return !(libBlockRef == null) ? new ExternalType(libBlock, libBlockRef.DisplayName, libBlockRef) : (ExternalType) null;
    }

    public static ExternalType CreateTypeDataForLibElementDirect(ICoreObject libBlock)
    {
      LibBlockRef libRef = (LibBlockRef) null;
      // Blocks inside master copies get a null reference and a null display name, but still
      // produce an ExternalType.
      if (!libBlock.IsInsideMasterCopies())
      {
        ICoreTypeObjectAttributes attributeSet = libBlock.GetAttributeSet<ICoreTypeObjectAttributes>();
        IGeneralBlockSourceData blockSourceData = libBlock.GetAttributeSet<IGeneralBlockSourceData>();
        libRef = new LibBlockRef(new PlcLibElementVersionId(attributeSet.VersionId), blockSourceData.OriginalPartName);
      }
      return new ExternalType(libBlock, libRef?.DisplayName, libRef);
    }

    public static LibBlockRef CreateLibraryPartRef(ICoreObject libBlock)
    {
      if (libBlock == null)
        return (LibBlockRef) null;
      LibBlockRef libraryPartRef = LibBlockRef.Retrieve(libBlock);
      // A stored reference is returned as is; in NUnit test mode, a null result is also returned
      // directly.
      if (libraryPartRef != (LibBlockRef) null || BlockInterfaceContext.NUnitTest)
        return libraryPartRef;
      return PLCLibraryTypeResolver.CreateTypeData(libBlock)?.LibRef;
    }
  }
}
