/*
 * Describes an operand address by range, width, byte offset, bit offset and an integer reference
 * id.
 */
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;

namespace Siemens.Welrator.Lang.CodeGenClassic.DOLInternal
{
    public interface IRefAddress
    {
        OperandRange Range { get; set; }
        OperandWidth Width { get; set; }
        ushort Byte { get; set; }
        ushort Bit { get; set; }
        int RefId { get; set; }
    }
}
