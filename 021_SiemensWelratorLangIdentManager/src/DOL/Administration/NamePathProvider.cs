/*
 * Holds a name path and returns the very list it was given, without copying it, so later changes
 * to that list by its holder show through GetNamePath.
 */
using System.Collections.Generic;

using Siemens.Welrator.Lang.IdentManager.DOL.Administration.Interfaces;

namespace Siemens.Welrator.Lang.IdentManager.DOL.Administration
{
    internal class NamePathProvider : INamePathProvider
    {
        private IList<string> m_NamePath;

        internal NamePathProvider(IList<string> namePath)
        {
            m_NamePath = namePath;
        }

        public IEnumerable<string> GetNamePath()
        {
            return m_NamePath;
        }
    }
}
