/*
 * Internal class that adds no members to SymboltTInstanceLogicV14SP1 and inherits all its
 * behavior.
 */
namespace Siemens.Welrator.PlcLanguages.BlockLogic.Openness
{
  internal class InstanceLogicV14SP1 : SymboltTInstanceLogicV14SP1
  {
    /// <summary>
    /// The empty body only runs the base parameterless constructor implicitly.
    /// </summary>
    public InstanceLogicV14SP1()
    {
    }
  }
}
