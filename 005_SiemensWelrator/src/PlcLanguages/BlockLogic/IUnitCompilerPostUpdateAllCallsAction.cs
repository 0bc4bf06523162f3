/*
 * Declares one action whose only member, Perform, takes no arguments and returns nothing.
 */
namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
  public interface IUnitCompilerPostUpdateAllCallsAction
  {
    void Perform();
  }
}
