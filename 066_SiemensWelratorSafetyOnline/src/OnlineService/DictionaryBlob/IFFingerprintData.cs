/*
 * An empty interface; it declares no members for implementers.
 */
namespace Siemens.Welrator.Safety.Online.OnlineService.DictionaryBlob
{
    public interface IFFingerprintData
    {
    }
}
