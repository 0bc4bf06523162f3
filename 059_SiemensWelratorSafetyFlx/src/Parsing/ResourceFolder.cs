/*
 * Lists the manifest resources of an assembly whose names pass a filter, wrapping each name as a
 * ResourceFile.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace Siemens.Welrator.Safety.Flx.Parsing
{
    public class ResourceFolder: IResourceFolder
    {
        private readonly Func<string, bool> m_Filter;
        private readonly Assembly m_HostingAssembly;

        /// <summary>
        /// The arguments are not checked. A null filter or assembly fails only when Files is read.
        /// </summary>
        public ResourceFolder(Func<string, bool> filter, Assembly hostingAssembly)
        {
            m_Filter = filter;
            m_HostingAssembly = hostingAssembly;
        }

        /// <summary>
        /// Lazy: the names are queried and filtered again on each enumeration, and every pass
        /// creates new ResourceFile objects.
        /// </summary>
        public IEnumerable<IResourceFile> Files => 
            m_HostingAssembly.GetManifestResourceNames()
                                 .Where(m_Filter)
                                 .Select(name => new ResourceFile(name, m_HostingAssembly));
    }
}
