/*
 * Sets attributes of a failsafe online UDT from those of an offline UDT in one call.
 */
namespace Siemens.Welrator.Safety.Tia.LoadService
{
    using Siemens.Welrator.Safety.Interface;
    using Siemens.Welrator.Safety.Interface.FOM;

    public interface IFailsafeCompliantUdtAttributesTransfer
    {
        void SetOnlineFromOffAttributes(IFOnlineUdt fOnlineUdt, IUdt udt);
    }
}
