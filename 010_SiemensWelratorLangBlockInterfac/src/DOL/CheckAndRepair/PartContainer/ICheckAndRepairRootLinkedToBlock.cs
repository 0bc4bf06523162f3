/*
 * Classifies a root part as Ignore, Invalid or Valid through one method returning PartState.
 */
using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.Lang.BlockInterface.DOL.CheckAndRepair.PartContainer
{
  internal enum PartState
  {
    Ignore,
    Invalid,
    Valid
  }

  internal interface ICheckAndRepairRootLinkedToBlock
  {
    PartState GetRootPartState(ICoreObject rootPart);
  }
}
