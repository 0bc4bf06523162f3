/*
 * Memory areas a tag address can lie in; Undef, value zero, is the default value.
 */
namespace Siemens.Welrator.Lang.Tags.DOLExternal.Address
{
    public enum TagAddressArea
    {
        Undef = 0,
        Input,
        Output,
        Memory,
        Timer,
        Counter,
        DataBlock,
        InstanceDB,
        LabelReference,
        LabelConstant,
        Local
    }
}
