/*
 * Type information of a tag: names, type class, size in bits, a Rid number and related ISplType
 * views; IsOfCategory tests a TypeCategory.
 */
namespace Siemens.Welrator.Lang.Tags.DOLExternal.Tag
{
    using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;

    public interface ITagType
    {
        ISplType BaseType { get; }

        ISplType RootType { get; }

        bool IsOfCategory(TypeCategory category);

        string Name { get; }

        string RawName { get; }

        TypeClass TypeClass { get; }

        int SizeInBits { get; }

        uint Rid { get; }

        ISplType SplType { get; }
    }
}
