// Stands in for the OPC UA interface library's OpcUa.Itf.Interfaces.UI class ControlUnit: a row of a property view section
// (its controls), shown or not.
using System.Collections.Generic;

namespace OpcUa.Itf.Interfaces.UI
{
    public class ControlUnit : IControlUnit
    {
        public ControlUnit(bool isVisible, IList<IControlInfo> controlInfos)
        {
            IsVisible = isVisible;
            ControlInfos = controlInfos;
        }

        public bool IsVisible { get; }

        public IList<IControlInfo> ControlInfos { get; }
    }
}
