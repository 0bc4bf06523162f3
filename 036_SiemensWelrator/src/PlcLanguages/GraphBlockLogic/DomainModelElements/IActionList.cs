/*
 * Describes an action list tied to a step reference id, with a localized title; AppendAction adds
 * one action built from its interlock flag, event, qualifier and text.
 */
using System.Collections.Generic;
using System.Globalization;

namespace Siemens.Welrator.PlcLanguages.GraphBlockLogic.DomainModelElements
{
    public interface IActionList : IContainCoreText
    {
        int StepRefId { get; }
        IDictionary<CultureInfo, string> Title { get; set; }
        IEnumerable<IAction> Actions { get; }

        void AppendAction(bool interlock, string @event, string qualifier, string text);
    }
}
