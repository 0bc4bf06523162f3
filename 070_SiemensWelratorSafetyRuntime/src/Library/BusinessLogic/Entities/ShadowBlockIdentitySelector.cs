/*
 * Counterpart of the image selector for the "Source" intent. It accepts a pair that contains a
 * Source assignment and then uses the block's original part name to pick between the default and
 * the Source assignment.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Safety.Interface.KnowHow.Assignment;

namespace Siemens.Welrator.Safety.Runtime.Library.BusinessLogic.Entities
{
    internal class ShadowBlockIdentitySelector : PairwiseBlockIdentitySelector
    {
        public override bool CanSelect(IEnumerable<IFBlockIdentityAssignment> identityAssignments)
        {
            return (base.CanSelect(identityAssignments) && identityAssignments.Any(ShadowIntent));
        }

        public override IFBlockIdentityAssignment SelectAssignmentInformation(IEnumerable<IFBlockIdentityAssignment> identityAssignments, Interfaces.ILibBlockAttributeCollection blockAttributes)
        {
            // Instance data blocks get null. Names starting "F_" take the default assignment, "FL"
            // takes the Source one, and others such as "FI" or "FG" yield null.
            if (blockAttributes.IsBlockIdb == false)
            {
                if (blockAttributes.OriginalPartName.StartsWith("F_"))
                {
                    return DefaultAssignment(identityAssignments);
                }
                else if (blockAttributes.OriginalPartName.StartsWith("FL"))
                {
                    // Single throws unless exactly one assignment has the Source intent.
                    return identityAssignments.Single(ShadowIntent);
                }
            }
            return null;
        }

        private bool ShadowIntent(IFBlockIdentityAssignment blockIdentityAssignment)
        {
            return Intent("Source", blockIdentityAssignment);
        }
    }
}
