// Stands in for the host framework's Siemens.Automation.Openness.ObjectModel interface ICreateParameterProviderDlc: a DLC that supplies the create parameters of object-model classes.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Siemens.Automation.Basics.Browsing;

namespace Siemens.Automation.Openness.ObjectModel
{
    public interface ICreateParameterProviderDlc
    {
        ICreateParameter GetCreateParameterFromInstance(IBrowsable instance, string name, ICreateParameterProviderSupport support);
        ICreateParameter GetCreateParameter(IBrowsable parent, string relationName, IBrowsingFilter browsingFilter, IClass mapping, string name, ICreateParameterProviderSupport support);
        IEnumerable<ICreateParameter> GetCreateParameters(IBrowsable parent, string relationName, IBrowsingFilter browsingFilter, IClass mapping, ICreateParameterProviderSupport support);
    }
}
