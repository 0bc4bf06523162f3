/*
 * Declares one action with a single Perform method that takes no arguments and returns nothing.
 */
namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
  public interface IUnitCompilerPreCompileAction
  {
    void Perform();
  }
}
