/*
 * Pairs a bool Check of the offset provider against a declaration with a Repair that also receives
 * the snapshot.
 */
using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.Lang.BlockInterface.DOL.CheckAndRepair.Snapshot
{
  internal interface ISubCheckOffsetProviderInSameTarget
  {
    bool Check(ICoreObject providingOffsets, IDeclaration declaration);
    void Repair(ICoreObject providingOffsets, ICoreObject snapshot, IDeclaration declaration);
  }
}
