/*
 * Answers, for a given load handler, whether its download is allowed.
 */
namespace Siemens.Welrator.Safety.Tia.LoadService
{
    internal interface IOpennessDownloadProhibitionService
    {
        bool IsDownloadAllowed(IFailsafeLoadBase loadHandler);
    }
}
