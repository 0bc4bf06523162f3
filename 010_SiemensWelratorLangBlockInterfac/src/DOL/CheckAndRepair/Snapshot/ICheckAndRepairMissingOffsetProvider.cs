/*
 * Declares one check of a snapshot against a declaration, returning a bool result.
 */
using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.Lang.BlockInterface.DOL.CheckAndRepair.Snapshot
{
  internal interface ICheckAndRepairMissingOffsetProvider
  {
    bool CheckAndRepair(ICoreObject snapshot, IDeclaration declaration);
  }
}
