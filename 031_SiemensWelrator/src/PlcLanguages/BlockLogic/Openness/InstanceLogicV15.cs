/*
 * Internal class that adds no members to SymboltTInstanceLogicV15 and inherits all its behavior.
 */
namespace Siemens.Welrator.PlcLanguages.BlockLogic.Openness
{
  internal class InstanceLogicV15 : SymboltTInstanceLogicV15
  {
    /// <summary>
    /// The empty body only runs the base parameterless constructor implicitly.
    /// </summary>
    public InstanceLogicV15()
    {
    }
  }
}
