using Siemens.Welrator.Lang.SwTarget.DOLInternal.TargetService;

namespace Siemens.Welrator.Lang.Infrastructure.DI.SwTarget
{
    /// <summary>
    /// A session of the software target service, opened by the service's bootstrap for a working
    /// context: it hands out the service until it is closed.
    /// </summary>
    internal interface ISwTargetServiceSession
    {
        ISwTargetService Service { get; }

        void Close();
    }
}
