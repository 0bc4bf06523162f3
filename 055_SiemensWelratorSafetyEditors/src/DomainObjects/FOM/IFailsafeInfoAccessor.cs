/*
 * A failsafe supplement object that is also an IFObject and gives access to its failsafe CPU.
 */
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.Supplements;

namespace Siemens.Welrator.Safety.Editors.DomainObjects.FOM
{
    internal interface IFailsafeInfoAccessor : IFSupplementObject, IFObject
    {
        IFCpu FCpu { get;}
    }
}
