/*
 * A tree node collection carrying a string id, an icon and a multilingual display name.
 */
using Siemens.Automation.Basics;
using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.PlcLanguages.LibraryService.Tree
{
    public interface ILibStructureNode : ILibNodeCollection
    {
        string Id { get; }
        ImageResource Icon { get; }
        MultiLanguageString Name { get; }
    }
}
