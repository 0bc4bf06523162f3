/*
 * Describes one interface variable read for import: name, type and element type, array flags, the
 * initial value as text, two bit offsets and a slot number, size, ParameterAccess and
 * ParameterArea, visibility and read-only flags, a required library version and a comment.
 */
using System;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;

namespace Siemens.Welrator.Lang.BlockInterface.DOLInternal.DbeImport
{
    public interface IVariableInformation
    {
        string Name { get; }

        string Type { get; }

        string ElementType { get; }

        bool IsArray { get; }

        bool IsDynamicArray { get; }

        string InitValue { get; }

        /// <summary>
        /// OptimizedBitOffset and StandardBitOffset sit side by side as separate ints, so one
        /// variable carries an offset for each layout. IBlockInformation pairs BlockSize with
        /// StandardBlockSize in the same way.
        /// </summary>
        int OptimizedBitOffset { get; }

        int StandardBitOffset { get; }

        int SlotNumber { get; }

        int Size { get; }

        ParameterAccess ParameterAccess { get; }

        ParameterArea ParameterArea { get; }

        bool IsUserVisible { get; }

        bool IsHmiVisible { get; }

        bool IsHmiReadOnly { get; }

        bool IsCodeReadOnly { get; }

        string RequiredLibraryVersion { get; }

        string MemberComment { get; }
    }
}
