// Stands in for the host framework's Siemens.Automation.DomainServices interface ILoadConditionService, as the PLC languages name it.
namespace Siemens.Automation.DomainServices
{
    public interface ILoadConditionService
    {
        /// <summary>Carries out a load action on the target (e.g. "StopModule"), with the feedback parameters given.</summary>
        LoadActionResult DoAction(string actionName, ILoadConnection loadConnection, Siemens.Automation.Basics.NameObjectCollection parameters);

        /// <summary>Sets a condition of the load (e.g. that a server restarts), shown under the headline.</summary>
        SetConditionStatus SetCondition(string conditionName, ILoadConnection loadConnection, ILoadMessageHeadline headline);

        /// <summary>Sets a condition of the load with the supplements it needs (e.g. the feedback context of a password).</summary>
        SetConditionStatus SetCondition(string conditionName, ILoadConnection loadConnection, ILoadMessageHeadline headline, Siemens.Automation.Basics.NameObjectCollection supplements);

        /// <summary>Sets a condition of the load that a client checks, with the supplements it needs; the cookie names it.</summary>
        SetConditionStatus SetCondition(string conditionName, ILoadConnection loadConnection, ILoadMessageHeadline headline,
            Siemens.Automation.Basics.NameObjectCollection supplements, out int cookie);

        /// <summary>
        /// Sets a condition of the load that a client checks: the message (of the feedback service or condition given)
        /// shows under the headline; the cookie names the condition to <see cref="ChangeClientConditionStatus"/>.
        /// </summary>
        SetConditionStatus SetCondition(string conditionName, ILoadConnection loadConnection, ILoadMessageHeadline headline, string conditionSource,
            string messageId, Siemens.Automation.Basics.NameObjectCollection supplements, out int cookie);

        /// <summary>Tells whether the client's condition of the cookie is needed.</summary>
        void ChangeClientConditionStatus(int cookie, bool isNeeded);

        /// <summary>Whether the condition (e.g. "DeleteStore") can be set for the load.</summary>
        SetConditionStatus GetSetConditionStatus(string conditionName, ILoadConnection loadConnection);

        /// <summary>The callback hears of the user's later choices on the condition of the connection.</summary>
        void RegisterLoadConditionCallback(string conditionName, ILoadConnection loadConnection, System.Action<LoadConditionModifiedBaseArgs> callback);

        void UnRegisterLoadConditionCallback(string conditionName, ILoadConnection loadConnection, System.Action<LoadConditionModifiedBaseArgs> callback);

        /// <summary>The action of the connection is set to take no action.</summary>
        void SetActionValueToNoAction(string actionName, ILoadConnection loadConnection);

        /// <summary>Does the action, whatever the user chose for it.</summary>
        ItemAccessCode DoActionExplicit(string actionName, ILoadConnection loadConnection, Siemens.Automation.Basics.NameObjectCollection parameters);
    }
}
