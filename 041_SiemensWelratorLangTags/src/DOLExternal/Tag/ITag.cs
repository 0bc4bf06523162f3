/*
 * Read-only view of a tag that may be structured: Parent, Children and RootTag link it into a
 * tree, and TagPathElements give its access path, the form GetChildTag and ITagService.GetTag
 * take. Edits go through ITagModifier, and tags compare through IEquatable.
 */
namespace Siemens.Welrator.Lang.Tags.DOLExternal.Tag
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;

    using Siemens.Welrator.Lang.Tags.DOLExternal.Address;
    using Siemens.Welrator.Lang.Tags.DOLExternal.Compile;
    using Siemens.Welrator.Lang.Tags.DOLExternal.Navigation;

    public interface ITag : IEquatable<ITag>
    {
        ITagAddress Address { get; }

        TagAddressScope AddressScope { get; }

        IReadOnlyCollection<ITag> Children { get; }

        string Comment { get; }

        ITagType DataType { get; }

        string TagTable { get; }

        bool IsReadonly { get; }

        bool IsStructuredTag { get; }

        DateTime ModifiedTime { get; }

        string Name { get; }

        ITag Parent { get; }

        ITag RootTag { get; }

        /// <summary>
        /// Passes TagStates.All by default, which leaves out the bits defined above All, such as
        /// DataBlockNotFound, unless the caller names them.
        /// </summary>
        TagStates GetStates(TagStates statesToCheck = TagStates.All);

        IEnumerable<TagPathElement> TagPathElements { get; }

        ITag GetChildTag(IEnumerable<TagPathElement> path);
        
        ITagCompileInfo GetCompileInfo();
        
        ITagRuntimeInfo GetRuntimeInfo();

        IDictionary<CultureInfo, string> GetComments();
    }
}
