using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.Basics.Utilities.LogicalExpression;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.PNInterface.PNIsochron.BLServices
{
    /// <summary>
    /// Represents the container for a submodule in HwConfig
    /// </summary>
    internal class ContainerOfSubmodule : ContextRelatedObjectsBase
    {
        /// <summary>
        /// Constructor. 
        /// </summary>
        /// <param name="submodule">Submodule</param>
        public ContainerOfSubmodule(ICoreObject submodule)
            : base(submodule)
        {
        }

        /// <summary>
        /// DefaultFilter Property
        /// </summary>
        protected override ILogicalExpression DefaultFilter
        {
            // With no default filter, every non-null container is accepted unless a Filter is set.
            get { return null; }
        }

        /// <summary>
        /// Determines the container of the submodule
        /// </summary>
        /// <returns>the container if found and accepted by the filter, otherwise an empty sequence</returns>
        public override IEnumerable<ICoreObject> DefaultRelatedObjects()
        {
            ICoreObject container = Element.GetContainer();
            // A missing container and a container the filter rejects both give an empty sequence,
            // never null.
            if ((container == null) || ((Filter != null) && !Filter.LetsThrough(container)))
            {
                return Enumerable.Empty<ICoreObject>();
            }
            // The result holds at most one element, because a submodule has a single container.
            return new List<ICoreObject> { container };
        }
    }
}
