// Stands in for the host framework's Siemens.Automation.OMSPlus.Managed class IncompleteLink, as the PLC languages name it:
// a link of an object (through the attribute) to objects not loaded with it, by their ids.
namespace Siemens.Automation.OMSPlus.Managed
{
    public class IncompleteLink
    {
        /// <summary>The attribute that holds the link.</summary>
        public Aid AIDLink { get; set; }

        /// <summary>The ids of the linked objects.</summary>
        public RidNS[] RIDList { get; set; } = new RidNS[0];
    }
}
