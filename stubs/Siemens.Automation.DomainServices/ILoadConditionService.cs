// Stands in for the host framework's Siemens.Automation.DomainServices interface ILoadConditionService, as the PLC languages name it.
namespace Siemens.Automation.DomainServices
{
    public interface ILoadConditionService
    {
        /// <summary>Carries out a load action on the target (e.g. "StopModule"), with the feedback parameters given.</summary>
        ItemAccessCode DoAction(string actionName, ILoadConnection loadConnection, Siemens.Automation.Basics.NameObjectCollection parameters);

        /// <summary>Sets a condition of the load (e.g. that a server restarts), shown under the headline.</summary>
        SetConditionStatus SetCondition(string conditionName, ILoadConnection loadConnection, ILoadMessageHeadline headline);

        /// <summary>Whether the condition (e.g. "DeleteStore") can be set for the load.</summary>
        SetConditionStatus GetSetConditionStatus(string conditionName, ILoadConnection loadConnection);
    }
}
