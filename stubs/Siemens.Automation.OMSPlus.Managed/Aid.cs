// Stands in for the host framework's Siemens.Automation.OMSPlus.Managed class Aid, as the PLC languages name it.
namespace Siemens.Automation.OMSPlus.Managed
{
    public class Aid
    {
        public Aid()
        {
        }

        public Aid(uint id)
        {
            AID = id;
        }

        /// <summary>The number of the attribute.</summary>
        public uint AID { get; }
    }
}
