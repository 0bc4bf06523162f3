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

        public OnlineStateChangedEventArgs(OnlineStateTransition stateTransition, Siemens.Automation.ObjectFrame.ICoreObject onlineTarget)
        {
            StateTransition = stateTransition;
            OnlineTarget = onlineTarget;
        }

        /// <summary>How the target's online state changed.</summary>
        public OnlineStateTransition StateTransition { get; }

        /// <summary>The online target whose state changed.</summary>
        public Siemens.Automation.ObjectFrame.ICoreObject OnlineTarget { get; }
    }
}
