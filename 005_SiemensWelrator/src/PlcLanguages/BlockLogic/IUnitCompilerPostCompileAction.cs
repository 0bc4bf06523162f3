/*
 * Declares one action with a parameterless Perform method that returns nothing.
 */
namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
  public interface IUnitCompilerPostCompileAction
  {
    void Perform();
  }
}
