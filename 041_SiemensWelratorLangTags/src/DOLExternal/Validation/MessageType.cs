/*
 * Message severity levels in rising order, None being zero.
 */
namespace Siemens.Welrator.Lang.Tags.DOLExternal.Validation
{
    public enum MessageType
    {
        None,
        Information,
        Warning,
        Error
    }
}
