// Stand-in for the host framework: Siemens.Automation.CommonServices.ClipboardService class ScopePath, as the parts name it:
// the scope an object lives in, as the types of the scopes from the outermost in (e.g. Persistence, Project, Target).
using System;
using System.Collections.Generic;
using System.Linq;

namespace Siemens.Automation.CommonServices.ClipboardService
{
    public class ScopePath
    {
        public ScopePath(IEnumerable<string> scopeTypes)
        {
            ScopeTypes = (scopeTypes ?? Enumerable.Empty<string>()).ToList();
        }

        public IList<string> ScopeTypes { get; }

        /// <summary>
        /// True when the path begins with the given scope types, in that order.
        /// </summary>
        public bool StartsWithScopeTypes(IEnumerable<string> scopeTypes)
        {
            var prefix = (scopeTypes ?? Enumerable.Empty<string>()).ToList();
            return prefix.Count <= ScopeTypes.Count && prefix.Select((type, index) => string.Equals(type, ScopeTypes[index], StringComparison.Ordinal)).All(equal => equal);
        }
    }
}
