/*
 * Contract that turns a network id and a uid into an ILocationInformation.
 */
using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;

namespace Siemens.Welrator.Lang.Blocks.DOLExternal.CrossReference
{
    [PublicUse]
    public interface ILocationInformationProvider
    {
        ILocationInformation GetLocationInformation(int netId, int uid);
    }
}
