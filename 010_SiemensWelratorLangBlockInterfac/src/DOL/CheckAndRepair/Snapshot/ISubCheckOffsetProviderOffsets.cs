/*
 * Checks the offset provider alone, while Repair also takes the data block and the snapshot.
 */
using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.Lang.BlockInterface.DOL.CheckAndRepair.Snapshot
{
  internal interface ISubCheckOffsetProviderOffsets
  {
    bool Check(ICoreObject providingOffsets);
    void Repair(ICoreObject dataBlock, ICoreObject snapshot, ICoreObject providingOffsets);
  }
}
