/*
 * Base for safety printout nodes: it stores a fail-safe info object and a typed child sequence.
 */
using System.Collections.Generic;

using Siemens.Automation.CommonServices.Printing.Content;
using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.Safety.Printing
{
    internal abstract class SafetyPrintoutElement<T>
    {
        public ICoreObject FailsafeInfo { get; protected set; }

        public IEnumerable<T> Childs { get; protected set; }

        public abstract DocObjectDescriptor GetDocObjectDescriptor();

        /// <summary>
        /// Children default to null when a subclass passes none.
        /// </summary>
        protected SafetyPrintoutElement(ICoreObject failsafeInfo, IEnumerable<T> childs = null)
        {
            FailsafeInfo = failsafeInfo;
            Childs = childs;
        }
    }
}
