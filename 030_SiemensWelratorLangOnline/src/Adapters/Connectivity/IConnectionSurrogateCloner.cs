/*
 * Declares cloning, which produces another IConnectionSurrogate from an existing one.
 */
using Siemens.Welrator.Lang.Online.RequiredServices;

namespace Siemens.Welrator.Lang.Online.Adapters.Connectivity
{
    internal interface IConnectionSurrogateCloner
    {
        IConnectionSurrogate Clone(IConnectionSurrogate objToBeCloned);
    }
}
