/*
 * Contract that supplies a read-only list of typed default values for a given scope object.
 */
using System.Collections.Generic;

using Siemens.Automation.ObjectFrame;
using Siemens.Automation.XRef.ExtensionContract.XRefSupport;

namespace Siemens.Welrator.Lang.CrossReference.XRefSupport.FilteringSupport
{
    internal interface IDefaultValuesProvision<T>
    {
        IReadOnlyList<DefaultValue<T>> GetDefaultValues(ICoreObject scopeObject);
    }
}
