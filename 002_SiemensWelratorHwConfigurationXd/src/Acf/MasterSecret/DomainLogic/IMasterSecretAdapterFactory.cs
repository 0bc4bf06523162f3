/*
 * Declares a factory that builds a data-binding property adapter for a named master secret
 * property. The adapter is backed by the given property role.
 */
using Siemens.Automation.Basics.DataBinding;
using System.Diagnostics.CodeAnalysis;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.MasterSecret.DataAccess;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.MasterSecret.DomainLogic
{
    /// <summary>
    /// Factory for creation of IPropertyAdapter for MasterSecret feature.
    /// </summary>
    [SuppressMessage("Microsoft.Design", "CA1040:AvoidEmptyInterfaces", Justification = "To keep actualize dependecy graph consistent.")]
    internal interface IMasterSecretAdapterFactory
    {
        IPropertyAdapter CreatePropertyAdapter(string propertyName, IMasterSecretPropertyRole masterSecretPropertyRole);
    }
}
