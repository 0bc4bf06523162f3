/*
 * Finds, classifies and updates fail-safe program blocks across the controllers of a project
 * context. Block lists come from querying every S7 controller object in the context, wrapping each
 * as a CPU and filtering its blocks by the requested block interface. The bulk update marks blocks
 * with a fail-safe language as fail-safe, sets their compare relevance and gives them a block-info
 * attribute set when they lack one, and then adapts identifiers of plain-language code blocks.
 * Other members answer per-object questions (is it a block, an F-block, its number, type or
 * checksum), returning neutral values such as false, 0 or Undefined when the object is null or
 * cannot be wrapped.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Automation.ObjectFrame.Filter;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Welrator.HwConfiguration.Model;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.Common;
using Siemens.Welrator.Safety.Interface.Common.Implementation;
using Siemens.Welrator.Safety.Interface.Exceptions;
using Siemens.Welrator.Safety.Interface.Extensions;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.Internal;
using Siemens.Welrator.Safety.Interface.KnowHow;
using Siemens.Welrator.Safety.Interface.Utilities;
using Siemens.Welrator.Safety.Model;
using Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Technical;
using Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Technical.Additionals;
using ProgrammingLanguage = global::Siemens.Welrator.Lang.BlockHandling.DOLExternal.ProgrammingLanguage;

namespace Siemens.Welrator.Safety.Tia.BlockLogic
{
  internal class BasicFBlockHandler : AbstractDlc, IFailsafeBasicBlockLogic
  {
    /// <summary>
    /// Backing field for the lazily created storage behind StorageTransferStorage; null until first
    /// use.
    /// </summary>
    private IStorageTransferStorage m_StorageTransferStorage;

    private BasicFBlockHandler()
    {
    }

    public IEnumerable<IFCodeBlock> GetAllFCodeBlocks(ICoreContext coreContext)
    {
      if (coreContext == (ICoreContext) null)
        throw new ArgumentNullException(nameof (coreContext));
      return this.GetSpecificFBlocks<IFCodeBlock>(coreContext);
    }

    /// <summary>
    /// Each call returns a new recalculator, but all of them share the one cached storage transfer
    /// storage of this handler.
    /// </summary>
    public IFSpecificLoadmemoryRecalculator CreateFSpecificLoadmemoryRecalculator()
    {
      return (IFSpecificLoadmemoryRecalculator) new FSpecificLoadmemoryRecalculator(this.StorageTransferStorage);
    }

    public IEnumerable<IFDataBlock> GetAllFDataBlocks(ICoreContext coreContext)
    {
      if (coreContext == (ICoreContext) null)
        throw new ArgumentNullException(nameof (coreContext));
      return this.GetSpecificFBlocks<IFDataBlock>(coreContext);
    }

    /// <summary>
    /// Both lists are materialized once so the CPU query runs only once per block kind. Attributes
    /// are updated for code and data blocks before identifiers, and identifiers are adapted for
    /// code blocks only.
    /// </summary>
    void IFailsafeBasicBlockLogic.UpdateFBlockAttributesAndSubtypsForAllFBlocksWithFLanguageInContext(
      ICoreContext context)
    {
      if (context == (ICoreContext) null)
        throw new ArgumentNullException(nameof (context));
      List<IFCodeBlock> codeBlocks = this.GetAllFCodeBlocks(context).ToList<IFCodeBlock>();
      List<IFDataBlock> dataBlocks = this.GetAllFDataBlocks(context).ToList<IFDataBlock>();
      this.UpdateFBlockAttributesAndSubtyp((IEnumerable<IFBlock>) codeBlocks);
      this.UpdateFBlockAttributesAndSubtyp((IEnumerable<IFBlock>) dataBlocks);
      this.UpdateIdents((IEnumerable<IFCodeBlock>) codeBlocks);
    }

    void IFailsafeBasicBlockLogic.ForceUpdateBlockStatusIcons(IFCpu fCpu)
    {
      if (fCpu == (IFCpu) null)
        throw new ArgumentNullException(nameof (fCpu));
      // A CPU that is invalid or being deleted is left alone rather than walking its software
      // objects.
      if (!fCpu.IsValid || fCpu.IsDeleting)
        return;
      // Invalidating the object state of each software object of the CPU forces its status icon to
      // be recomputed.
      foreach (IFObject ifObject in fCpu.SoftwareObjects((BlockClass[]) null))
        IecplUtilities.GetIECPLObject(ifObject.ExtractEncapsulatedCoreObject()).ObjectState.Invalidate();
    }

    int IFailsafeBasicBlockLogic.GetBlockChecksum(ICoreObject coreObject)
    {
      // Goes from the core object to its business-logic block and then to the checksum of its
      // loadable binary; any missing link yields 0.
      return coreObject == null ? 0 : this.GetBlockChecksum(IecplUtilitiesWrapper.GetInstance().GetBusinessLogicBlock(coreObject) as IBlock);
    }

    bool IFailsafeBasicBlockLogic.IsBlock(ICoreObject subject)
    {
      // Offline and online variants of both code and data blocks count as blocks; any other type,
      // or null, gives false.
      return subject != null && (subject.IsTypeOf(typeof (CodeBlockData)) || subject.IsTypeOf(typeof (DataBlockData)) || subject.IsTypeOf(typeof (OnlineCodeBlockData)) || subject.IsTypeOf(typeof (OnlineDataBlockData)));
    }

    bool IFailsafeBasicBlockLogic.IsFBlock(ICoreObject subject)
    {
      return this.IsFBlockInternal(subject);
    }

    bool IFailsafeBasicBlockLogic.IsFBlock(IFOnlineBlock block)
    {
      if (block == (IFOnlineBlock) null)
        throw new ArgumentNullException(nameof (block));
      // Without a specific block behind the online block there is nothing to classify, so it is
      // not an F-block.
      if (!block.IsSpecificBlockExisting)
        return false;
      try
      {
        // A block counts as F when it is used in the F-program or its language is one of the
        // fail-safe languages. An FOnlineException raised while reading either property is treated
        // as "not an F-block".
        return block.UsedInFProgram || this.IsFLanguage(block.Language);
      }
      catch (FOnlineException)
      {
        return false;
      }
    }

    int IFailsafeBasicBlockLogic.GetBlockNumber(ICoreObject block)
    {
      ICommonBlockBase subject;
      return block != null && this.FailsafeObjectFactory.TryCreate<ICommonBlockBase>(block, out subject) ? subject.BlockNumber : 0;
    }

    BlockClass IFailsafeBasicBlockLogic.GetBlockType(ICoreObject block)
    {
      ICommonBlockBase subject;
      return block != null && this.FailsafeObjectFactory.TryCreate<ICommonBlockBase>(block, out subject) ? subject.BlockType : BlockClass.Undefined;
    }

    public bool IsNotUserCompareRelevant(IBlock block)
    {
      // The know-how factory is loaded as a DLC each call; if it does not load as that type, or
      // the block is null, the result is false.
      if (this.WorkingContext.DlcManager.Load(Dlcs.FailsafeKnowHowFactory) is IFailsafeKnowHowFactory failsafeKnowHowFactory && block != null && failsafeKnowHowFactory != null && FailsafeCompareRelevance.NotUserCompareRelevant == failsafeKnowHowFactory.FailsafeKnowHow.GetCompareRelevance(block))
        return true;
      return false;
    }

    bool IFailsafeBasicBlockLogic.IsNotUserCompareRelevant(IFBlock subject)
    {
      if (subject == null)
        throw new ArgumentNullException(nameof (subject));
      return this.IsNotUserCompareRelevant(subject.ExtractEncapsulatedBlock<IBlock>());
    }

    /// <summary>
    /// These registrations must exist before StorageTransferStorage is first read, because
    /// CreateUploadStorageTransferStorage resolves both factories.
    /// </summary>
    protected override void OnPostAttach()
    {
      this.Register<IInterfaceCommonFactory, InterfaceCommonFactory>();
      this.Register<IPlainTreeStorageConvertFactory, PlainTreeStorageConvertFactory>();
    }

    /// <summary>
    /// Created on first access and then reused for the lifetime of the handler.
    /// </summary>
    private IStorageTransferStorage StorageTransferStorage
    {
      get
      {
        IStorageTransferStorage transferStorage = this.m_StorageTransferStorage;
        if (transferStorage == null)
          transferStorage = this.m_StorageTransferStorage = this.CreateUploadStorageTransferStorage();
        return transferStorage;
      }
    }

    private IStorageTransferStorage CreateUploadStorageTransferStorage()
    {
      return this.Resolve<IInterfaceCommonFactory>().CreateUploadStorageTransferStorage(this.Resolve<IPlainTreeStorageConvertFactory>().CreateExpandoStorageConverter());
    }

    private void UpdateFBlockAttributesAndSubtyp(IEnumerable<IFBlock> fblocks)
    {
      if (fblocks == null)
        throw new ArgumentNullException(nameof (fblocks));
      foreach (IFBlock block in fblocks)
        this.UpdateFBlockAttributesAndSubtyp(block);
    }

    /// <summary>
    /// Blocks whose encapsulated IBlock is null are skipped.
    /// </summary>
    private void UpdateIdents(IEnumerable<IFCodeBlock> blocks)
    {
      foreach (IFCodeBlock codeBlock in blocks)
      {
        IBlock block = codeBlock.ExtractEncapsulatedBlock<IBlock>();
        if (block != null)
          this.UpdateIdents(block);
      }
    }

    private void UpdateIdents(IBlock fblock)
    {
      // Only blocks whose language is PlainF or PlainF_JA get their identifiers adapted.
      if (!this.HasPlainProgrammingLanguage(fblock))
        return;
      // The registration handle is disposed at the end of the using block, so checking and
      // adapting identifiers both run while the ident manager is registered.
      using (fblock.IdentManager.Register(IdentManagerRegisterMode.Default))
        fblock.IdentManager.AdaptIdents(fblock.IdentManager.CheckIdents());
    }

    private void UpdateFBlockAttributesAndSubtyp(IFBlock block)
    {
      if (block == null)
        throw new ArgumentNullException(nameof (block));
      if (!this.HasFailsafeSubType(block) && !this.HasFailsafeProgrammingLanguage(block))
        return;
      // IsFailsafe is set before the compare-relevance lookup and the attribute copy below, so
      // BlockFAttribut always receives true here.
      block.IsFailsafe = true;
      block.IsNotUserCompareRelevant = ((IFailsafeBasicBlockLogic) this).IsNotUserCompareRelevant(block);
      // An existing block info is kept as it is. Only blocks without one get a new attribute set
      // seeded from the header name and the F flag.
      if (this.HasBlockInfo(block))
        return;
      ICoreObject co = block.ExtractEncapsulatedCoreObject();
      IFBlockInfo attributeSet = FBlockInfo.CreateInstance(co.Context, co).GetAttributeSet<IFBlockInfo>();
      attributeSet.BlockHeaderName = block.HeaderName;
      attributeSet.BlockFAttribut = block.IsFailsafe;
    }

    private bool HasBlockInfo(IFBlock block)
    {
      return ModelUtilities.HasBlockInfo(block.ExtractEncapsulatedCoreObject());
    }

    private bool HasFailsafeProgrammingLanguage(ICommonBlockBase block)
    {
      if (block == null)
        throw new ArgumentNullException(nameof (block));
      // Only the keys are consulted. They are the same seven languages that IsFLanguage accepts,
      // and the dictionary is rebuilt on every call.
      return new Dictionary<ProgrammingLanguage, int>()
      {
        {
          ProgrammingLanguage.PlainF,
          32
        },
        {
          ProgrammingLanguage.PlainJ,
          31
        },
        {
          ProgrammingLanguage.PlainK,
          35
        },
        {
          ProgrammingLanguage.PlainP,
          38
        },
        {
          ProgrammingLanguage.PlainF_JA,
          33
        },
        {
          ProgrammingLanguage.PlainP_JA,
          39
        },
        {
          ProgrammingLanguage.PlainK_JA,
          34
        }
      }.ContainsKey(block.Language);
    }

    private bool HasPlainProgrammingLanguage(IBlock block)
    {
      if (block == null)
        throw new ArgumentNullException(nameof (block));
      // The language is read through a fresh ICommonBlockBase wrapper around the block's core
      // object.
      return this.IsPlainBlock(this.FailsafeObjectFactory.Create<ICommonBlockBase>(block.CoreObject).Language);
    }

    private bool HasFailsafeSubType(IFBlock block)
    {
      if (block == null)
        throw new ArgumentNullException(nameof (block));
      return true;
    }

    private int GetBlockChecksum(IBlock coreBlock)
    {
      return coreBlock == null ? 0 : this.GetBlockChecksum(coreBlock.LoadableBinary);
    }

    private int GetBlockChecksum(IBaseLoadableBinary coreBinary)
    {
      if (coreBinary == null)
        return 0;
      // Both binary kinds expose a checksum string. Any other binary kind leaves the string empty
      // and yields 0.
      string str = string.Empty;
      if (coreBinary is ILoadableBinary loadableBinary)
        str = loadableBinary.Checksum;
      else if (coreBinary is IPlusLoadableBinary plusLoadableBinary)
        str = plusLoadableBinary.Checksum;
      if (string.IsNullOrEmpty(str))
        return 0;
      // The hex parser rejects a "0x" prefix, so it is stripped first. For example, "0x1A2B"
      // becomes "1A2B" and parses to 6699.
      if (str.StartsWith("0x"))
        str = str.Substring(2, str.Length - 2);
      int checksum;
      // A string that does not parse leaves checksum at 0, which is what gets returned. Eight hex
      // digits with the top bit set wrap to a negative value, so "FFFFFFFF" gives -1.
      int.TryParse(str, NumberStyles.AllowHexSpecifier, (IFormatProvider) null, out checksum);
      return checksum;
    }

    /// <summary>
    /// Results are collected eagerly into one list, in CPU order. OfType keeps only blocks
    /// implementing T, so code and data blocks can be pulled apart from the same CPU block lists.
    /// </summary>
    private IEnumerable<T> GetSpecificFBlocks<T>(ICoreContext coreContext) where T : class, IFBlock
    {
      IList<T> objList = new List<T>();
      foreach (ICpuBase allCpu in this.GetAllCpus(coreContext))
      {
        ICpuBase cpuBase = allCpu;
        objList.AddRange<T>(cpuBase.GetAllBlocks().OfType<T>());
      }
      return (IEnumerable<T>) objList;
    }

    private bool IsFLanguage(ProgrammingLanguage language)
    {
      if (language == ProgrammingLanguage.PlainJ || language == ProgrammingLanguage.PlainF || language == ProgrammingLanguage.PlainF_JA || language == ProgrammingLanguage.PlainK_JA || language == ProgrammingLanguage.PlainK || language == ProgrammingLanguage.PlainP || language == ProgrammingLanguage.PlainP_JA)
        return true;
      return false;
    }

    private bool IsPlainBlock(ProgrammingLanguage language)
    {
      if (language == ProgrammingLanguage.PlainF || language == ProgrammingLanguage.PlainF_JA)
        return true;
      return false;
    }

    /// <summary>
    /// Returns true when the subject is a block of any of the four types and has a safety subtype.
    /// Failing that, online blocks alone are also judged by their language. Objects the factory
    /// cannot wrap as IFObject are never F-blocks.
    /// </summary>
    private bool IsFBlockInternal(ICoreObject subject)
    {
      if (subject == null)
        return false;
      IFObject fObject;
      if (!this.FailsafeObjectFactory.TryCreate<IFObject>(subject, out fObject))
        return false;
      if (((IFailsafeBasicBlockLogic) this).IsBlock(subject) && CommonUtilities.IsSafetySubtype(fObject))
        return true;
      ICommonBlockBase commonBlock;
      if ((subject.IsTypeOf(typeof (OnlineCodeBlockData)) || subject.IsTypeOf(typeof (OnlineDataBlockData))) && this.FailsafeObjectFactory.TryCreate<ICommonBlockBase>(subject, out commonBlock))
        return this.IsFLanguage(commonBlock.Language);
      return false;
    }

    private IEnumerable<ICpuBase> GetAllCpus(ICoreContext coreContext)
    {
      // The collection is copied to an array before the using block disposes it. The Select is
      // deferred, so each CPU wrapper is created only while the result is enumerated.
      using (ICoreObjectCollection allCoreObjectsOfType = this.GetAllCoreObjectsOfType(S7ControllerTargetData.TypeId, coreContext))
        return ((IEnumerable<ICoreObject>) allCoreObjectsOfType.ToArray()).Select<ICoreObject, ICpuBase>(new Func<ICoreObject, ICpuBase>(this.FailsafeObjectFactory.Create<ICpuBase>));
    }

    /// <summary>
    /// Queries the persistence layer for all objects of the given type, with no filter and no sort.
    /// The caller owns the returned collection and must dispose it.
    /// </summary>
    private ICoreObjectCollection GetAllCoreObjectsOfType(
      TypeId typeId,
      ICoreContext coreContext,
      CollectionFlag collectionFlag = CollectionFlag.None)
    {
      if (coreContext == (ICoreContext) null)
        throw new ArgumentNullException(nameof (coreContext));
      TypeIterator queryIterator = new TypeIterator(coreContext.Meta.GetObjectType(typeId), true, false);
      ObjectReferenceExpression referenceExpression = new ObjectReferenceExpression((Iterator) queryIterator);
      return coreContext.GetCoreObjectCollection(coreContext.Persistence.CreateObjectQuery(referenceExpression, (Iterator) queryIterator, (FilterCondition) null, (SortCondition) null), collectionFlag);
    }
  }
}
