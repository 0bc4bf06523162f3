using Siemens.Automation.DomainModel;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Online
{
    /// <summary>
    /// The value of an object's online compare state property (e.g. "OnlineOwnCompareState" of a software unit): the
    /// compare state and whether it is valid (has been determined for the current online state).
    /// </summary>
    public class PropertyCompareStateInfo
    {
        public PropertyCompareStateInfo(bool stateValid, OnlineCompareState compareState)
        {
            StateValid = stateValid;
            CompareState = compareState;
        }

        public bool StateValid { get; }

        public OnlineCompareState CompareState { get; }
    }
}
