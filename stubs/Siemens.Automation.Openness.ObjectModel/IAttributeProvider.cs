// Stands in for the host framework's Siemens.Automation.Openness.ObjectModel interface IAttributeProvider, as the PLC languages name it.
using System.Collections.Generic;
namespace Siemens.Automation.Openness.ObjectModel
{
    public interface IAttributeProvider
    {
        IAttribute GetAttribute(string name, IAttributeProviderSupport support);
        IEnumerable<IAttribute> GetAttributes(IAttributeProviderSupport support);
    }
}
