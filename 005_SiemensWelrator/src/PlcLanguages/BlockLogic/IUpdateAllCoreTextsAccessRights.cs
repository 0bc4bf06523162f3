/*
 * Declares a single parameterless method that returns nothing.
 */
namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
  public interface IUpdateAllCoreTextsAccessRights
  {
    void UpdateAllCoreTextAccessRights();
  }
}
