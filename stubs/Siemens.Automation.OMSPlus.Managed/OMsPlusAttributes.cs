// Stands in for the host framework's Siemens.Automation.OMSPlus.Managed attribute ids OMsPlusAttributes, as the PLC
// languages name them. The values are the stand-in controller's (no file gives the device's): ids no other attribute or
// object of the stand-in and the loader holds.
namespace Siemens.Automation.OMSPlus.Managed
{
    public static class OMsPlusAttributes
    {
        /// <summary>The non-retain flag of a data block (true: the block is not retentive), as the data block check reads it.</summary>
        public const uint DB_RETAIN = 9110u;
    }
}
