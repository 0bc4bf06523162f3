/*
 * Computes fixed bit offsets of operands within block interface memory layouts, and offers small
 * conversions between type classes, bit sizes and byte sizes. The main path, the three-argument
 * GetOffsetForAccessLevel, takes the member's relative offset in the chosen layout kind and adds
 * the offset of constant array indices. It resolves each index through the operand's ident
 * manager. Offsets that would depend on runtime values, such as variable indices, indexed access
 * to non-arrays, or strings, throw exceptions instead of returning a value.
 */
namespace Siemens.Welrator.PlcLanguages.Utilities
{
    using System;

    using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
    using Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident;
    using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
    using Siemens.Welrator.PlcLanguages.IdentManager;
    using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
    using Siemens.Welrator.PlcLanguages.Public.BlockInterface.MemoryLayout;

    public static class PlusExpandStaticUtilities
    {
        #region Methods

        /// <summary>
        /// Returns the relative bit offset of the access level <paramref name="accessObject"/>.
        /// </summary>
        public static uint GetOffsetForAccessLevel(IAccessObject accessObject)
        {
            if (accessObject == null)
            {
                throw new ArgumentNullException("accessObject");
            }

            return accessObject.RelBitOffset;
        }

        /// <summary>
        /// Computes the fixed bit offset of the access level <paramref name="accessObject"/> of the given operand,
        /// including the offsets of constant array indices.
        /// </summary>
        public static uint GetOffsetForAccessLevel(IDataTypeAccess operand, IBaseAccessObject accessObject, bool isTypeSafe)
        {
            if (operand == null)
            {
                throw new ArgumentNullException("operand", "The operand must not be null!");
            }

            if (accessObject == null)
            {
                throw new ArgumentNullException("accessObject", "The access object must not be null!");
            }

            var offset = 0U;

            // When the access carries index references, both the layout and the type data used
            // below come from the parent member, so the bounds checked later belong to the
            // parent's type data.
            var member = accessObject.GetMember();
            if (accessObject.RefIdIndices != null && accessObject.RefIdIndices.Length > 0)
            {
                // Indices relative offset is relative to the parent of the index operand
                member = (IMember)member.Parent;
            }

            var memoryLayout = member.MemoryLayout;

            // A missing layout or layout member throws rather than falling back to an offset of
            // zero.
            if (memoryLayout == null || memoryLayout.Member == null)
            {
                throw new IdentManagerException("Interface must have valid offsets at that point but does not have.");
            }

            // isTypeSafe selects the layout whose relative offset and padded element size are
            // read; both reads use the same kind so they stay consistent.
            var layoutType = isTypeSafe ? MemoryLayoutKind.TypeSafe : MemoryLayoutKind.Integrated;

            // Add relative offset of the variable member ...
            offset += (uint)memoryLayout.Member.GetRelativeOffset(layoutType);

            if (accessObject.RefIdIndices != null)
            {
                var memTypeData = member.TypeData;
                var additionalArrayOffsets = 0U;

                // Add the offsets for each array dimension ...
                for (var arrayIndex = 0; arrayIndex < accessObject.RefIdIndices.Length; arrayIndex++)
                {
                    // Each index reference is resolved to its ident, and only constants are
                    // accepted, since a variable index has no offset that can be fixed here.
                    var currIdx = operand.IdentManager.Get(accessObject.RefIdIndices[arrayIndex]);
                    if (!(currIdx is IConstant))
                    {
                        throw new IdentManagerException("Only fixed offsets are allowed here");
                    }

                    var idxVal = ((IConstant)currIdx).ConstantValue.DintVal;

                    if (memTypeData.IsArray || memTypeData.IsAnyString)
                    {
                        var lowerBound = 0;

                        if (memTypeData.IsArray)
                        {
                            lowerBound = memTypeData.ArrayDimensions[arrayIndex].LowerBound;
                        }
                        else if (memTypeData.IsAnyString)
                        {
                            throw new NotImplementedException("How do we handle strings. We might not know the size.");
                        }
                        else
                        {
                            throw new IdentManagerException("Invalid access for variable index.");
                        }

                        int elementSize;

                        // Get the element size, i.e. the size of the whole array at the next higher dimension.
                        if (arrayIndex != (accessObject.RefIdIndices.Length - 1))
                        {
                            // For every dimension but the last, the multiplier is the element
                            // count of the next dimension, not a bit size; the bit size enters
                            // only through the final multiplication.
                            var dimension = memTypeData.ArrayDimensions[arrayIndex + 1];
                            elementSize = dimension.UpperBound - dimension.LowerBound + 1;

                            // If it's a bool array, it's always aligned to 8 bits.
                            if (arrayIndex == accessObject.RefIdIndices.Length - 2
                                && memTypeData.OperandType == TypeClass.Bool
                                && elementSize % 8 != 0)
                            {
                                // Example: a Bool array whose inner dimension has 5 elements gets
                                // 5 rounded up to 8 at the second-to-last step, so each inner row
                                // starts on a byte boundary.
                                elementSize += 8 - (elementSize % 8);
                            }
                        }
                        else
                        {
                            // Generate correct bit size via filling the last byte if needed.
                            elementSize = memoryLayout.Member.GetElementPaddedSize(layoutType);
                        }

                        if (currIdx is IConstant)
                        {
                            // Index operand is const ...
                            var dimIndex = (uint)(idxVal - lowerBound);

                            // The accumulation is Horner style, ((i0 - l0) * n1 + (i1 - l1)) *
                            // bitSize for two dimensions. Example: an array [1..3, 0..4] with a
                            // padded element size of 16 bits and indices [2, 3] gives (0 + 1) * 5
                            // = 5, then (5 + 3) * 16 = 128 bits added to the member offset.
                            additionalArrayOffsets += dimIndex;

                            // Convert to bits ...
                            additionalArrayOffsets *= (uint)elementSize;
                        }
                        else
                        {
                            throw new IdentManagerException("Only fixed offsets are allowed here");
                        }
                    }
                    else
                    {
                        throw new IdentManagerException("Must be array but it is not.");
                    }
                }

                offset += additionalArrayOffsets;
            }

            return offset;
        }

        public static uint GetFixedTotalOffset(ISimaticStorageExtended storage)
        {
            if (storage == null)
            {
                throw new ArgumentNullException("storage");
            }

            // Only storages with no index or with a hidden index have a fixed offset; any other
            // index state throws.
            if (storage.HasIndex != HasIndex.NoIndex && storage.HasIndex != HasIndex.HasHiddenIndex)
            {
                throw new IdentManagerException("Offset is not fixed.");
            }

            // Interface accesses add their relative offset to the absolute offset; other storages
            // use the absolute offset alone.
            var result = storage.AbsOffset;
            if (storage is IInterfaceAccess)
            {
                result += ((IInterfaceAccess)storage).RelOffset;
            }

            return result;
        }

        public static int SimpleTypeToRid(this TypeClass simpleType, bool isArray = false)
        {
            // isArray only chooses which of two base values the type class is ORed into, and the
            // byte cast keeps just the lowest 8 bits of the type class.
            var ridValue = (isArray ? 0x02010000 : 0x02000000)
                           | (byte)simpleType;

            return ridValue;
        }

        public static int CalcSizeInBytes(this int bitSize)
        {
            // Rounds up to whole bytes: 13 bits gives 1 plus 1 for the remainder, so 2, while 16
            // bits gives exactly 2.
            var sizeInByte = bitSize / 8;
            if ((bitSize % 8) != 0)
            {
                sizeInByte += 1;
            }

            return sizeInByte;
        }

        /// <summary>
        /// The bit size rounded up to whole bytes, as the plus expansion pads it (13 gives 16).
        /// </summary>
        public static int GetPaddedSize(this int actualSize)
        {
            return Siemens.Welrator.Lang.CodeGenPlus.DOL.Expand.PlusExpandUtilities.GetPaddedSize(actualSize);
        }

        public static bool IsOneOfTheArraydimensionsOfVariableLength(IIdent operand)
        {
            if (operand == null)
            {
                throw new ArgumentNullException("operand");
            }

            // Returns false for anything that is not a storage, has no member or type data, or is
            // not an array; only an array for which ContainsDynamicDimensions reports true gives
            // true.
            var storage = operand as ISimaticStorage;
            var memData = operand is ISimaticStorage
                              ? storage.GetMember()?.TypeData
                              : null;
            if (memData == null)
            {
                return false;
            }

            if (!memData.IsArray)
            {
                return false;
            }

            if (memData.ContainsDynamicDimensions())
            {
                return true;
            }

            return false;
        }

        #endregion
    }
}
