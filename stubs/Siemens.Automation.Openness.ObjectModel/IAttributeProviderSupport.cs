// Stands in for the host framework's Siemens.Automation.Openness.ObjectModel interface IAttributeProviderSupport, as the PLC languages name it.
using System.Collections.Generic;
namespace Siemens.Automation.Openness.ObjectModel
{
    public interface IAttributeProviderSupport
    {
        IEnumerable<IClass> AllClasses { get; }

        /// <summary>The converter the object model shows values of the type (by its full name) with.</summary>
        System.ComponentModel.TypeConverter GetTypeConverter(string typeFullName);
    }
}
