/*
 * Pairs a source resource path with a target path and a set of resource ids. An identifier matches
 * when its assembly and type equal the source path and its id is in the set. A matched id can then
 * be rebuilt as an identifier under the target path, keeping the same id.
 */
namespace Siemens.Welrator.Safety.Core.ResourceResolver {
    using System.Collections.Generic;
    using System.Linq;

    using Siemens.Automation.Basics.Resources;

    class ResourceMapping {
        /// <summary>
        /// The sequence is stored as passed in and is searched by every HasResourceId call.
        /// </summary>
        private readonly IEnumerable<string> m_ResourceIds;

        public ResourcePath FromResourcePath { get; }
        public ResourcePath ToResourcePath { get; }

        public ResourceMapping(ResourcePath fromResourcePath, ResourcePath toResourcePath,
            IEnumerable<string> resourceIds) {
            this.FromResourcePath = fromResourcePath;
            this.ToResourcePath = toResourcePath;
            this.m_ResourceIds = resourceIds;
        }

        public bool MatchesFromResourceIdentifier(ResourceIdentifier resourceIdentifier) {
            // The path check runs first, so an id from the set still fails when it comes from a
            // different assembly or type.
            return FromResourcePath.IsSamePath(resourceIdentifier) && HasResourceId(resourceIdentifier.ResourceId);
        }

        /// <summary>
        /// Only the assembly and type change; the id is passed through unchanged.
        /// </summary>
        public ResourceIdentifier CreatesToResourceIdentifier(string resourceId) {
            return this.ToResourcePath.CreateResourceIdentifier(resourceId);
        }

        public bool HasResourceId(string resourceId) {
            return this.m_ResourceIds.Contains(resourceId);
        }
    }
}
