/*
 * Stores a know-how protection object given through a chainable setter and passes each
 * organisation-block lock request on to it.
 */
using System;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.KnowHowProtection;

namespace Siemens.Welrator.Safety.Core
{
    internal class RuntimeGroupManagerSupport : IRuntimeGroupManagerSupport
    {
        private IFailsafeKnowHowProtection m_KnowHowProtection;

        /// <summary>
        /// Rejects null and returns this instance for chaining; it must run before Lock, which uses
        /// the stored field without a check.
        /// </summary>
        public IRuntimeGroupManagerSupport SetFailsafeKnowHowProtection(IFailsafeKnowHowProtection protection)
        {
            if (protection is null)
            {
                throw new ArgumentNullException(nameof(protection));
            }
            m_KnowHowProtection = protection;
            return this;
        }

        public void Lock(IFOrganisationBlock fob)
        {
            m_KnowHowProtection.LockBlock(fob);
        }
    }
}
