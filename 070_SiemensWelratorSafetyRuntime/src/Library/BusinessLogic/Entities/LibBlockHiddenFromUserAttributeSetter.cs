/*
 * Applies an assignment's hidden-from-user flag to a block by setting HiddenFromUser on the
 * offline block view that the fail-safe object factory creates for that block.
 */
using System;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.Internal;
using Siemens.Welrator.Safety.Interface.KnowHow.Assignment;
using Siemens.Welrator.Safety.Runtime.Library.BusinessLogic.Interfaces;

namespace Siemens.Welrator.Safety.Runtime.Library.BusinessLogic.Entities
{
    internal class LibBlockHiddenFromUserAttributeSetter : ILibBlockAdditionalAttributeSetter
    {
        public LibBlockHiddenFromUserAttributeSetter(IFailsafeObjectFactory failsafeObjectFactory)
        {
            if (failsafeObjectFactory == null)
            {
                throw new ArgumentNullException(nameof(failsafeObjectFactory));
            }
            FailsafeObjectFactory = failsafeObjectFactory;
        }

        public IFailsafeObjectFactory FailsafeObjectFactory { get; }

        public void SetInformation(ICoreObject block, IFBlockIdentityAssignment additionalInformation)
        {
            bool shouldBeHidden;
            // The property is written only when the assignment carries a value, and then for both
            // true and false; without a value the block keeps its current setting.
            if (additionalInformation.HasHiddenFromUser(out shouldBeHidden))
            {
                FailsafeObjectFactory.Create<IOfflineBlockBase>(block).HiddenFromUser = shouldBeHidden;
            }
        }
    }
}
