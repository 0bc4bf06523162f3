/*
 * Pairs a bool Check of the offset provider's links with a Repair taking the same two arguments.
 */
using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.Lang.BlockInterface.DOL.CheckAndRepair.Snapshot
{
  internal interface ISubCheckOffsetProviderLinks
  {
    bool Check(ICoreObject providingOffsets, IDeclaration decl);
    void Repair(ICoreObject providingOffsets, IDeclaration decl);
  }
}
