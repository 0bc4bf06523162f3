// Stands in for the host framework's Siemens.Automation.OMSPlus.Managed ids SPLIDs, as the PLC languages name them: the
// software events' container below the PLC program is 10, the object the later download transformator and the card
// reader download look the events up under.
namespace Siemens.Automation.OMSPlus.Managed
{
    public static class SPLIDs
    {
        public enum ClassID : uint
        {
            SWEvents = 10u,
        }
    }
}
