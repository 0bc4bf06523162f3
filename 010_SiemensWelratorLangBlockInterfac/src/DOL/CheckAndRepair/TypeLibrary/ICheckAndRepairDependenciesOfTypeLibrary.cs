/*
 * One void pass over a declaration, given a logger and a repair flag.
 */
namespace Siemens.Welrator.Lang.BlockInterface.DOL.CheckAndRepair.TypeLibrary
{
  internal interface ICheckAndRepairDependenciesOfTypeLibrary
  {
    void CheckAndRepair(IDeclaration declaration, IConsistencyLogger logger, bool repair);
  }
}
