// Stands in for the host framework's Siemens.Automation.OMSPlus.Managed class Rid, as the PLC languages name it.
namespace Siemens.Automation.OMSPlus.Managed
{
    public class Rid
    {
        public Rid()
        {
        }

        public Rid(uint id)
        {
            RID = id;
        }

        /// <summary>The number of the class (resource).</summary>
        public uint RID { get; }

        /// <summary>The number of the id (0 for none).</summary>
        public static explicit operator uint(Rid rid) => rid?.RID ?? 0;
    }
}
