/*
 * Holds a bit offset and a byte offset as one mutable value pair.
 */
namespace Siemens.Welrator.Lang.IdentManager.DOL.DependencyAbstraction.Tag
{
    internal struct BitByteAddress
    {
        internal int BitAddress { get; set; }
        internal int ByteAddress { get; set; }
    }
}
