// Stands in for the host framework's Siemens.Automation.DomainServices interface IOnlineCommandInvoke, as the PLC languages name it.
namespace Siemens.Automation.DomainServices
{
    public interface IOnlineCommandInvoke
    {
        /// <summary>Runs the action where online commands run (one at a time).</summary>
        void Invoke(System.Action action);

        /// <summary>Runs the method with the arguments where online commands run and gives its result.</summary>
        object Invoke(System.Delegate method, params object[] args);
    }
}
