/*
 * Enumerates the failsafe connection kinds; Unknown is first, so default(FConnectionType) is
 * Unknown.
 */
namespace Siemens.Welrator.Safety.Tia.OnlineService.Factories
{
    public enum FConnectionType
    {
        Unknown,
        GoOnline,
        DownUpload,
        LifeList,
        CardReader
    }
}
