/*
 * Public getter-only view of a library element: description and name strings plus an Image icon.
 */
using System.Drawing;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.AutoCompletion
{
    public interface ILibraryElementAccess
    {
        string Description { get; }
        Image Icon { get; }
        string Name { get; }
    }
}
