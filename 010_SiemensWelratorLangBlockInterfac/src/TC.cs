/*
 * Byte-backed enumeration of four values, numbered zero to three in declaration order.
 */
namespace Siemens.Welrator.Lang.BlockInterface
{
    internal enum TC : byte
    {
        Storage,
        DataBinding,
        Offsets,
        Online
    }
}
