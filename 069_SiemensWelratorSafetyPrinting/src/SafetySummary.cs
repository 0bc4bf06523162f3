using Siemens.Automation.ObjectFrame;
using Siemens.Automation.CommonServices.Printing.Content;
using Siemens.Welrator.Safety.Printing.Resources;

namespace Siemens.Welrator.Safety.Printing
{
    /// <summary>
    /// Separat node for the printing of grouping  safety printout elements regarding safety summary.
    /// </summary>
    internal class SafetySummary : SafetyPrintoutElement<ICoreObject>
    {
        /// <summary>
        /// The summary section has no children, so Childs is null.
        /// </summary>
        public SafetySummary(ICoreObject failsafeInfo)
            : base(failsafeInfo)
        {
        }

        public override DocObjectDescriptor GetDocObjectDescriptor()
        {
            return new DocObjectDescriptor(this, Master.SafetySummary, subsequentPrintout: true);
        }
    }
}
