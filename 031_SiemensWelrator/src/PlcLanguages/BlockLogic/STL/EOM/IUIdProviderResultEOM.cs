/*
 * Outcome of a UId uniqueness check: the provider, an error flag and the duplicated UId.
 */
using Siemens.Welrator.PlcLanguages.PLInterface;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.STL.EOM
{
    interface IUIdProviderResultEOM
    {
        IUIdProvider UIdProvider { get; }
        bool Error { get; }
        int DuplicatedUId { get; }
    }
}
