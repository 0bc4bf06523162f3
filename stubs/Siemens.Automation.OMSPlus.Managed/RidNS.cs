// Stand-in for the host framework: Siemens.Automation.OMSPlus.Managed class RidNS, an object id in the RID list of
// an incomplete OMS+ link.
namespace Siemens.Automation.OMSPlus.Managed
{
    public class RidNS
    {
        public RidNS(uint rid)
        {
            RID = rid;
        }

        public uint RID { get; }
    }
}
