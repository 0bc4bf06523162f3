/*
 * Declares one lookup that returns the ident manager context for a given host core object.
 */
using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.Lang.IdentManager.DOLExternal.Factory
{
    [Siemens.Welrator.Lang.Infrastructure.ComponentContracts.PublicUse()]
    public interface IIdentManagerContextProvider
    {
        IIdentManagerContext GetIdentManagerContext(ICoreObject identManagerHost);
    }
}
