/*
 * Byte-backed notification priority spanning the full byte range: Default zero, Highest 255.
 */
namespace Siemens.Welrator.Lang.Tags.DOLInternal
{
    internal enum NotificationPriority : byte
    {
        Default = 0,
        Highest = 255,
    }
}
