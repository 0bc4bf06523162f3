// Stands in for the OPC UA interface library's OpcUa.Itf.Interfaces.UI class SectionInfo: a section of a property view
// page (its id, title and rows).
using System.Collections.Generic;
using Siemens.Automation.Basics;

namespace OpcUa.Itf.Interfaces.UI
{
    public class SectionInfo : ISectionInfo
    {
        public SectionInfo(string id, MultiLanguageString title, IList<IControlUnit> controlUnits)
        {
            Id = id;
            Title = title;
            ControlUnits = controlUnits;
        }

        public string Id { get; }

        public MultiLanguageString Title { get; }

        public IList<IControlUnit> ControlUnits { get; }
    }
}
