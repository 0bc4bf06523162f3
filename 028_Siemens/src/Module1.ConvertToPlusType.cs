/*
 * Converts a UmPlusTypes.type to PlusType by casting its integer value, throwing MC7plusException
 * outside 0 to LastMappedType.
 */
using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;
using Siemens.Welrator.Lang.CodeGenPlus.DOLInternal.MC7plus;
using System;

internal partial class Module1
{
    private const int LastMappedType = 70;

    internal static PlusType ConvertToPlusType(UmPlusTypes.type type)
    {
        int value = (int)type;
        // Both bounds are inclusive, so 70 converts while 71 or -1 throws.
        if (value >= 0 && value <= LastMappedType)
        {
            return (PlusType)value;
        }

        throw new MC7plusException("Enum value not handled");
    }
}
