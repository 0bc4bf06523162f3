/*
 * A library node with an id, guid, icon and multilingual name, and versions looked up by version
 * string.
 */
using Siemens.Automation.Basics;

namespace Siemens.Welrator.PlcLanguages.LibraryService.Tree
{
    public interface ILibLibraryNode : ILibNode
    {
        string Id { get; }
        string Guid { get; }
        ImageResource Icon { get; }
        MultiLanguageString Name { get; }
        ILibVersionCollection<ILibLibraryVersion> Versions { get; }
    }
}
