/*
 * A node collection that raises Changed and can create another view for a LibViewElements
 * selection.
 */
using System;

namespace Siemens.Welrator.PlcLanguages.LibraryService.Tree
{
    public interface ILibStructureView : ILibNodeCollection
    {
        event EventHandler<EventArgs> Changed;

        ILibStructureView CreateView(LibViewElements elements);
    }
}
