/*
 * Enumerates compile unit attributes as sequential values, not bit flags, so AnyAttribute is a
 * value of its own rather than a combination of the others.
 */
namespace Siemens.Welrator.Lang.BlockLogic.Notification
{
    public enum CompileUnitAttribute
    {
        None = 0x00000000,
        Title = 0x00000001,
        Data = 0x00000002,
        Comment = 0x00000003,
        Language = 0x00000004,
        AdditionalData = 0x00000005,
        ElementComment = 0x00000006,
        AnyAttribute = 0x00000007,
    }
}
