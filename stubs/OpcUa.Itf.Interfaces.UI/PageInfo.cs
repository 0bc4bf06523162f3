// Stands in for the OPC UA interface library's OpcUa.Itf.Interfaces.UI class PageInfo: a page of a property view (its id,
// title and sections).
using System.Collections.Generic;
using Siemens.Automation.Basics;

namespace OpcUa.Itf.Interfaces.UI
{
    public class PageInfo : IPageInfo
    {
        public PageInfo(string id, MultiLanguageString title, IEnumerable<ISectionInfo> sectionInfos)
        {
            Id = id;
            Title = title;
            SectionInfos = sectionInfos;
        }

        public string Id { get; }

        public MultiLanguageString Title { get; }

        public IEnumerable<ISectionInfo> SectionInfos { get; }
    }
}
