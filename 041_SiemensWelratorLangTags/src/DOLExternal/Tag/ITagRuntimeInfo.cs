/*
 * Local and runtime numeric identifiers of a tag with validity flags, plus a local identifier path
 * list and a CRC value.
 */
namespace Siemens.Welrator.Lang.Tags.DOLExternal.Tag
{
    using System.Collections.Generic;

    public interface ITagRuntimeInfo
    {
        bool IsLocalIdentifierValid { get; }

        bool IsRuntimeIdentifierValid { get; }

        uint LocalIdentifier { get; }

        uint LocalIdentifierCrc { get; } // of the tag path

        IReadOnlyList<uint> LocalIdentifierPath { get; }

        uint RuntimeIdentifier { get; }
    }
}
