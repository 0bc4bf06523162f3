using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Safety.Interface.KnowHow.Assignment;

namespace Siemens.Welrator.Safety.Runtime.Library.BusinessLogic.Entities
{
    /// <summary>
    /// Chooses between a default assignment and the "IDB" one (the identity of the block's instance data blocks) for
    /// a block that comes as such a pair: an instance data block gets the IDB assignment, the block itself the default.
    /// </summary>
    internal class IdbIdentitySelector : PairwiseBlockIdentitySelector
    {
        private const string IdbIntentName = "IDB";

        public override bool CanSelect(IEnumerable<IFBlockIdentityAssignment> identityAssignments)
        {
            return (base.CanSelect(identityAssignments) && identityAssignments.Any(IdbIntent));
        }

        /// <summary>
        /// Single throws unless exactly one assignment has the IDB intent.
        /// </summary>
        public override IFBlockIdentityAssignment SelectAssignmentInformation(IEnumerable<IFBlockIdentityAssignment> identityAssignments, Interfaces.ILibBlockAttributeCollection blockAttributes)
        {
            return blockAttributes.IsBlockIdb ? identityAssignments.Single(IdbIntent) : DefaultAssignment(identityAssignments);
        }

        private static bool IdbIntent(IFBlockIdentityAssignment blockIdentityAssignment)
        {
            return blockIdentityAssignment.Intent.Equals(IdbIntentName, StringComparison.CurrentCultureIgnoreCase);
        }
    }
}
