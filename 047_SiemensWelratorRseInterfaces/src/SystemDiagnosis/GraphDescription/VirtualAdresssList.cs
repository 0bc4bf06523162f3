/*
 * Keeps virtual addresses in the order they are added and hands them out only as a read-only view.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Siemens.Welrator.SystemDiagnosis.GraphDescription
{
    /// <summary>The virtual addresses of a node, held among its instance parameters.</summary>
    public class VirtualAdresssList : InstanceParameter
    {
        private readonly List<VirtualAddress> m_VirtualAddresses = new List<VirtualAddress>();

        /// <summary>
        /// Each read wraps the live list, so addresses added later also show in a view taken
        /// earlier.
        /// </summary>
        public ReadOnlyCollection<VirtualAddress> VirtualAddresses => m_VirtualAddresses.AsReadOnly();

        public void Add(VirtualAddress virtualAddress)
        {
            m_VirtualAddresses.Add(virtualAddress);
        }
    }
}
