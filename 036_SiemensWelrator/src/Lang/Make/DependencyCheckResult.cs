using System.Collections.Generic;
using Siemens.Welrator.PlcLanguages.PLInternal;

namespace Siemens.Welrator.Lang.Make
{
    /// <summary>
    /// Provides specific information about dependencies
    /// </summary>
    public class DependencyCheckResult
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DependencyCheckResult"/> class.
        /// </summary>
        /// <param name="dependencyCheckType">Type of the dependency check.</param>
        /// <param name="aggregatedBlockNames">The aggregated unit names.</param>
        public DependencyCheckResult(DependencyCheckType dependencyCheckType, IList<string> aggregatedBlockNames)
        {
            this.m_DependencyCheckType = dependencyCheckType;
            // A null argument becomes an empty list, so AggregatedBlockNames is never null. A list
            // passed in is kept by reference, not copied.
            this.m_AggregatedBlockNames = aggregatedBlockNames ?? new List<string>();
        }

        /// <summary>
        /// A result of the check type that names no blocks.
        /// </summary>
        public DependencyCheckResult(DependencyCheckType dependencyCheckType)
            : this(dependencyCheckType, null)
        {
        }

        /// <summary>
        /// Gets or sets dependency check type
        /// </summary>
        public DependencyCheckType DependencyCheckType 
        {
            get { return this.m_DependencyCheckType; }
            set { this.m_DependencyCheckType = value; }
        }

        /// <summary>
        /// Gets the unit names which are aggregated by the dependency check 
        /// </summary>
        public IList<string> AggregatedBlockNames
        {
            get { return this.m_AggregatedBlockNames; }
        }

        #region members
        private DependencyCheckType m_DependencyCheckType;
        private readonly IList<string> m_AggregatedBlockNames;
        #endregion
    }
}
