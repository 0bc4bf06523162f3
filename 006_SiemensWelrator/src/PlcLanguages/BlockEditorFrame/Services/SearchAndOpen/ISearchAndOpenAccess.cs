/*
 * Describes one search-and-open result by its name, namespace, path, absolute address, icon and
 * browsable object. It also defines the prefixes a search text can carry, each with its text in a
 * Description attribute.
 */
using System.ComponentModel;
using System.Drawing;
using Siemens.Automation.Basics.Browsing;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.SearchAndOpen
{
    public enum SearchAndOpenPrefix
    {
        [Description("None")]
        None,
        [Description("Name:")]
        Name,
        [Description("Address:")]
        Address
    }

    public interface ISearchAndOpenAccess
    {
        string AbsoluteAddress { get; }
        IBrowsable Object { get; }
        Image Icon { get; }
        string Name { get; }
        string Namespace { get; }
        string Path { get; }
    }
}
