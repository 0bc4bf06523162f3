/*
 * Read-only view of a tag address: its area, byte and bit offsets, number, validity and text form.
 */
namespace Siemens.Welrator.Lang.Tags.DOLExternal.Address
{
    public interface ITagAddress
    {
        TagAddressArea Area { get; }

        uint BitOffset { get; }

        uint ByteAddress { get; }

        bool IsValid { get; }

        string LogicalAddress { get; }

        uint Number { get; }
    }
}
