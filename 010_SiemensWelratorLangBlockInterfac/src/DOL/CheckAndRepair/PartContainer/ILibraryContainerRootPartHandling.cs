/*
 * Declares one check-and-repair of the sub-part environment under a root, reporting a bool.
 */
using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.Lang.BlockInterface.DOL.CheckAndRepair.PartContainer
{
  internal interface ILibraryContainerRootPartHandling
  {
    bool CheckAndRepairSubPartEnvironment(ICoreObject root);
  }
}
