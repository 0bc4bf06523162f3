// Stand-in for the host framework: Siemens.Automation.OMSPlus.AttributeInstanceRid, the rid of an attribute instance of
// an OMS+ object (e.g. of a PLC element type of a block) with the extended block attribute it carries.
namespace Siemens.Automation.OMSPlus
{
    public struct AttributeInstanceRid
    {
        public AttributeInstanceRid(uint rid, uint extendedBlockAttribute)
        {
            Rid = rid;
            ExtendedBlockAttribute = extendedBlockAttribute;
        }

        public uint Rid { get; }

        public uint ExtendedBlockAttribute { get; }
    }
}
