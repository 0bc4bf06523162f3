/*
 * Extends IValueReader with reads of S7-specific types and raw byte or string data. SetToValue
 * takes an offset and a size.
 */
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Lang.ValueFormatting;

namespace Siemens.Welrator.Lang.BlockInterface.Online
{
    internal interface IValueReaderPrivate : IValueReader
    {
        S7DateTime ReadDateAndTime();

        S7Pointer ReadPointer();

        S7Any ReadAny();

        S7DateLTime ReadDTL();

        byte[] ReadWString();

        byte[] ReadString();

        byte[] ReadBytes(int byteCount);
        void SetToValue(int offset, int size);
    }
}
