/*
 * Wraps a user data type's core object for the fail-safe object model and answers whether the type
 * is used in the fail-safe program. It also exposes the type's access path, interface members,
 * linked tags, linked F-communications and library connection. UsedInFProgram runs its usage
 * checks only for a fail-safe compliant type. It tries four routes in order and stops at the first
 * hit: a generated instance data block, a tag of this type on a fail-safe module address, a block
 * interface that uses the type, and nesting inside another type that is itself used. The interface
 * objects, block, CPU wrapper and library connection are built on first access and then kept;
 * Dispose releases the compile interface.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using Siemens.Automation.DomainModel;
using Siemens.Automation.DomainServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.BusinessLogic;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.Lang.PLInternal.BlockInterface;
using Siemens.Welrator.Lang.ProgUnit.DOLExternal;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.PLCrossRef;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.Safety.Model;
using Siemens.Welrator.Safety.Interface.Extensions;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;
using Siemens.Welrator.Safety.Interface.KnowHow;
using Siemens.Welrator.Safety.Interface.KnowHow.ModuleAddressHandling;
using Siemens.Welrator.Safety.Interface.Utilities;
using Siemens.Welrator.Safety.Tia.TagService;

namespace Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Technical.Cores
{
  [DebuggerDisplay("{DebugString(),nq}")]
  internal class Udt : FailsafeObjectBase, IUdt
  {
    /// <summary>
    /// Created by Cpu on first read and kept; only its Cpu is handed out.
    /// </summary>
    private IHasUnspecificCpu m_CpuWrapper;

    /// <summary>
    /// Null until TypeInterface is first read, then reused.
    /// </summary>
    private ITypeInterface m_TypeInterface;

    /// <summary>
    /// Filled on first read of UdtCompileInterface and disposed by Dispose when it implements
    /// IDisposable.
    /// </summary>
    private Siemens.Welrator.Safety.Interface.CompileInterface.IUdtCompileInterface m_UdtCompileInterface;

    /// <summary>
    /// Set by LoadIecplBlock after a successful lookup and never reloaded afterwards.
    /// </summary>
    private IUserDataType m_TypeBlock;

    private readonly IFomTechnicalCoreObjectsBlFactory m_CoreObjectFactory;

    private readonly IXRefInformation m_XRefInformation;

    private readonly IFailsafeKnowHowFactory m_FailsafeKnowHowFactory;

    /// <summary>
    /// Deferred so the factory call, which receives this instance, runs only when
    /// TypeLibraryConnection is first read and not inside the constructor.
    /// </summary>
    private readonly Lazy<ITypeLibraryConnection> m_TypeLibraryConnection;

    private readonly ISafetyTagService m_SafetyTagService;

    /// <summary>
    /// True if any instance DB of the type block whose core object is DataBlockData wraps to a
    /// block that CheckIsUsedInFProgram accepts.
    /// </summary>
    private bool UsedAsGeneratedFDataBlock
    {
      get
      {
        return TypeBlock.InstanceDBs.Any<IDataBlock>((IDataBlock db) =>
        {
          if (((IBusinessLogicObject) db).CoreObject.IsTypeOf(typeof (DataBlockData)))
            return this.CheckIsUsedInFProgram<IFBlock>(((IBusinessLogicObject) db).CoreObject);
          return false;
        });
      }
    }

    /// <summary>
    /// Walks the blocks whose interface uses this type and returns on the first hit; the enumerator
    /// is disposed by the using block even on that early return.
    /// </summary>
    private bool UsedInFBlock
    {
      get
      {
        using (IEnumerator<ICoreObject> enumerator = InterfaceModelHelper.EnumerateBlocksWhereInterfaceIsUsed(this.CoreObject, false, true, false, true).GetEnumerator())
        {
          while (((IEnumerator) enumerator).MoveNext())
          {
            ICoreObject coreObject = enumerator.Current;
            IFBlock block;
            if (this.CheckIsUsedInFProgram<IFBlock>(coreObject, out block))
              return true;
            IUdt udt;
            // When the user is itself a user data type, the tags of that outer type are checked,
            // so tag use of a containing type also counts for this one.
            if (this.FailsafeObjectFactory.TryCreate<IUdt>(coreObject, out udt) && this.UsedAsFTag(udt, coreObject))
              return true;
          }
        }
        return false;
      }
    }

    /// <summary>
    /// Looks through all types in the CPU's type folder, deep, for one with a direct child typed as
    /// this type, and takes that type's UsedInFProgram. This recurses up a nesting chain: if A
    /// contains B and B contains this type, B's check in turn reaches A.
    /// </summary>
    private bool UsedDueUdtNesting
    {
      get
      {
        return this.Cpu.UserDataTypeFolder.UdtsDeep.Any<IUdt>((Func<IUdt, bool>) (udt =>
        {
          if (udt.TypeInterface.Children.Any<IFDataMember>((Func<IFDataMember, bool>) (t =>
          {
            if (((IInterfaceMember) t).IsUdt)
              return ((IInterfaceMember) t).Udt.Equals((IFObject) this);
            return false;
          })))
            return udt.UsedInFProgram;
          return false;
        }));
      }
    }

    /// <summary>
    /// coreObject and failsafeObjectFactory are handled by the base constructor; the three
    /// dependencies checked here throw ArgumentNullException when null.
    /// </summary>
    public Udt(ICoreObject coreObject, IFailsafeKnowHowFactory failsafeKnowHowFactory, IFailsafeObjectFactory failsafeObjectFactory, IFomTechnicalCoreObjectsBlFactory coreObjectFactory, IXRefInformation xRefInformation, ISafetyTagService safetyTagService)
      : base(coreObject, failsafeObjectFactory)
    {
      if (failsafeKnowHowFactory == null)
        throw new ArgumentNullException(nameof (failsafeKnowHowFactory));
      if (coreObjectFactory == null)
        throw new ArgumentNullException(nameof (coreObjectFactory));
      if (xRefInformation == null)
        throw new ArgumentNullException(nameof (xRefInformation));
      this.m_FailsafeKnowHowFactory = failsafeKnowHowFactory;
      this.m_CoreObjectFactory = coreObjectFactory;
      this.m_XRefInformation = xRefInformation;
      this.m_TypeLibraryConnection = new Lazy<ITypeLibraryConnection>((Func<ITypeLibraryConnection>) (() => coreObjectFactory.CreateTypeLibraryConnection(this)));
      this.m_SafetyTagService = safetyTagService;
    }

    /// <summary>
    /// A type that is not fail-safe compliant is reported unused without running any usage check.
    /// </summary>
    public bool UsedInFProgram
    {
      get
      {
        if (this.IsFailsafeCompliant)
          return this.CheckUsedInFProgram();
        return false;
      }
    }

    public string AccessPath
    {
      get
      {
        IIECPLObject iecplObject = IecplUtilities.GetBusinessLogicBlock(this.CoreObject) as IIECPLObject;
        bool withoutQuotes;
        if (iecplObject != null)
        {
          ISwUnitCodeElement unitCodeElement = iecplObject.UnitCodeElement;
          // Only an element with an access qualifier set (above None) is named without quotes, as is a
          // block with no unit code element. Every other name, including a non-IECPL block, is
          // quoted.
          withoutQuotes = unitCodeElement == null || unitCodeElement.AccessQualifier > UnitElementAccess.None;
        }
        else
          withoutQuotes = false;
        // For Name Motor this yields Motor when unquoted and "Motor" when quoted.
        return withoutQuotes ? this.Name : "\"" + this.Name + "\"";
      }
    }

    public ITypeInterface TypeInterface
    {
      get
      {
        // The validity check runs on every read, also when the cached interface already exists.
        this.CheckForIsValid();
        if (this.m_TypeInterface == null)
          this.m_TypeInterface = this.m_CoreObjectFactory.CreateTypeInterface(this);
        return this.m_TypeInterface;
      }
    }

    public Siemens.Welrator.Safety.Interface.CompileInterface.IUdtCompileInterface UdtCompileInterface
    {
      get
      {
        this.CheckForIsValid();
        if (this.m_UdtCompileInterface == null)
          this.m_UdtCompileInterface = this.m_CoreObjectFactory.CreateUdtCompileInterface(this);
        return this.m_UdtCompileInterface;
      }
    }

    public IUserDataType TypeBlock
    {
      get
      {
        // Every read goes through LoadIecplBlock, which throws if the connector yields no
        // IUserDataType.
        return this.LoadIecplBlock();
      }
    }

    public bool IsFCommunicationCompliant
    {
      get
      {
        this.CheckForIsValid();
        // All of these must hold: the type is compliant and has at least one direct child, no
        // child answers AreYouA for StorageDb | NoSafety, every direct child has a
        // communication-supported operand type, the byte length is at most 1500, and the BOOL
        // count over AllMembers (nested ones too, not only children) is at most 800. A type with
        // no members therefore never qualifies.
        if (this.IsFailsafeCompliant && this.TypeInterface.Children.Any<IFDataMember>() && !this.TypeInterface.Children.Any<IFDataMember>((Func<IFDataMember, bool>)(t => ((IInterfaceMember)t).AreYouA(DataMemberContext.StorageDb | DataMemberContext.NoSafety))) && this.TypeInterface.Children.All<IFDataMember>((Func<IFDataMember, bool>)(t => ProfisafeConstants.IsCommunicationSupportedDataType(((IInterfaceMember)t).TypeData.OperandType))) && ProfisafeConstants.GetUdtByteLength(this.TypeInterface) <= 1500U)
          return this.TypeInterface.AllMembers.Where<IFDataMember>((Func<IFDataMember, bool>)(x => ((IInterfaceMember)x).TypeData.OperandType == TypeClass.BOOL)).Count<IFDataMember>() <= 800;
        return false;
      }
    }

    public IEnumerable<IFCommunication> AssociatedFCommunications
    {
      get
      {
        // A new list is built on every read; linked objects the factory cannot wrap are skipped,
        // and the linked collection is disposed afterwards.
        IList<IFCommunication> fcommunicationList = (IList<IFCommunication>) new List<IFCommunication>();
        using (ICoreObjectCollection linkedObjects = this.CoreObject.GetLinkedObjects(global::Siemens.Welrator.Safety.Model.FCommunication.InRelations.UserTypeDataToFCommunication))
        {
          foreach (ICoreObject item in (IEnumerable) linkedObjects)
          {
            IFCommunication ifCommunication;
            if (this.FailsafeObjectFactory.TryCreate<IFCommunication>(item, out ifCommunication))
              fcommunicationList.Add(ifCommunication);
          }
        }
        return fcommunicationList;
      }
    }

    public string UdtName
    {
      get
      {
        this.CheckForDisposed();
        return this.Name;
      }
    }

    public void SetEntityName(string entityName)
    {
      this.CheckForDisposed();
      // Null or empty names throw ArgumentOutOfRangeException before the type block is loaded.
      if (string.IsNullOrEmpty(entityName))
        throw new ArgumentOutOfRangeException(nameof (entityName));
      this.TypeBlock.SetEntityName(entityName);
    }

    public IFolder Folder
    {
      get
      {
        this.CheckForDisposed();
        return ModelUtilities.GetFolder(this.CoreObject, this.FailsafeObjectFactory);
      }
    }

    public ITypeLibraryConnection TypeLibraryConnection
    {
      get
      {
        this.CheckForDisposed();
        return this.m_TypeLibraryConnection.Value;
      }
    }

    public bool IsInSystemLibrary
    {
      get
      {
        this.CheckForDisposed();
        // True when the loaded block carries library information; loading can throw as in
        // LoadIecplBlock.
        return this.LoadIecplBlock().PlcLibraryInfo != null;
      }
    }

    public IEnumerable<ITag> GetLinkedTags()
    {
      IList<ITag> tagList = (IList<ITag>) new List<ITag>();
      // Queries the tag service with this object's core object and name and false as the third
      // argument; results the factory cannot wrap as ITag are dropped.
      foreach (ICoreObject tagsByUdtName in this.m_SafetyTagService.GetTagsByUDTName(this.CoreObject, this.UdtName, false))
      {
        ITag tag;
        if (this.FailsafeObjectFactory.TryCreate<ITag>(tagsByUdtName, out tag))
          tagList.Add(tag);
      }
      return (IEnumerable<ITag>) tagList;
    }

    private IMemberStructuralView CreateRefreshedMemberStructuralView()
    {
      IMemberStructuralView memberStructuralView = MemberViewUtils.CreateMemberStructuralView(this.CoreObject, ViewElements.ProgUnitAttributesComplete | ViewElements.LibraryInformation);
      // Each direct member of a user data type is asked to build its own view with offsets first;
      // those views are discarded and only the calls are made.
      foreach (IUdt udt in this.TypeInterface.Children.Where<IFDataMember>((Func<IFDataMember, bool>) (t => ((IInterfaceMember) t).IsUdt)).Select<IFDataMember, IUdt>((Func<IFDataMember, IUdt>) (t => ((IInterfaceMember) t).Udt)))
      {
        IMemberStructuralView memberStructuralView1;
        udt.TryCreateMemberStructuralViewWithOffsets(out memberStructuralView1);
      }
      // Offsets are calculated only if the view has none yet and bulk mode is off, so in bulk mode
      // the view can come back without offsets.
      if (!memberStructuralView.HasOffsets && !memberStructuralView.IsBulkModeActive)
        memberStructuralView.CalculateOffsets();
      return memberStructuralView;
    }

    public bool TryCreateMemberStructuralViewWithOffsets(out IMemberStructuralView memberStructuralView)
    {
      memberStructuralView = this.CreateRefreshedMemberStructuralView();
      // The view is returned even when this is false.
      return memberStructuralView.HasOffsets;
    }

    public IUnspecificCpu Cpu
    {
      get
      {
        this.CheckForDisposed();
        if (this.m_CpuWrapper == null)
          this.m_CpuWrapper = this.m_CoreObjectFactory.CreateCpuWrapper(this.CoreObject);
        return this.m_CpuWrapper.Cpu;
      }
    }

    public override void Dispose()
    {
      (this.m_UdtCompileInterface as IDisposable)?.Dispose();
      base.Dispose();
    }

    private bool UsedAsFTag(IUdt udt, ICoreObject coreObject)
    {
      // A fresh address-info helper is built per call and shared by all tags checked in that call.
      IPlcsPeripheryAddressInfos plcsPeripheryAddressInfos = (IPlcsPeripheryAddressInfos) new PlcsPeripheryAddressInfos(this.FailsafeObjectFactory);
      // Tags are looked up by the given type's name in the context of coreObject, with true as the
      // third argument; the first tag that passes returns true.
      foreach (ICoreObject tagsByUdtName in this.m_SafetyTagService.GetTagsByUDTName(coreObject, udt.Name, true))
      {
        if (this.CheckTagIsUsedInFProgram(tagsByUdtName, plcsPeripheryAddressInfos))
          return true;
      }
      return false;
    }

    private IUserDataType LoadIecplBlock()
    {
      if (this.m_TypeBlock == null)
      {
        IBusinessLogicConnector businessLogicConnector = this.GetBusinessLogicConnector();
        // The block comes from the connector under the "PlcLanguages.BlockLogic.BlockService" key;
        // anything that is not an IUserDataType throws InvalidOperationException, so a null cache
        // is never returned.
        this.m_TypeBlock = businessLogicConnector.GetBusinessLogic("PlcLanguages.BlockLogic.BlockService") as IUserDataType;
        if (this.m_TypeBlock == null)
          throw new InvalidOperationException("Can not get the connected IUserDataType object.");
      }
      return this.m_TypeBlock;
    }

    private bool CheckUsedInFProgram()
    {
      // Short-circuits in the order shown, so the nesting scan over all types runs only when the
      // three direct checks fail.
      if (!this.UsedAsGeneratedFDataBlock && !this.UsedAsFTag(this, this.CoreObject) && !this.UsedInFBlock)
        return this.UsedDueUdtNesting;
      return true;
    }

    private bool CheckTagIsUsedInFProgram(
      ICoreObject tag,
      IPlcsPeripheryAddressInfos plcsPeripheryAddressInfos)
    {
      // All must hold: some user of the tag is a block accepted by CheckIsUsedInFProgram, the tag
      // exposes IBLTag, its address mode is not NotApplicable, and it has a logical address
      // descriptor.
      if (this.m_XRefInformation.GetTagUsers(tag).Any<ICoreObject>(new Func<ICoreObject, bool>(this.CheckIsUsedInFProgram<IFBlock>)) && ((IServiceProvider) tag).GetService(typeof (IBLTag)) is IBLTag service && service.AddressMode != TagAddressMode.NotApplicable && service.LogicalAddressDescriptor != null)
      {
        ICoreObject target = tag.GetTarget();
        IAddressModuleKnowHow addressModuleKnowHow = this.m_FailsafeKnowHowFactory.GetAddressModuleKnowHow(target);
        // The tag counts only if a fail-safe module is found at the tag's start address on the
        // tag's target.
        if (addressModuleKnowHow.FindFModuleByPeripherieAddress(addressModuleKnowHow.GetStartAdr(service), plcsPeripheryAddressInfos.GetPeripheryAddressInfoFor(target)) != null)
          return true;
      }
      return false;
    }

    /// <summary>
    /// Overload for callers that need only the result, such as the Any predicate in
    /// CheckTagIsUsedInFProgram.
    /// </summary>
    private bool CheckIsUsedInFProgram<T>(ICoreObject coreObject) where T : class, IFBlock
    {
      T block;
      return this.CheckIsUsedInFProgram<T>(coreObject, out block);
    }

    private bool CheckIsUsedInFProgram<T>(ICoreObject coreObject, out T block) where T : class, IFBlock
    {
      // The core object must wrap as T and that block must be used in the fail-safe program.
      if (this.FailsafeObjectFactory.TryCreate<T>(coreObject, out block) && block.UsedInFProgram)
      {
        // System-origin blocks and communication-cover FBs with a used instance DB are accepted
        // directly.
        if (block.FBlockExtension.Origin != BlockOrigin.System && !this.BlockIsUsedComCoverSchema((IFBlock) block))
        {
          IFFunctionBlock functionBlock = block as IFFunctionBlock;
          // Any other block passes only as an FB with at least one used instance DB; for example,
          // a user FC used in the program returns false here.
          return functionBlock != null && functionBlock.InstanceDataBlocks.Any<IFInstanceDataBlock>((Func<IFInstanceDataBlock, bool>) (t => t.UsedInFProgram));
        }
        return true;
      }
      return false;
    }

    private bool BlockIsUsedComCoverSchema(IFBlock block)
    {
      // True only for an FB named CommunicationCover that has at least one instance DB used in the
      // fail-safe program.
      if (block is IFFunctionBlock ifFunctionBlock && block.FBlockExtension.BlockName == BlockName.CommunicationCover)
        return ifFunctionBlock.InstanceDataBlocks.Any<IFInstanceDataBlock>((Func<IFInstanceDataBlock, bool>) (t => t.UsedInFProgram));
      return false;
    }

    private IBusinessLogicConnector GetBusinessLogicConnector()
    {
      // Throws InvalidOperationException when the core object is not a business logic connector.
      return this.CoreObject as IBusinessLogicConnector ?? throw new InvalidOperationException("Can not get IBusinessLogicConnector from core object.");
    }

    protected override string DebugString()
    {
      return GetType().GetCompactName() + " Name=" + Name;
    }
  }
}
