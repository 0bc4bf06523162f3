/*
 * Declares a factory that wraps a business-logic adapter in a view adapter for a named property.
 * It takes an object-typed command callback and optional dependent adapters, which default to
 * null.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using Siemens.Automation.Basics.DataBinding;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.MasterSecret.View
{
    [SuppressMessage("Microsoft.Design", "CA1040:AvoidEmptyInterfaces", Justification = "To keep actualize dependecy graph consistent.")]
    internal interface IMasterSecretPropertyAdapterFactory
    {
        IPropertyAdapter CreatePropertyAdapter(string propertyName, IPropertyAdapter blPropertyAdapter, object commandCallBack, IEnumerable<IPropertyAdapter> dependentAdapters = null);
    }
}
