/*
 * Check compares a snapshot with its offset provider, and Repair also receives the data block.
 */
using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.Lang.BlockInterface.DOL.CheckAndRepair.Snapshot
{
  internal interface ISubCheckStructureModifiedEquals
  {
    bool Check(ICoreObject snapshot, ICoreObject providingOffsets);
    void Repair(ICoreObject dataBlock, ICoreObject snapshot, ICoreObject providingOffsets);
  }
}
