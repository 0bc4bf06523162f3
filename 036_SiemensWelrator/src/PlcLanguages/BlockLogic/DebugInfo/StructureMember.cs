/*
 * Immutable value describing one structure member: its compile unit and element ids, parameter
 * direction, bit size and bit offset, and its type objects. All values are set once in the
 * constructor and exposed through get-only properties.
 */
using System.Diagnostics.CodeAnalysis;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.DebugInfo
{
    /// <summary>
    /// These attributes silence the StyleCop rules for one class per file and a file name that
    /// matches the type name.
    /// </summary>
    [SuppressMessage(
        "StyleCop.CSharp.MaintainabilityRules",
        "SA1402:FileMayOnlyContainASingleClass",
        Justification = "Bundling"
    )]
    [SuppressMessage(
        "StyleCop.CSharp.DocumentationRules",
        "SA1649:File name must match first type name",
        Justification = "Bundling"
    )]
    public struct StructureMember
    {
        /// <summary>
        /// The call to this() zeroes every field before any assignment, so default(StructureMember)
        /// and a built one differ only in the values set here.
        /// </summary>
        public StructureMember(
            int compileUnitId,
            int elementId,
            ParameterDirection parameterDirection,
            uint bitSize,
            uint bitOffset,
            ISplSwType memberType,
            ISplTypeInfo typeInfo) : this()
        {
            CompileUnitId = compileUnitId;
            ElementId = elementId;
            Direction = parameterDirection;
            BitSize = bitSize;
            BitOffset = bitOffset;
            MemberType = memberType;
            TypeInfo = typeInfo;
        }

        public int CompileUnitId { get; }

        public int ElementId { get; }

        public ParameterDirection Direction { get; }

        public uint BitSize { get; }

        public uint BitOffset { get; }

        public ISplSwType MemberType { get; }

        public ISplTypeInfo TypeInfo { get; }
    }
}
