/*
 * Filter criteria over string pairs for EventObjectProperty.AttributeNameFull, where an entry with
 * an empty first item matches any first item.
 */
using System;

namespace Siemens.Welrator.Safety.Tia.Common.EventHandling.EventFilter
{
  public class AttributeFullNameEventFilterCriteria : EventFilterCriteria<Tuple<string, string>>
  {
    public AttributeFullNameEventFilterCriteria(params Tuple<string, string>[] filterEntries)
      : base(EventObjectProperty.AttributeNameFull, filterEntries)
    { }

    public override bool HasMatchingFilterEntries(Tuple<string, string> changedElement)
    {
      if (changedElement == null)
      {
        throw new ArgumentNullException("changedElement");
      }

      // Example: the pair ("A","B") matches an entry ("A","B") or an entry ("","B"), but never an
      // entry ("A","").
      return FilterEntries.Contains(changedElement) || FilterEntries.Contains(new Tuple<string, string>(string.Empty, changedElement.Item2));
    }
  }
}
