// Stand-in for the native IRT planner library (pre-planning and scheduling of the IRT frames of a sync domain):
// the library is not here, so every call reports that no planning is available.
namespace IrtPlanner
{
    public static class IrtPlannerLibrary
    {
        /// <summary>The return code of a call the planner could not carry out.</summary>
        public const int NotAvailable = -1;

        /// <summary>Pre-planning of the input; 0 with the output, else a code with the planner's notices (none here).</summary>
        public static int Preplanning(byte[] inputXml, string exportPath, byte filesToGenerate, out byte[] outputXml, out byte[] errorXml)
        {
            outputXml = new byte[0];
            errorXml = new byte[0];
            return NotAvailable;
        }

        /// <summary>Scheduling of the input; 0 with the output, else a code with the planner's notices (none here).</summary>
        public static int Scheduling(byte[] inputXml, string exportPath, byte filesToGenerate, out byte[] outputXml, out byte[] errorXml)
        {
            outputXml = new byte[0];
            errorXml = new byte[0];
            return NotAvailable;
        }
    }
}
