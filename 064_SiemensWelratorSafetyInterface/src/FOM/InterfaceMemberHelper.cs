using System.Collections.Generic;
using System.Linq;

namespace Siemens.Welrator.Safety.Interface.FOM
{
  /// <summary>
  /// Questions the safety compiler asks of an interface member (data member or compile interface member): the kind
  /// of array it is or stands in, the length of an array and the member's full name.
  /// </summary>
  public static class InterfaceMemberHelper
  {
    /// <summary>
    /// True for an array with a dynamic (generic, "[*]") dimension and for the elements of one: the data members
    /// mark both with the generic array bits.
    /// </summary>
    public static bool IsGenericSystemArrayBased(this IInterfaceMember member)
    {
      return member.AreYouA(DataMemberContext.GenericArray) || member.AreYouA(DataMemberContext.MemberOfGenericArray);
    }

    /// <summary>
    /// True for an array of fixed bounds and for the elements of one (arrays with a generic dimension excluded).
    /// </summary>
    public static bool IsUserArrayBased(this IInterfaceMember member)
    {
      return (member.AreYouA(DataMemberContext.Array) || member.AreYouA(DataMemberContext.MemberOfArray))
             && !member.IsGenericSystemArrayBased();
    }

    /// <summary>
    /// The number of elements of the member's array type: the sizes of its fixed dimensions added (dynamic ones
    /// count 0), as the signature calculation (054) measures an array.
    /// </summary>
    public static long GetArrayLength(IInterfaceMember member)
    {
      return member.TypeData.ArrayDimensions.Where(t => !t.IsDynamic).Sum(t => (long)t.UpperBound - t.LowerBound + 1);
    }

    /// <summary>
    /// The names of the member's parents below the interface root and its own, outermost first, joined by dots.
    /// </summary>
    public static string GetFullName(this IInterfaceMember member)
    {
      var names = new List<string> { member.Name };
      names.AddRange(member.Parents.Select(t => t.Name));
      names.Reverse();
      return string.Join(".", names);
    }
  }
}
