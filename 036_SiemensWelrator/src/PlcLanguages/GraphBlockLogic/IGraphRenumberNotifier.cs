using System.Collections.Generic;

namespace Siemens.Welrator.PlcLanguages.GraphBlockLogic
{
    /// <summary>
    /// Reports renumbering; the dictionaries map old numbers to new ones, like the text list update
    /// methods.
    /// </summary>
    public interface IGraphRenumberNotifier
    {
        /// <summary>
        /// Gets fired when steps and transitions were renumbered
        /// </summary>
        event GraphRenumberNotifierHandler StepsTransitionsRenumbered;

        Dictionary<int, int> GetRenumberedSteps();
        Dictionary<int, int> GetRenumberedTransitions();
    }
}
