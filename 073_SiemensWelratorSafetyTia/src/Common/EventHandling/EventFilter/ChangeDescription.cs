/*
 * Immutable record of one change entry: category, old value, description text and up to five
 * identifiers, all set once in the constructor and exposed through get-only properties.
 */
namespace Siemens.Welrator.Safety.Tia.Common.EventHandling.EventFilter
{
  internal class ChangeDescription : IChangeDescription
  {
    /// <summary>
    /// Identifiers two to five default to empty strings, so callers supplying fewer get empty
    /// values; no argument is checked for null.
    /// </summary>
    public ChangeDescription(string changedCategory, string oldValue, string descriptionText, string identifier1, string identifier2 = "", string identifier3 = "", string identifier4 = "", string identifier5 = "")
    {
      ChangedCategory = changedCategory;
      Identifier1 = identifier1;
      Identifier2 = identifier2;
      Identifier3 = identifier3;
      Identifier4 = identifier4;
      Identifier5 = identifier5;
      OldValue = oldValue;
      DescriptionText = descriptionText;
    }

    public string DescriptionText { get; }

    public string ChangedCategory { get; }

    public string Identifier1 { get; }

    public string Identifier2 { get; }

    public string Identifier3 { get; }

    public string Identifier4 { get; }

    public string Identifier5 { get; }

    public string OldValue { get; }
  }
}
