/*
 * Contract that accepts a failsafe know-how protection object, returning an
 * IRuntimeGroupManagerSupport so calls can chain, and locks an F organisation block.
 */
namespace Siemens.Welrator.Safety.Core
{
    using Siemens.Welrator.Safety.Interface.FOM;
    using Siemens.Welrator.Safety.Interface.KnowHowProtection;

    internal interface IRuntimeGroupManagerSupport
    {
        IRuntimeGroupManagerSupport SetFailsafeKnowHowProtection(IFailsafeKnowHowProtection protection);

        void Lock(IFOrganisationBlock fob);
    }
}
