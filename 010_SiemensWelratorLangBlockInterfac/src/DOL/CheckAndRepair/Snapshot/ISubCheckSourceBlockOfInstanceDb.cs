/*
 * Checks from the declaration alone, while Repair works on the data block, snapshot and offset
 * provider.
 */
using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.Lang.BlockInterface.DOL.CheckAndRepair.Snapshot
{
  internal interface ISubCheckSourceBlockOfInstanceDb
  {
    bool Check(IDeclaration declaration);
    void Repair(ICoreObject dataBlock, ICoreObject snapshot, ICoreObject providingOffsets);
  }
}
