using Siemens.Welrator.PlcLanguages.Public.BlockInterface;

namespace Siemens.Welrator.PlcLanguages.InterfaceEditor
{
  public sealed class Helper
  {
    /// <summary>
    /// Gets a value indicating whether array member is able to be expanded or not.
    /// </summary>
    /// <param name="member">The member.</param>
    /// <returns><c>true</c> if this instance is array expandable; otherwise, <c>false</c>.</returns>
    public static bool IsArrayExpandable(IMemberContainer member)
    {
      // Only arrays with more than 40001 children are blocked; a null member, missing type data or
      // a non-array always counts as expandable.
      if (member != null && member.TypeData != null && member.TypeData.IsArray && member.ChildrenCount > 40001)
      {
        return false;
      }

      return true;
    }
  }
}
