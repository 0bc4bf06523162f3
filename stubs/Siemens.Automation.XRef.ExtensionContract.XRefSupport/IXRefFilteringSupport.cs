// Stands in for the host framework's Siemens.Automation.XRef.ExtensionContract.XRefSupport interface
// IXRefFilteringSupport: the values of filterable attributes an extension gives for its objects.
using System.Collections.Generic;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.XRef.Data;

namespace Siemens.Automation.XRef.ExtensionContract.XRefSupport
{
    public interface IXRefFilteringSupport
    {
        bool TryGetFilteringAttribute<T>(FilterableAttribute attribute, XRefRuleApplicationPoint objectRole, IDisplayInformation affectedObject, out T value);

        bool TryGetDefaultValues<T>(FilterableAttribute attribute, ICoreObject scopeObject, out IReadOnlyList<DefaultValue<T>> values);
    }
}
