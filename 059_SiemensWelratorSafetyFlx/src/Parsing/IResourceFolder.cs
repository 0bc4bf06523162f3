/*
 * A set of resource files, exposed as a sequence.
 */
using System.Collections.Generic;
using JetBrains.Annotations;

namespace Siemens.Welrator.Safety.Flx.Parsing
{
    public interface IResourceFolder
    {
        IEnumerable<IResourceFile> Files { get; }
    }
}
