// Stands in for the OPC UA interface library's OpcUa.Itf.Interfaces.UI class PageTreeNodeInfo: a node of a property
// view's page tree (its id, name and pages), with the resources its pages draw with (e.g. their image list), by type.
using System;
using System.Collections.Generic;
using Siemens.Automation.Basics;

namespace OpcUa.Itf.Interfaces.UI
{
    public class PageTreeNodeInfo : IPageTreeNodeInfo
    {
        private readonly Dictionary<Type, object> m_Resources = new Dictionary<Type, object>();

        public PageTreeNodeInfo(string id, MultiLanguageString name, IEnumerable<IPageInfo> pageInfos)
        {
            Id = id;
            Name = name;
            PageInfos = pageInfos;
        }

        public string Id { get; }

        public MultiLanguageString Name { get; }

        public IEnumerable<IPageInfo> PageInfos { get; }

        public void AddResource<T>(T resource)
        {
            m_Resources[typeof(T)] = resource;
        }
    }
}
