// Stands in for the host framework's Siemens.Automation.DomainServices event data OnlineStateChangedEventArgs, as the PLC languages name it.
namespace Siemens.Automation.DomainServices
{
    public class OnlineStateChangedEventArgs : System.EventArgs
    {
        public OnlineStateChangedEventArgs()
        {
        }

        public OnlineStateChangedEventArgs(Siemens.Automation.ObjectFrame.ICoreObject onlineTarget, OnlineStateTransition stateTransition)
        {
            OnlineTarget = onlineTarget;
            StateTransition = stateTransition;
        }

        /// <summary>The online object of the target whose state changed.</summary>
        public Siemens.Automation.ObjectFrame.ICoreObject OnlineTarget { get; }

        public OnlineStateTransition StateTransition { get; }
    }
}
