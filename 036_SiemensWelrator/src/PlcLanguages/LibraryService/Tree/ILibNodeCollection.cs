/*
 * A library tree node that exposes its child nodes as an IList.
 */
using System.Collections.Generic;

namespace Siemens.Welrator.PlcLanguages.LibraryService.Tree
{
    public interface ILibNodeCollection : ILibNode
    {
        IList<ILibNode> Children { get; }
    }
}
