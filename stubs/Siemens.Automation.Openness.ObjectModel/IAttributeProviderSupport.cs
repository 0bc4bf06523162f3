// Stands in for the host framework's Siemens.Automation.Openness.ObjectModel interface IAttributeProviderSupport, as the PLC languages name it.
using System.Collections.Generic;
namespace Siemens.Automation.Openness.ObjectModel
{
    public interface IAttributeProviderSupport
    {
        IEnumerable<IClass> AllClasses { get; }
    }
}
