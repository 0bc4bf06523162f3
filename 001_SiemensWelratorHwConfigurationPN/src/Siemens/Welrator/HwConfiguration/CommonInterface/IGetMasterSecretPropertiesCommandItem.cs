using System.Collections.Generic;
using Siemens.Automation.Basics.DataBinding;

namespace Siemens.Welrator.HwConfiguration.CommonInterface
{
    /// <summary>
    /// One object's master secret properties; after a successful run its adapters by property name.
    /// </summary>
    public interface IGetMasterSecretPropertiesCommandItem : IBaseCommandItem
    {
        IDictionary<string, IPropertyAdapter> Properties { get; }
    }
}
