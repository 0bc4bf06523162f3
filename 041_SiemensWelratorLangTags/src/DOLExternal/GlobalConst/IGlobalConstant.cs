/*
 * Read-only view of a named, typed global constant in a tag table, comparable through IEquatable;
 * edits go through the IGlobalConstantModifier from ITagService.GetGlobalConstantModifier, and
 * State carries GlobalConstantStates flags.
 */
namespace Siemens.Welrator.Lang.Tags.DOLExternal.GlobalConst
{
    using System;

    using Siemens.Welrator.Lang.Tags.DOLExternal.Tag;

    public interface IGlobalConstant : IEquatable<IGlobalConstant>
    {
        string Comment { get; }

        ITagType DataType { get; }

        string TagTable { get; }

        bool IsReadonly { get; }

        bool IsSystemDefined { get; }

        DateTime ModifiedTime { get; }

        string Name { get; }

        GlobalConstantStates State { get; }

        IConstantValue Value { get; }

        IGlobalConstantCompileInfo GetCompileInfo();
    }
}
