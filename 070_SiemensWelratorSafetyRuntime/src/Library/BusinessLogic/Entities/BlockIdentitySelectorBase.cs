using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Safety.Interface.KnowHow.Assignment;
using Siemens.Welrator.Safety.Runtime.Library.BusinessLogic.Interfaces;

namespace Siemens.Welrator.Safety.Runtime.Library.BusinessLogic.Entities
{
    /// <summary>
    /// Base of the selectors that pick the identity assignment of a library block by the intents of its
    /// assignments (the default "CodeBlock", "Coded", "Source").
    /// </summary>
    internal abstract class BlockIdentitySelectorBase : ILibBlockIdentitySelector
    {
        private const string DefaultIntentName = "CodeBlock";

        public abstract bool CanSelect(IEnumerable<IFBlockIdentityAssignment> identityAssignments);

        public abstract IFBlockIdentityAssignment SelectAssignmentInformation(IEnumerable<IFBlockIdentityAssignment> identityAssignments,
            ILibBlockAttributeCollection blockAttributes);

        protected static bool Intent(string intent, IFBlockIdentityAssignment blockIdentityAssignment)
        {
            return blockIdentityAssignment.Intent == intent;
        }

        /// <summary>
        /// Compared as the identity provider compares the default intent (any letter case).
        /// </summary>
        protected static bool DefaultIntent(IFBlockIdentityAssignment blockIdentityAssignment)
        {
            return blockIdentityAssignment.Intent.Equals(DefaultIntentName, System.StringComparison.CurrentCultureIgnoreCase);
        }

        /// <summary>
        /// The one assignment with the default intent; throws unless there is exactly one.
        /// </summary>
        protected static IFBlockIdentityAssignment DefaultAssignment(IEnumerable<IFBlockIdentityAssignment> identityAssignments)
        {
            return identityAssignments.Single(DefaultIntent);
        }
    }
}
