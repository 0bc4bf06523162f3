/*
 * Exposes an overall program signature, reading a cached value by default.
 */
namespace Siemens.Welrator.Safety.Tia.OnlineService.OnlineProgram
{
    public interface IOnlineProgram
    {
        uint OverallSignature(bool useCacheIfPossible = true);
    }
}
