namespace Siemens.Welrator.Lang.FLDiagram.DOL.Check.UId
{
    using System.Collections.Generic;
    using System;
    using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;

    /// <summary>
    /// Check class for unchecked UIds with new FLD
    /// </summary>
    internal class FLDUIdCheck
    {
        /// <summary>
        /// The network to check
        /// </summary>
        private readonly IFLDNet m_net;

        /// <summary>
        /// Flag for repairing or not
        /// </summary>
        private readonly bool m_Repair;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="net">FLD network</param>
        /// <param name="repair">flag for repairing or not</param>
        public FLDUIdCheck(IFLDNet net, bool repair)
        {
            if (net == null)
            {
                throw new ArgumentNullException("net");
            }

            m_net = net;
            m_Repair = repair;
        }

        /// <summary>
        /// Determines whether the network is a LAD or KOP network.
        /// </summary>
        /// <returns>true, if currently checked network is a LAD or KOP network. Otherwise false.</returns>
        private bool LanguageIsAnyKopLad()
        {
            if (m_net == null)
            {
                return false;
            }

            return m_net.Language.IsAnyLAD();
        }

        /// <summary>
        /// Checks whether the UId of the network element is valid:<br/>
        /// - the UId is 0 (invalid),<br/>
        /// - the UId is already in use (not unique),<br/>
        /// - UId is in the range of 0..20.<br/>
        /// If one of the conditions are met, the network element will be listed for repair.
        /// </summary>
        /// <param name="uidsOfNetwork">list of uids which already have been checked</param>
        /// <param name="uidsWithError">list of network elements which have to be repaired</param>
        /// <param name="netElement">current network element which UId will be checked</param>
        /// <returns>true, if UId will be listed for repair. Otherwise false.</returns>
        private bool CheckAndAddUId(IList<int> uidsOfNetwork, IList<int> uidsWithError, IFLDNetElement netElement)
        {
            // Returns true and records the uid in uidsWithError when it is 0, already seen, or in
            // the range 1..20. A duplicate is not added to uidsOfNetwork again.
            var uid = netElement.UId;
            var errorCount = 0;

            // UId 0 is invalid
            if (uid == 0)
            {
                errorCount++;
            }

            // UId has already been checked
            else if (uidsOfNetwork.Contains(uid))
            {
                errorCount++;
            }
            else
            {
                // If network is a KOP or a LAD network
                // then the wireUId 4 of the first passage has to be unique 
                // in relation to the wireUId of the connections in to the second passage.
                // Otherwise our part positioning might have problems.
                if (LanguageIsAnyKopLad() &&
                    uid == 4 &&  // is the wireUId
                    netElement is IFLDWire && // is a wire
                    ((IFLDWire)netElement).Powerline) // and ist the powerline
                {
                    // Wire has the value 4 because it is the border between the first and second passage.
                }

                // System UIds (0-20) are always invalid
                else if (uid >= 0 && uid <= 20)
                {
                    errorCount++;
                }

                // Valid and reserved ids alike are recorded as seen, so a second element with a
                // reserved id counts as a duplicate.
                uidsOfNetwork.Add(uid);
            }

            if (errorCount > 0)
            {
                uidsWithError.Add(uid);
            }

            return errorCount > 0;
        }

        /// <summary>
        /// Gets all network elements, expect added and removed elements (<see cref="IFLDNetElement"/>).
        /// </summary>
        /// <param name="elementsInNetwork">number of elements in network</param>
        /// <returns>list of all network elements, except added and removed elements (<see cref="IFLDNetElement"/>)</returns>
        private IList<IFLDNetElement> GetAllNetworkElements(int elementsInNetwork)
        {
            // The capacity comes from the same four collections, so the list does not grow while
            // filling. Element order is labels, references, parts, wires, and this decides which
            // element of a duplicate pair is first.
            var allElements = new List<IFLDNetElement>(elementsInNetwork);
            allElements.AddRange(m_net.Labels.Values);
            allElements.AddRange(m_net.References.Values);
            allElements.AddRange(m_net.Parts.Values);
            allElements.AddRange(m_net.Wires.Values);
            return allElements;
        }

        /// <summary>
        /// Gets number of all elements in network (wires, blocks, references, label, etc.).
        /// </summary>
        /// <returns>Count of element in network.</returns>
        private int GetCountOfElementsInNetwork()
        {
            return m_net.Labels.Values.Length +
                m_net.References.Values.Length +
                m_net.Parts.Values.Length +
                m_net.Wires.Values.Length;
        }

        /// <summary>
        /// Checks UIds of FLD network:<br/>
        /// - if UId is 0<br/>
        /// - if UId is already assigned (not unique)<br/>
        /// - if UId is not uniqu in relation to the wire uid 4 of the powerline of a first passage in a KOP/LAD network.<br/>
        /// - If UId number is contained in the range from 0 to 20<br/>
        /// </summary>
        /// <returns>List of UIds of wires, which had issues with the UId:
        /// - id is 0
        /// - id is already assigned (id is not unique)
        /// - id number 4 is not unique in relation to the wire id 4 of the powerline of a first passage in a KOP/LAD network.
        /// - id is in the range between 0 and 20
        ///</returns>
        public IList<int> CheckUIdsOfFLDNetwork()
        {
            // The count is used only to size the lists up front.
            var countOfNetworkElements = GetCountOfElementsInNetwork();

            // List of visited UIds in the network
            IList<int> uidsOfNetwork = new List<int>(countOfNetworkElements);

            // List of elements with error
            IList<int> uidsWithError = new List<int>(0);

            var netElements = GetAllNetworkElements(countOfNetworkElements);
            foreach (var element in netElements)
            {
                // The return value is ignored; errors are gathered in uidsWithError, with one
                // entry per failing element.
                CheckAndAddUId(uidsOfNetwork, uidsWithError, element);
            }

            // The list may hold the same uid several times if it occurs three or more times.
            return uidsWithError;
        }
    }
}
