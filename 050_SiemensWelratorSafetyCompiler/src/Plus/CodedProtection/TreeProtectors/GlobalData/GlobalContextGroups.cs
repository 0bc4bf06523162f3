/*
 * Context-group types for the coded protection of global data. There is an array-reference group,
 * call groups and correction-block groups, and all of them build on GlobalContextGroupBase. Call
 * groups come in two forms. The full form reads its callable and called block from a call
 * instruction and computes the instance B-signature lazily. The light form receives these values
 * directly and has no details. Correction-block groups add their label name as an extra identifier
 * and get their DB number, length and start-offset indices from three consecutive slots of one
 * access sub-record. Most members are read-only values set in the constructors; a few are derived
 * on each read.
 */
using System;
using System.Collections.Generic;
using Siemens.Welrator.Safety.Common;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.IdentifierMapping;
using Siemens.Welrator.Safety.Interface.Common.Idents;
using Siemens.Welrator.Safety.Interface.Compiler.Plus.CodedProtection;
using Siemens.Welrator.Safety.Interface.DataContracts;
using Siemens.Welrator.Safety.Interface.Trees.Coded;

namespace Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.TreeProtectors.GlobalData
{
  /// <summary>
  /// Plain holder for an array access: the array and index values and six sub-records given by the
  /// caller, stored without checks.
  /// </summary>
  internal class ArrayReferenceContextGroup : GlobalContextGroupBase, IArrayReferenceContextGroup
  {
    public ArrayReferenceContextGroup(ICallAndAccessTreeFactory callAndAccessTreeFactory, GlobalContextGroupType globalContextGroupType, IGlobalContextLocalAccessSubRecord arrayLengthCodedRecord,
      IGlobalContextLocalAccessSubRecord arrayLengthPlainRecord, IGlobalContextLocalAccessSubRecord arrayBSignatureRecord, IGlobalContextLocalAccessSubRecord arrayIndexCorrRecord,
      IGlobalContextLocalAccessSubRecord dbNumberOfBSignatureArrayRecord, IGlobalContextLocalAccessSubRecord dbOffSetOfBSignatureArrayRecord, IInterfaceValue arrayValue, IInterfaceValue indexValue)
      : base(callAndAccessTreeFactory, globalContextGroupType)
    {
      ArrayBSignatureRecord = arrayBSignatureRecord;
      ArrayIndexCorrRecord = arrayIndexCorrRecord;
      DbNumberOfBSignatureArrayRecord = dbNumberOfBSignatureArrayRecord;
      DbOffSetOfBSignatureArrayRecord = dbOffSetOfBSignatureArrayRecord;
      ArrayValue = arrayValue;
      IndexValue = indexValue;
      ArrayLengthCodedRecord = arrayLengthCodedRecord;
      ArrayLengthPlainRecord = arrayLengthPlainRecord;
    }

    public IInterfaceValue ArrayValue { get; }
    public IInterfaceValue IndexValue { get; }
    public IGlobalContextLocalAccessSubRecord ArrayBSignatureRecord { get; }
    public IGlobalContextLocalAccessSubRecord ArrayIndexCorrRecord { get; }
    public IGlobalContextLocalAccessSubRecord ArrayLengthCodedRecord { get; }
    public IGlobalContextLocalAccessSubRecord ArrayLengthPlainRecord { get; }
    public IGlobalContextLocalAccessSubRecord DbNumberOfBSignatureArrayRecord { get; }
    public IGlobalContextLocalAccessSubRecord DbOffSetOfBSignatureArrayRecord { get; }
  }

  internal abstract class CallContextGroupBase : GlobalContextGroupBase, ICallContextGroup
  {
    /// <summary>
    /// Shared base for block calls. Only the call kinds (a call with global context, with propagation
    /// only, without either, and a multi-instance call) are accepted; any other group type throws
    /// ArgumentOutOfRangeException.
    /// </summary>
    protected CallContextGroupBase(ICallAndAccessTreeFactory callAndAccessTreeFactory, uint localCallNumberOfCallable, uint callNumber, IGlobalContextLocalAccessSubRecord callRecord,
      IGlobalContextLocalAccessSubRecord propagationRecord, GlobalContextGroupType globalContextGroupType)
      : base(callAndAccessTreeFactory, globalContextGroupType)
    {
      if (globalContextGroupType != GlobalContextGroupType.CallContextWithGlobalContext && globalContextGroupType != GlobalContextGroupType.CallContextWithPropagation && globalContextGroupType != GlobalContextGroupType.EmptyCallContext && globalContextGroupType != GlobalContextGroupType.MultiInstance)
      {
        throw new ArgumentOutOfRangeException("globalContextGroupType", globalContextGroupType.ToString());
      }
      CallRecord = callRecord;
      PropagationRecord = propagationRecord;
      LocalCallNumberOfCallable = localCallNumberOfCallable;
      CallNumber = callNumber;
    }

    public uint CallNumber { get; }

    /// <summary>
    /// Computed on each read from slot 0 of CallRecord, so CallRecord must be non-null before this
    /// property is read.
    /// </summary>
    public uint GlobalContextDbDIntOffsetIndex
    {
      get { return CallRecord.CalculateFbOffset(0); }
    }

    /// <summary>
    /// Slot 0 of the propagation record, computed on each read; it requires a non-null
    /// PropagationRecord.
    /// </summary>
    public uint GlobalContextDbPropagationExpectationIndex
    {
      get { return PropagationRecord.CalculateFbOffset(0); }
    }

    public IGlobalContextLocalAccessSubRecord CallRecord { get; }
    public IGlobalContextLocalAccessSubRecord PropagationRecord { get; }

    /// <summary>
    /// Both this and IsMultiinstance delegate to the subclass's Callable, so their result depends
    /// on which subclass supplies it.
    /// </summary>
    public string CalledInstanceName
    {
      get { return Callable.InstanceName; }
    }

    public bool IsMultiinstance
    {
      get { return Callable.HasMultiInstance; }
    }

    public uint LocalCallNumberOfCallable { get; }
    public abstract int InstanceBSignatureValue { get; }
    public abstract IInstructionBlock CalledCodeBlock { get; }
    public abstract ICallable Callable { get; }

    public abstract ICallContextGroupDetails Details { get; }
  }

  internal class CallContextGroupDetails : ICallContextGroupDetails
  {
    public CallContextGroupDetails(IGenericInstruction call)
    {
      Call = call;
    }

    public IGenericInstruction Call { get; }
  }

  /// <summary>
  /// Full call group backed by a call instruction: Callable, CalledCodeBlock and the B-signature
  /// are all read from the details' call.
  /// </summary>
  internal class CallContextGroup : CallContextGroupBase
  {
    private readonly ICallContextGroupDetails m_CallContextGroupDetails;
    private readonly IIdentifierMappingFactory m_IdentifierMappingFactory;
    /// <summary>
    /// Cache for the lazily computed B-signature; null until the first read of
    /// InstanceBSignatureValue.
    /// </summary>
    private int? m_InstanceBSignatureValue;

    public CallContextGroup(ICallAndAccessTreeFactory callAndAccessTreeFactory, uint localCallNumberOfCallable, uint callNumber, IGlobalContextLocalAccessSubRecord callRecord, IGlobalContextLocalAccessSubRecord propagationRecord,
      ICallContextGroupDetails details, IIdentifierMappingFactory identifierMappingFactory, GlobalContextGroupType globalContextGroupType)
      : base(callAndAccessTreeFactory, localCallNumberOfCallable, callNumber, callRecord, propagationRecord, globalContextGroupType)
    {
      // Only the factory is checked; details must also be non-null, because every overridden
      // property dereferences it.
      if (identifierMappingFactory == null)
      {
        throw new ArgumentNullException("identifierMappingFactory");
      }
      m_CallContextGroupDetails = details;
      m_IdentifierMappingFactory = identifierMappingFactory;
    }

    public override int InstanceBSignatureValue
    {
      get
      {
        // The mapping is built from the calling block, the callable and the local call number only
        // on the first read. Later reads return the cached value without going back to the
        // factory.
        if (!m_InstanceBSignatureValue.HasValue)
        {
          m_InstanceBSignatureValue = m_IdentifierMappingFactory.CreateBSignatureMapping(Details.Call.ParentInstructionBlock.Block, Details.Call.CallParameter.Value.Callable, (int)LocalCallNumberOfCallable).GetOrCreateBSignature().BSignatureValue;
        }
        return m_InstanceBSignatureValue.Value;
      }
    }
    public override IInstructionBlock CalledCodeBlock
    {
      get
      {
        return m_CallContextGroupDetails.Call.CalledBlock;
      }
    }
    public override ICallable Callable
    {
      get
      {
        return m_CallContextGroupDetails.Call.CallParameter.Value.Callable;
      }
    }
    public override ICallContextGroupDetails Details
    {
      get { return m_CallContextGroupDetails; }
    }
  }

  /// <summary>
  /// Light call group for callers that already know the B-signature value and the callable; no call
  /// instruction is involved.
  /// </summary>
  internal class CallContextGroupLight : CallContextGroupBase
  {
    public CallContextGroupLight(ICallAndAccessTreeFactory callAndAccessTreeFactory, uint localCallNumberOfCallable, uint callNumber, IGlobalContextLocalAccessSubRecord callRecord, IGlobalContextLocalAccessSubRecord propagationRecord, int instanceBSignatureValue, ICallable callable,
      GlobalContextGroupType globalContextGroupType)
      : base(callAndAccessTreeFactory, localCallNumberOfCallable, callNumber, callRecord, propagationRecord, globalContextGroupType)
    {
      InstanceBSignatureValue = instanceBSignatureValue;
      Callable = callable;
    }

    public override int InstanceBSignatureValue { get; }

    public override IInstructionBlock CalledCodeBlock
    {
      // The called block comes from the callable itself, not from a call instruction.
      get { return Callable.CodeBlock; }
    }

    public override ICallable Callable { get; }
    /// <summary>
    /// This group has no call instruction, so any read of Details fails with
    /// InvalidOperationException; code that reads Details must know it holds a full
    /// CallContextGroup.
    /// </summary>
    public override ICallContextGroupDetails Details
    {
      get { throw new InvalidOperationException("This CallContextGroup has no Details, call HasDetails before."); }
    }
  }

  /// <summary>
  /// Correction group that keeps the correction section in its details and adds its label name to
  /// the identifiers passed to the base.
  /// </summary>
  internal class CorrectionBlockContextGroup : CorrectionBlockContextGroupBase
  {
    public CorrectionBlockContextGroup(ICallAndAccessTreeFactory callAndAccessTreeFactory, string correctionLabelName, IEnumerable<GlobalContextGroupIdentifier> identifiers,
      GlobalContextGroupType globalContextGroupType, bool containsBlockCalls, ICorrectionBlockContextGroupDetails details, uint correctionBlockNumber, IGlobalContextLocalAccessSubRecord accessSubRecord,
      IJumpGlobalContextGroup belongingJump)
      : base(callAndAccessTreeFactory, GetIdentifiers(correctionLabelName, identifiers, callAndAccessTreeFactory), globalContextGroupType, containsBlockCalls, correctionBlockNumber, accessSubRecord, belongingJump)
    {
      Details = details;
    }

    public override ICorrectionBlockContextGroupDetails Details { get; }

    /// <summary>
    /// Static because it runs inside the base-constructor argument list, before this instance
    /// exists; the factory null check therefore happens before the base constructor runs.
    /// </summary>
    private static IEnumerable<GlobalContextGroupIdentifier> GetIdentifiers(string correctionLabelName, IEnumerable<GlobalContextGroupIdentifier> identifiers, ICallAndAccessTreeFactory callAndAccessTreeFactory)
    {
      if (callAndAccessTreeFactory == null)
      {
        throw new ArgumentNullException("callAndAccessTreeFactory");
      }
      // Copies the caller's identifiers and appends the label identifier last; for example, two
      // identifiers give a list of three whose third entry holds correctionLabelName. A null
      // identifiers sequence makes the List constructor throw.
      return new List<GlobalContextGroupIdentifier>(identifiers)
      {
        callAndAccessTreeFactory.CreateGlobalContextGroupIdentifier(GlobalContextGroupIdentifierType.CorrectionLabelName, correctionLabelName)
      };
    }
  }

  /// <summary>
  /// Shared base for correction blocks. It accepts only jump and loop-end cut-point group types,
  /// and it takes its DB indices from one access sub-record.
  /// </summary>
  internal abstract class CorrectionBlockContextGroupBase : GlobalContextGroupBase, ICorrectionBlockContextGroup
  {
    protected CorrectionBlockContextGroupBase(ICallAndAccessTreeFactory callAndAccessTreeFactory, IEnumerable<GlobalContextGroupIdentifier> identifiers, GlobalContextGroupType globalContextGroupType, bool containsBlockCalls,
      uint correctionBlockNumber, IGlobalContextLocalAccessSubRecord accessSubRecord, IJumpGlobalContextGroup belongingJump)
      : base(callAndAccessTreeFactory, identifiers, globalContextGroupType)
    {
      if (globalContextGroupType != GlobalContextGroupType.JmpCorrectionBlockCutPointGroup && globalContextGroupType != GlobalContextGroupType.LoopEndCorrectionBlockCutPointGroup)
      {
        throw new ArgumentOutOfRangeException("identifiers", "globalContextGroupType is no JmpCorrectionBlockCutPointGroup or LoopEndCorrectionBlockCutPointGroup");
      }
      ContainsBlockCalls = containsBlockCalls;
      BelongingJump = belongingJump;
      AccessSubRecord = accessSubRecord;
      CorrectionBlockNumber = correctionBlockNumber;
    }

    public IGlobalContextLocalAccessSubRecord AccessSubRecord { get; }
    /// <summary>
    /// DB number, DB length and start offset occupy slots 0, 1 and 2 of the same sub-record, and
    /// each is computed again on every read.
    /// </summary>
    public uint CorrectionDbNumberIndex
    {
      get { return AccessSubRecord.CalculateFbOffset(0); }
    }

    public uint CorrectionDbLengthIndex
    {
      get { return AccessSubRecord.CalculateFbOffset(1); }
    }

    public uint CorrectionStartOffsetInDbIndex
    {
      get { return AccessSubRecord.CalculateFbOffset(2); }
    }

    public string CorrectionLabelName
    {
      // Reads the CorrectionLabelName identifier through the base lookup; for
      // CorrectionBlockContextGroup this is the entry that GetIdentifiers appended.
      get { return Get(GlobalContextGroupIdentifierType.CorrectionLabelName); }
    }

    public bool ContainsBlockCalls { get; }

    public uint CorrectionBlockNumber { get; }

    /// <summary>
    /// Taken from the belonging jump, so BelongingJump must be non-null when Direction is read.
    /// </summary>
    public JumpLabelDirection Direction
    {
      get { return BelongingJump.Direction; }
    }

    public IJumpGlobalContextGroup BelongingJump { get; }
    public abstract ICorrectionBlockContextGroupDetails Details { get; }
  }

  /// <summary>
  /// Wraps the instruction section that forms the correction block.
  /// </summary>
  internal class CorrectionBlockContextGroupDetails : ICorrectionBlockContextGroupDetails
  {
    public CorrectionBlockContextGroupDetails(IInstructionSection correctionBlock)
    {
      CorrectionBlock = correctionBlock;
    }

    public IInstructionSection CorrectionBlock { get; }
  }
}
