// Stands in for the host framework's Siemens.Automation.Openness.ObjectModel.DataExchange.IFallbackAttributesProvider:
// gives the attributes an object offers the automation interface besides those its model describes.
using System.Collections.Generic;
using Siemens.Automation.ObjectFrame;

namespace Siemens.Automation.Openness.ObjectModel.DataExchange
{
    public interface IFallbackAttributesProvider
    {
        IEnumerable<FallbackAttributeParameters> GetAttributes(ICoreObject coreObject);
    }
}
