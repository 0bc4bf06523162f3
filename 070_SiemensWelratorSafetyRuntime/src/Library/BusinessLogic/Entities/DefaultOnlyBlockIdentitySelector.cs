using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Safety.Interface.KnowHow.Assignment;

namespace Siemens.Welrator.Safety.Runtime.Library.BusinessLogic.Entities
{
    /// <summary>
    /// Applies to a block with a single assignment, of the default intent, and selects it.
    /// </summary>
    internal class DefaultOnlyBlockIdentitySelector : BlockIdentitySelectorBase
    {
        public override bool CanSelect(IEnumerable<IFBlockIdentityAssignment> identityAssignments)
        {
            return (identityAssignments.Count() == 1 && identityAssignments.Any(DefaultIntent));
        }

        public override IFBlockIdentityAssignment SelectAssignmentInformation(IEnumerable<IFBlockIdentityAssignment> identityAssignments, Interfaces.ILibBlockAttributeCollection blockAttributes)
        {
            return DefaultAssignment(identityAssignments);
        }
    }
}
