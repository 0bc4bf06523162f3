/*
 * Exposes one read-only flag telling whether the object is a document user library element.
 */
namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    using System;

    public interface IDocumentUserLibraryElement
    {
        Boolean IsDocumentUserLibraryElement { get; }
    }
}
