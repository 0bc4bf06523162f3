/*
 * Job handler that reports through one of two events whether a caller block was found.
 */
namespace Siemens.Welrator.Lang.Debug.DOL.BreakpointService
{

    internal interface ICallerBlockFinder : IJobHandler
    {
        event CallerBlockFoundHandler CallerBlockFound;

        event CallerBlockNotFoundHandler CallerBlockNotFound;
    }
}
