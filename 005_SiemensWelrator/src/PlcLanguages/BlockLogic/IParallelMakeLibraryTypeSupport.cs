/*
 * Declares a check that takes a block and returns a DependencyCheckResult.
 */
namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
  using Siemens.Welrator.Lang.Make;

  public interface IParallelMakeLibraryTypeSupport
  {
    DependencyCheckResult CheckLibraryTypeForUserBlockCalls(IIECPLObject block);
  }
}
