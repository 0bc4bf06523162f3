/*
 * One library version, modeled as a node collection with a version string.
 */
using System;

namespace Siemens.Welrator.PlcLanguages.LibraryService.Tree
{
    public interface ILibLibraryVersion : ILibNodeCollection
    {
        string Version { get; }
    }
}
