/*
 * Declares one action exposing only Perform, which takes no arguments and returns nothing.
 */
namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
  public interface IUnitCompilerPreUpdateAllCallsAction
  {
    void Perform();
  }
}
