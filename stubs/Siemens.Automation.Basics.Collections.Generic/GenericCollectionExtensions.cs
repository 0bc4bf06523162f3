// Stands in for the host framework's Siemens.Automation.Basics.Collections.Generic class GenericCollectionExtensions, as the PLC languages name it.
namespace Siemens.Automation.Basics.Collections.Generic
{
    public class GenericCollectionExtensions
    {
        /// <summary>A copy of the items, so the source may change while the copy is walked.</summary>
        public static T[] ToArray<T>(System.Collections.Generic.IEnumerable<T> items) => System.Linq.Enumerable.ToArray(items);
    }
}
