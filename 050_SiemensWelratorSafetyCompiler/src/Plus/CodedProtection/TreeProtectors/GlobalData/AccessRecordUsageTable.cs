/*
 * Gives out local access sub-records on demand and tracks which interface values already have a
 * read record. Propagation records are cached per instruction block and are never dropped. Read
 * and write requests go through GetRecord, which shares one access table between them. A write
 * marks the value in that table, so the next global read of the same value inserts a fresh read
 * record instead of reusing the old one. Invalidate empties only the access table, which forces
 * new read records after it.
 */
using System;
using System.Collections.Generic;
using Siemens.Welrator.Lang.IdentManager.Interfaces;
using Siemens.Welrator.Safety.Interface.Compiler.Plus.CodedProtection;
using Siemens.Welrator.Safety.Interface.DataContracts;
using Siemens.Welrator.Safety.Interface.Trees.Coded;

namespace Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.TreeProtectors.GlobalData
{
  internal class AccessRecordUsageTable : IAccessRecordUsageTable
  {
    private readonly IGlobalContextLocalAccessRecord m_LocalAccessRecord;
    /// <summary>
    /// One propagation record per instruction block, created on first request; Invalidate does not
    /// clear this cache.
    /// </summary>
    private readonly Dictionary<IInstructionBlock, IGlobalContextLocalAccessSubRecord> m_PropagationRecords = new Dictionary<IInstructionBlock, IGlobalContextLocalAccessSubRecord>();

    /// <summary>
    /// Maps each interface value to its last read or write state; keys are compared with the
    /// supplied comparer, so values it treats as equal share one entry.
    /// </summary>
    private readonly Dictionary<IInterfaceValue, RecordData> m_AccessTable =
      new Dictionary<IInterfaceValue, RecordData>(ValueEqualityComparer.InterfaceValueWithoutType);

    /// <summary>
    /// ReadGlobally marks an entry that holds a reusable read record; ReadLocally marks an entry
    /// left by a write, which holds no record.
    /// </summary>
    private enum RecordType
    {
      ReadGlobally = 0,
      ReadLocally,
    }
    private struct RecordData
    {
      internal RecordType Type { get; set; }
      internal IGlobalContextLocalAccessSubRecord Record { get; set; }
    }

    public AccessRecordUsageTable(IGlobalContextLocalAccessRecord localAccessRecord)
    {
      m_LocalAccessRecord = localAccessRecord;
    }

    public IGlobalContextLocalAccessSubRecord GetPropagationRecord(IInstructionBlock codeBlock)
    {
      IGlobalContextLocalAccessSubRecord result;
      // Lazy creation: the first call for a block inserts a propagation record, and later calls
      // for the same block return that same record.
      if (!m_PropagationRecords.TryGetValue(codeBlock, out result))
      {
        result = m_LocalAccessRecord.InsertPropagationRecord();
        m_PropagationRecords[codeBlock] = result;
      }
      return result;
    }

    public IGlobalContextLocalAccessSubRecord GetRecord(IInterfaceValue interfaceValue, GlobalContextNodeType nodeType)
    {
      // Write nodes take the write path; every other node type, not only ReadGlobal, takes the
      // read path.
      if (nodeType == GlobalContextNodeType.Write)
      {
        return GetWriteRecord(interfaceValue);
      }
      else
      {
        return GetReadRecord(interfaceValue, nodeType);
      }
    }

    private IGlobalContextLocalAccessSubRecord GetReadRecord(IInterfaceValue interfaceValue, GlobalContextNodeType nodeType)
    {
      RecordData recordData;
      // A record is reused only if both the request and the stored entry are global reads; for
      // example, Read(v) followed by Write(v) and then Read(v) gives two different records.
      if (nodeType == GlobalContextNodeType.ReadGlobal && m_AccessTable.TryGetValue(interfaceValue, out recordData) && recordData.Type == RecordType.ReadGlobally)
      {
        //There exist already a record for the plain value. Fine, than no additional read record is required.
        return recordData.Record;
      }

      // Any other case, including a non-global read node, inserts a new read record and overwrites
      // the entry as ReadGlobally.
      recordData = new RecordData { Record = m_LocalAccessRecord.InsertReadRecord(), Type = RecordType.ReadGlobally };
      m_AccessTable[interfaceValue] = recordData;

      return recordData.Record;
    }

    private IGlobalContextLocalAccessSubRecord GetWriteRecord(IInterfaceValue interfaceValue)
    {
      // A write allocates no record, so this method always returns null; it only overwrites the
      // entry so that the following global read cannot reuse an older record.
      RecordData recordData = new RecordData { Record = null, Type = RecordType.ReadLocally };

      m_AccessTable[interfaceValue] = recordData;

      return recordData.Record;
    }
    public void Invalidate()
    {
      m_AccessTable.Clear();
    }
  }
}
