/*
 * A named resource that can open a stream over its content.
 */
using System.IO;
using JetBrains.Annotations;

namespace Siemens.Welrator.Safety.Flx.Parsing
{
    public interface IResourceFile
    {
        string Name { get; }
        Stream Open();
    }
}
