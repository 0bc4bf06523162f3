/*
 * Chooses which of two block identity assignments applies to a library block. CanSelect accepts
 * only the pairwise case that also contains a "Coded" intent, and the block's original part name
 * then decides between the default and the Coded assignment.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Safety.Interface.KnowHow.Assignment;

namespace Siemens.Welrator.Safety.Runtime.Library.BusinessLogic.Entities
{
    internal class ImageBlockIdentitySelector : PairwiseBlockIdentitySelector
    {
        public override bool CanSelect(IEnumerable<IFBlockIdentityAssignment> identityAssignments)
        {
            return (base.CanSelect(identityAssignments) && identityAssignments.Any(ImageIntent));
        }

        public override IFBlockIdentityAssignment SelectAssignmentInformation(IEnumerable<IFBlockIdentityAssignment> identityAssignments, Interfaces.ILibBlockAttributeCollection blockAttributes)
        {
            // Instance data blocks always get null. Otherwise a name starting "F_" takes the
            // default assignment, "FI" or "FG" takes the Coded one, and any other name, such as
            // "FL...", yields null.
            if (blockAttributes.IsBlockIdb == false)
            {
                if (blockAttributes.OriginalPartName.StartsWith("F_"))
                {
                    return DefaultAssignment(identityAssignments);
                }
                else if (blockAttributes.OriginalPartName.StartsWith("FI") || blockAttributes.OriginalPartName.StartsWith("FG"))
                {
                    // Single throws unless exactly one assignment in the sequence has the Coded
                    // intent.
                    return identityAssignments.Single(ImageIntent);
                }
            }
            return null;
        }

        private bool ImageIntent(IFBlockIdentityAssignment arg)
        {
            return Intent("Coded", arg);
        }
    }
}
