// Stands in for the host framework's Siemens.Automation.Basics.UI class CommonLogicId, as the S7-1500 trace names it:
// the names of the attributes every logic object has (its name).
namespace Siemens.Automation.Basics.UI
{
    public static class CommonLogicId
    {
        public const string Name = "Name";
    }
}
