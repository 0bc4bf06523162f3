// Stands in for the host framework's library service: the names under which a library type version's parts refer to
// the versions it depends on, each with its dependency value.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Siemens.Automation.CommonServices.Library
{
    public class DependencyIdentifierCollection
    {
        private readonly Dictionary<string, DependencyIdentifierValue> m_Values = new Dictionary<string, DependencyIdentifierValue>();

        public void Add(string identifierName, DependencyIdentifierValue value)
        {
            m_Values.Add(identifierName, value);
        }

        /// <summary>Gives the name a new dependency value.</summary>
        public void Update(string identifierName, DependencyIdentifierValue value)
        {
            m_Values[identifierName] = value;
        }

        public bool TryFind(string identifierName, out DependencyIdentifierValue value)
        {
            return m_Values.TryGetValue(identifierName, out value);
        }

        /// <summary>The names that refer to the dependency version of the guid; false when none does.</summary>
        public bool TryGetKeys(Guid dependencyVersionGuid, out IEnumerable<string> identifierNames)
        {
            identifierNames = m_Values.Where(entry => entry.Value.DependencyVersionGuid == dependencyVersionGuid).Select(entry => entry.Key).ToList();
            return identifierNames.Any();
        }
    }
}
