/*
 * Copies a UDT's failsafe-compliant flag and its used-in-F-program flag from the offline UDT onto
 * the matching online UDT object.
 */
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Tia.LoadService
{
    internal class FailsafeCompliantUdtAttributesTransfer : IFailsafeCompliantUdtAttributesTransfer
    {
        public void SetOnlineFromOffAttributes(IFOnlineUdt fOnlineUdt, IUdt udt)
        {
            fOnlineUdt.FailsafeCompliant = udt.IsFailsafeCompliant;
            fOnlineUdt.UsedInFProgram = udt.UsedInFProgram;
        }
    }
}
