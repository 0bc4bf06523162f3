/*
 * Exposes a single read-only IsConnected flag.
 */
namespace Siemens.Welrator.Lang.CEM.Logic.DOLInternal.Common
{
    public interface IConnected
    {
        bool IsConnected { get; }
    }
}
