/*
 * Reloads the identifiers that the failsafe program recorded at its last compile. The ReadIds
 * override copies five stored sets from m_Cpu.FailsafeProgram into collections inherited from
 * UsedObjectsReaderBase: object ids, block-number-related object ids, type ids, library guids and
 * nvt ids.
 */
using Siemens.Automation.Basics.Extensions;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Automation.Security.AuditLog;
using Siemens.Welrator.Safety.Common;
using Siemens.Welrator.Safety.Interface.FOM;
using System.Collections.Concurrent;

namespace Siemens.Welrator.Safety.Core.ConsistencyCheck.ChangeListener
{
  internal class UsedObjectsReaderV2 : UsedObjectsReaderBase
  {
    public UsedObjectsReaderV2(ICoreContext coreContext, IFCpu cpu) : base(coreContext, cpu) { }

    #region Reader

    protected override void ReadIds()
    {
      // object ids
      ReadStoredObjectIds();

      // Block-number-related object ids go into their own collection, separate from the plain
      // object ids read just before.
      ReadStoredObjectIdsBlockNumberRelated();

      // type ids
      ReadStoredTypeIds();

      // library guids
      ReadStoredLibraryGuids();

      // nvt ids
      ReadStoredNvtIds();
    }

    private void ReadStoredObjectIdsBlockNumberRelated()
    {
      m_Cpu.FailsafeProgram.UsedObjectsBlockNumberRelatedFromLastCompile
        .ForEach(t => m_UsedObjectIdsBlockNumberRelated.Add(t));
    }

    private void ReadStoredLibraryGuids()
    {
      // Each stored entry is a key/value pair, and both the key and the value are carried over
      // into m_UsedLibraryGuids.
      m_Cpu.FailsafeProgram.UsedLibraryGuidsFromLastCompile
        .ForEach(t => m_UsedLibraryGuids.Add(t.Key, t.Value));
    }

    private void ReadStoredTypeIds()
    {
      m_Cpu.FailsafeProgram.UsedTypesFromLastCompile
        .ForEach(t => m_UsedTypeIds.Add(t));
    }

    private void ReadStoredObjectIds()
    {
      m_Cpu.FailsafeProgram.UsedObjectsFromLastCompile
        .ForEach(t => m_UsedObjectIds.Add(t));
    }

    private void ReadStoredNvtIds()
    {
      m_Cpu.FailsafeProgram.UsedNvtsFromLastCompile
        .ForEach(t => m_UsedNvtIds.Add(t));
    }

    #endregion
  }
}
