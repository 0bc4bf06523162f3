/*
 * Printout node for NVTs. Unlike the block and UDT nodes, its children are browsables rather than
 * core objects. It describes itself with the NvtContent_Title master resource and is marked for
 * subsequent printout.
 */
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.CommonServices.Printing.Content;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Safety.Printing.Resources;
using System.Collections.Generic;

namespace Siemens.Welrator.Safety.Printing
{
    /// <summary>
    /// Separat node for the printing of failsafe nvt printout element.
    /// </summary>
    internal class SafetyNvtContent : SafetyPrintoutElement<IBrowsable>
    {
        /// <summary>
        /// Both arguments are stored by the base class as given.
        /// </summary>
        public SafetyNvtContent(ICoreObject failsafeInfo, IEnumerable<IBrowsable> browsableChilds)
            : base(failsafeInfo, browsableChilds)
        {
        }

        public override DocObjectDescriptor GetDocObjectDescriptor()
        {
            return new DocObjectDescriptor(this, Master.NvtContent_Title, subsequentPrintout: true);
        }
    }
}
