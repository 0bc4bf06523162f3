/*
 * Signals a change in an online target's state, passing the target and the transition that
 * happened.
 */
using Siemens.Welrator.Lang.Online.DomainModel;
using Siemens.Automation.DomainServices;

namespace Siemens.Welrator.Lang.Online.RequiredServices
{
    internal delegate void TargetOnlineStateChangedHandler(ISwControllerTarget onlineTarget, OnlineStateTransition transition);
}
