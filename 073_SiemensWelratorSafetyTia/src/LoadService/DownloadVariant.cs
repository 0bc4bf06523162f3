/*
 * Enum of five download choices, numbered 0 to 4 in declaration order.
 */
namespace Siemens.Welrator.Safety.Tia.LoadService
{
    public enum DownloadVariant
    {
        AllBlocks,
        Consistent,
        NoAction,
        Selective,
        WithoutFailsafe
    }
}
