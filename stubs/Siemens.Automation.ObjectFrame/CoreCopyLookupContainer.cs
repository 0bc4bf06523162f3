// Stands in for the host framework's Siemens.Automation.ObjectFrame class CoreCopyLookupContainer: the objects registered
// as copy sources, so that references to them within a copied set point at their copies.
using System;
using System.Collections.Generic;

namespace Siemens.Automation.ObjectFrame
{
    public class CoreCopyLookupContainer
    {
        private readonly List<ICoreObject> m_Sources = new List<ICoreObject>();

        public void RegisterSource(ICoreObject source)
        {
            if (source == null)
            {
                throw new ArgumentNullException(nameof(source));
            }
            if (!m_Sources.Contains(source))
            {
                m_Sources.Add(source);
            }
        }

        /// <summary>The registered sources.</summary>
        public IList<ICoreObject> Sources => m_Sources.AsReadOnly();
    }
}
