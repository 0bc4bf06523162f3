/*
 * Printout node for the fail-safe UDTs in use. It holds the fail-safe info object and its child
 * core objects, and it describes itself with the SafetyUdtContent master resource, marked for
 * subsequent printout.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.CommonServices.Printing.Content;
using System.Collections.Generic;
using Siemens.Welrator.Safety.Printing.Resources;

namespace Siemens.Welrator.Safety.Printing
{
    /// <summary>
    /// Separat node for the printing of used failsafe udts printout element.
    /// </summary>
    internal class SafetyUdtContent : SafetyPrintoutElement<ICoreObject>
    {
        /// <summary>
        /// Both arguments go to the base class unchanged, and the base does not reject a null child
        /// sequence.
        /// </summary>
        public SafetyUdtContent(ICoreObject failsafeInfo, IEnumerable<ICoreObject> childs)
            : base(failsafeInfo, childs)
        {
        }

        public override DocObjectDescriptor GetDocObjectDescriptor()
        {
            return new DocObjectDescriptor(this, Master.SafetyUdtContent, subsequentPrintout: true);
        }
    }
}
