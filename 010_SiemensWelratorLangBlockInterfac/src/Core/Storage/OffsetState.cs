/*
 * Byte offset states: Valid is zero, then Invalid and Force.
 */
namespace Siemens.Welrator.Lang.BlockInterface.Core.Storage
{
    internal enum OffsetState : byte
    {
        Valid = 0x00,
        Invalid = 0x01,
        Force = 0x02
    }
}
