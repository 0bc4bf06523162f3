// Stands in for the host framework's Siemens.Automation.CommonServices.CommonObjectIdService class CommonObjectId, as the PLC languages name it.
namespace Siemens.Automation.CommonServices.CommonObjectIdService
{
    public class CommonObjectId
    {
        /// <summary>The id of no item (a whole object rather than one of its members).</summary>
        public static readonly CommonObjectId EmptyId = new CommonObjectId();
    }
}
