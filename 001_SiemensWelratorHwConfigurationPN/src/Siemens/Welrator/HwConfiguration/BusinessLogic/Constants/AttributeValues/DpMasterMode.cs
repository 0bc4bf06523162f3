/*
 * The members have no explicit numbers, so Passive is 0, NoDPMaster is 1 and DpV2 is 2.
 */
namespace Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues
{
    public enum DpMasterMode
    {
        Passive,
        NoDPMaster,
        DpV2
    }
}
