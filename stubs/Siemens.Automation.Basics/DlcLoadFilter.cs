// Stands in for the host framework's Siemens.Automation.Basics class DlcLoadFilter, as the PLC languages name it: which
// components to load, by the interfaces they offer.
using System.Collections.Generic;

namespace Siemens.Automation.Basics
{
    public class DlcLoadFilter
    {
        /// <summary>The full names of the interfaces the components to load offer.</summary>
        public IEnumerable<string> InterfaceIds { get; set; }
    }
}
