/*
 * Builds an ordered list of sub-records that describe local accesses in a global context; the
 * global tree factory creates each sub-record. A record works in one of two modes, fixed by its
 * first insertion. In array mode every sub-record gets an offset into a running total length. In
 * CCorr mode sub-records name a CCorr member and no length is tracked. Each sub-record receives
 * its list position as its index, and after Lock every insertion throws while enumeration and the
 * indexer still read.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.Interface.Trees.Coded;
using Siemens.Welrator.Safety.Interface.CompileInterface;
using Siemens.Welrator.Safety.Interface.DataContracts;
using Siemens.Welrator.Safety.Interface.Trees.Coded;

namespace Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.TreeProtectors.GlobalData.Records
{
  internal class GlobalContextLocalAccessRecord : IGlobalContextLocalAccessRecord, IEnumerable<IGlobalContextLocalAccessSubRecordBase>, IEnumerable
  {
    private readonly IGlobalTreeFactory m_GlobalTreeFactory;
    private readonly List<IGlobalContextLocalAccessSubRecordBase> m_SubRecords;
    private bool m_IsReadOnly;
    /// <summary>
    /// Starts as Undefined, the enum default, until the first insertion picks a mode.
    /// </summary>
    private GlobalContextLocalAccessRecord.AccessRecordMode m_Mode;
    /// <summary>
    /// Sum of the item lengths inserted in array mode; each new sub-record's offset is this sum
    /// before its own length is added.
    /// </summary>
    private int m_Length;
    /// <summary>
    /// Fixed length for each call correction type. InsertCallRecord accepts only these keys: a
    /// plain Call takes one item and each of the other two takes three.
    /// </summary>
    private static readonly Dictionary<GlobalContextLocalAccessSubItemType, int> s_CallRecordLengthes = new Dictionary<GlobalContextLocalAccessSubItemType, int>()
    {
      {
        GlobalContextLocalAccessSubItemType.Call,
        1
      },
      {
        GlobalContextLocalAccessSubItemType.CallJumpCorrection,
        3
      },
      {
        (GlobalContextLocalAccessSubItemType) 1002,
        3
      }
    };

    public GlobalContextLocalAccessRecord(IGlobalTreeFactory globalTreeFactory)
    {
      if (globalTreeFactory == null)
        throw new ArgumentNullException("globalTreeFactory");
      this.m_GlobalTreeFactory = globalTreeFactory;
      this.m_SubRecords = new List<IGlobalContextLocalAccessSubRecordBase>();
    }

    public IEnumerator<IGlobalContextLocalAccessSubRecordBase> GetEnumerator()
    {
      return (IEnumerator<IGlobalContextLocalAccessSubRecordBase>) this.m_SubRecords.GetEnumerator();
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
      return (IEnumerator) this.m_SubRecords.GetEnumerator();
    }

    public int Length
    {
      get
      {
        // In CCorr mode no length is accumulated, so reading it there throws instead of reporting
        // an unused total.
        if (this.m_Mode == GlobalContextLocalAccessRecord.AccessRecordMode.CCorr)
          throw new InvalidOperationException("Can not determine array length in cover mode, as ccorr members are used instead of array elements.");
        return this.m_Length;
      }
    }

    public void Lock()
    {
      this.m_IsReadOnly = true;
    }

    public IGlobalContextLocalAccessSubRecord InsertReadRecord()
    {
      return this.InsertRecord(GlobalContextLocalAccessSubItemType.READ, 1);
    }

    public IGlobalContextLocalAccessSubRecord InsertCallRecord(GlobalContextLocalAccessSubItemType correctionType)
    {
      int callRecordLength;
      // Any correction type without a table entry, READ included, is rejected with
      // ArgumentOutOfRangeException.
      if (!GlobalContextLocalAccessRecord.s_CallRecordLengthes.TryGetValue(correctionType, out callRecordLength))
        throw new ArgumentOutOfRangeException("correctionType");
      return this.InsertRecord(correctionType, callRecordLength);
    }

    public IGlobalContextLocalAccessSubRecord InsertPropagationRecord()
    {
      return this.InsertRecord(GlobalContextLocalAccessSubItemType.PROPAGATION, 1);
    }

    public IGlobalContextLocalAccessSubRecordSimpleMember InsertCCorrReadRecord(ICompileInterfaceMember ccorrMember)
    {
      // The mode is checked before write access; the sub-record gets its list index but no offset
      // or length.
      this.EnsureMode(GlobalContextLocalAccessRecord.AccessRecordMode.CCorr);
      this.EnsureWriteAccess();
      IGlobalContextLocalAccessSubRecordSimpleMember simpleMemberAccessRecord = this.m_GlobalTreeFactory.CreateGlobalContextLocalAccessSubRecordSimpleMember(GlobalContextLocalAccessSubItemType.READ, this.m_SubRecords.Count, ccorrMember);
      this.m_SubRecords.Add(simpleMemberAccessRecord);
      return simpleMemberAccessRecord;
    }

    public IGlobalContextLocalAccessSubRecord InsertRecord(GlobalContextLocalAccessSubItemType itemType, int itemLength)
    {
      this.EnsureMode(GlobalContextLocalAccessRecord.AccessRecordMode.Array);
      this.EnsureWriteAccess();
      // The offset is Length before this record is counted. A read record in an empty record gets
      // index 0 and offset 0, making the length 1; a CallJumpCorrection call record then gets
      // index 1 and offset 1, making the length 4.
      IGlobalContextLocalAccessSubRecord subRecord = this.m_GlobalTreeFactory.CreateGlobalContextLocalAccessSubRecord(itemType, itemLength, this.m_SubRecords.Count, (uint) this.Length);
      // checked makes an int overflow of the total length throw OverflowException instead of
      // wrapping, which would give later sub-records wrong offsets.
      checked { this.m_Length += itemLength; }
      this.m_SubRecords.Add(subRecord);
      return subRecord;
    }

    private void EnsureWriteAccess()
    {
      if (this.m_IsReadOnly)
        throw new InvalidOperationException("The local access record has been locked and must not be changed anymore!");
    }

    private void EnsureMode(GlobalContextLocalAccessRecord.AccessRecordMode mode)
    {
      // The first call fixes the mode; a later call asking for the other mode throws, so array and
      // CCorr sub-records never mix in one record.
      if (this.m_Mode == GlobalContextLocalAccessRecord.AccessRecordMode.Undefined)
        this.m_Mode = mode;
      if (this.m_Mode != mode)
        throw new InvalidOperationException(string.Format("Can not switch from {0} to {1}.", (object) this.m_Mode, (object) mode));
    }

    public IGlobalContextLocalAccessSubRecordBase this[int i]
    {
      get
      {
        // Indexes follow insertion order and so match each sub-record's own index; an index out of
        // range throws ArgumentOutOfRangeException from the list.
        return this.m_SubRecords[i];
      }
    }

    private enum AccessRecordMode
    {
      Undefined,
      Array,
      CCorr,
    }
  }
}
