// Stands in for the host framework's domain services: a text list of a controller (texts by number, in the
// project's languages).
namespace Siemens.Automation.DomainServices
{
    public interface ITextList
    {
        /// <summary>The entry of the number; null if the list has none.</summary>
        ITextListEntry GetEntry(int number);
    }
}
