/*
 * Base for selectors that handle exactly two identity assignments, at least one with the default
 * intent.
 */
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Safety.Interface.KnowHow.Assignment;

namespace Siemens.Welrator.Safety.Runtime.Library.BusinessLogic.Entities
{
    internal abstract class PairwiseBlockIdentitySelector : BlockIdentitySelectorBase
    {
        public override bool CanSelect(IEnumerable<IFBlockIdentityAssignment> identityAssignments)
        {
            // For example, three assignments, or two without a default intent, give false.
            return (identityAssignments.Count() == 2 && identityAssignments.Any(DefaultIntent));
        }
    }
}
