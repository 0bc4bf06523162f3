using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Safety.Interface;

namespace Siemens.Welrator.Safety.Tia.OnlineService.EventHandler
{
    /// <summary>
    /// Shared base for online-event business logic, so that a dispatcher can ask each handler in
    /// turn whether it takes an event.
    /// </summary>
    internal interface IChangedEventBL
    {
        /// <summary>
        /// Determines whether this object is responsible for handling the event of the given online target.
        /// </summary>
        bool IsResponsible(OnlineState onlineState, ICoreObject onlineTarget);

        /// <summary>
        /// Intended to be called only for targets where IsResponsible returned true for the same
        /// state.
        /// </summary>
        void HandlePeOnlineStateChanged(OnlineState onlineState, ICoreObject onlineTarget);
    }
}
