/*
 * Declares the calls a load condition answers: acting on a named condition over a load connection,
 * setting it (where the helper adds its message to the load dialog), and releasing the condition.
 */
using Siemens.Automation.Basics;
using Siemens.Automation.DomainServices;

namespace Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.Download
{
    /// <summary>
    /// The load condition, as its users call it.
    /// </summary>
    public interface ILoadCondition
    {
        DoActionStatus DoAction(string conditionName, Automation.DomainServices.ILoadConnection loadConnection, NameObjectCollection args);

        SetConditionStatus SetCondition(string conditionName, Automation.DomainServices.ILoadConnection loadConnection, ILoadConditionHelper loadConditionHelper, NameObjectCollection args);

        void Dispose();
    }
}
