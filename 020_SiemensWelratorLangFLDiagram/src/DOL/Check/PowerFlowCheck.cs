using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.TypedLists;
using System;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Check
{
    /// <summary>
    /// Checks if the power flow is encapsulated (not interlinked) which is not allowed.
    /// To start the check call the function <see cref="CheckForEncapsulatedPowerFlow()"/> at the <see cref="IFLDNet"/>.
    /// </summary>
    /// <remarks>
    /// The algorithm is based on assigned power flow numbers. The power flow networks are walked through. If parts are reached
    /// again that have been passed they are checked if they have the same power flow number. If the numbers are different than
    /// the power flow is invalid.
    /// </remarks>
    internal class PowerFlowCheck
    {

        private IFLDNet m_Net = null;

        /// <summary>
        /// Initializes a new instance of the <see cref="PowerFlowCheck"/> class.
        /// </summary>
        /// <param name="net">The net for the check.</param>
        /// <exception cref="ArgumentNullException">Thrown if <paramref name="net"/> is <c>null</c>.</exception>
        internal PowerFlowCheck(IFLDNet net)
        {
            if (net == null) throw new ArgumentNullException("net");
            m_Net = net;
        }

        /// <summary>
        /// Gets the net for the check.
        /// </summary>
        /// <value>The net.</value>
        private IFLDNet Net
        {
            get
            {
                return m_Net;
            }
        }


        /// <summary>
        /// Prepares the <see cref="IFLDNet"/> and its elements for the new check 
        /// </summary>
        private bool ResetPowerFlowNumbers()
        {
            // initalize the flags of the nodes
            foreach (IFLDPart part in Net.Parts.Values)
            {
                // Every part is assumed to carry IPowerFlowCheckData as client data; any other
                // client data makes the cast null and this line throws.
                IPowerFlowCheckData data = part.ClientData as IPowerFlowCheckData;
                // -1 means not yet reached; the marking walk treats any negative number as
                // unvisited, so numbers left from an earlier run must be cleared first.
                data.PowerFlowNumber = -1;
            }
            // initialize th eflags of the connections
            foreach (IFLDWire wire in Net.Wires.Values)
            {
                IPowerFlowCheckData data = wire.ClientData as IPowerFlowCheckData;
                data.PowerFlowNumber = -1;
            }

            // The result is always true and the caller ignores it.
            return true;
        }

        /// <summary>
        /// Markes the power flow.
        /// </summary>
        /// <param name="part">The part.</param>
        private void MarkPowerflow(IFLDPart part)
        {
            if (part != null)
            {
                foreach (IFLDPartConnection conn in part.AccessHelper.GetConnections())
                {
                    if (conn != null)
                    {
                        if (conn.Wire != null)
                        {
                            // The walk never crosses the powerline wire; otherwise every part on
                            // the rail would be reached from the first one and all would get
                            // number 1.
                            if (conn.Wire.Powerline == false)
                            {
                                IPowerFlowCheckData wireData = conn.Wire.ClientData as IPowerFlowCheckData;
                                // Only unmarked wires are entered, which stops the mutual
                                // recursion on loops, so each wire is visited at most once per
                                // check.
                                if (wireData.PowerFlowNumber < 0)
                                {
                                    IFLDWire wire = conn.Wire;
                                    // The wire inherits the number of the part it was reached
                                    // from, so one connected branch shares one number.
                                    wireData.PowerFlowNumber = (part.ClientData as IPowerFlowCheckData).PowerFlowNumber;
                                    MarkPowerflow(wire);
                                }
                            }
                        }
                    }
                }
            }

        }
        /// <summary>
        /// Markes the power flow.
        /// </summary>
        /// <param name="wire">The wire.</param>
        private void MarkPowerflow(IFLDWire wire)
        {
            if (wire != null)
            {
                if (!wire.Powerline)
                {
                    foreach (IFLDPartConnection conn in wire.AccessHelper.GetPartConnections())
                    {
                        IFLDPart part = null;
                        if (conn != null)
                        {
                            if (conn.Part != null)
                            {
                                IPowerFlowCheckData partData = conn.Part.ClientData as IPowerFlowCheckData;
                                // A part that is already marked keeps its number; the walk does
                                // not overwrite the number of an earlier branch.
                                if (partData.PowerFlowNumber < 0)
                                {
                                    part = conn.Part;
                                    partData.PowerFlowNumber = (wire.ClientData as IPowerFlowCheckData).PowerFlowNumber;
                                    MarkPowerflow(part);
                                }
                            }
                        }
                    } // foreach
                }
            }
        }

        /// <summary>
        /// Verifies that the power flow of the IFLDNet is not encapsulated. 
        /// For example it checks that the parallel branch 'XX.. :XX ..X:' with 'X' power flow elements
        /// is a single power flow problem. A case is decribed by the the parallel branch 'X..:XX:..X' which
        /// has two independent power flows.
        /// </summary>
        /// <returns>Returns <c>true</c> if the power flow is encapsulated<c>false</c> if not.</returns>
        public bool CheckForEncapsulatedPowerFlow()
        {
            int partUId;
            return CheckForEncapsulatedPowerFlow(out partUId);
        }

        /// <summary>
        /// Verifies that the power flow of the IFLDNet is not encapsulated. 
        /// For example it checks that the parallel branch 'XX.. :XX ..X:' with 'X' power flow elements
        /// is a single power flow problem. A case is decribed by the the parallel branch 'X..:XX:..X' which
        /// has two independent power flows.
        /// </summary>
        /// <param name="partUId">Out last assigned Part UID.</param>
        /// <returns>Returns <c>true</c> if the power flow is encapsulated<c>false</c> if not.</returns>
        /// <remarks> The Uid is only reliable for single occource of <c>true</c> </remarks>
        public bool CheckForEncapsulatedPowerFlow(out int partUId)
        {
            partUId = -1;
            // prepare walking through the powerlines
            ResetPowerFlowNumbers();

            IFLDWire powerlineWire = Net.AccessHelper.GetPowerlineWire();
            if (powerlineWire == null)
            {   // no powerline, no power problem
                return false;
            }
            // With two or fewer connections on the powerline there cannot be two separate flows
            // that interleave, so nothing is checked.
            if ((powerlineWire.Connections == null) || (powerlineWire.AccessHelper.ConnectionCount <= 2))
            {
                return false;
            }

            int powerFlowNumber = 0;

            // mark all part connected to the powerline
            foreach (IFLDPartConnection partCon in powerlineWire.AccessHelper.GetPartConnections())
            {
                IFLDPart part = (partCon != null) ? partCon.Part : null;
                if (part != null)
                {
                    IPowerFlowCheckData partData = part.ClientData as IPowerFlowCheckData;
                    // A part already reached through another rail connection keeps its number, so
                    // all rail parts of one connected branch share a number.
                    if (partData.PowerFlowNumber < 0)
                    {
                        // Numbers start at 1 and rise in the order of the rail connections, e.g.
                        // three independent branches get 1, 2 and 3.
                        partData.PowerFlowNumber = ++powerFlowNumber;
                        // mark all other power flow elements
                        MarkPowerflow(part);
                    }
                }
            }

            // walk through all parts and look after different power flow numbers in this part
            // create a list of all parts connected to the powerline
            IFLDList<IFLDPartConnection> connectedPartConnectionList = TypedVector<IFLDPartConnection>.Create(powerlineWire.AccessHelper.ConnectionCount);
            // This list keeps the rail order of the connections, which the comparison below relies
            // on; null entries and connections without a part are dropped.
            for (int i = 0; i < powerlineWire.AccessHelper.ConnectionCount; i++)
            {
                IFLDPartConnection partConn = powerlineWire.Connections[i] as IFLDPartConnection;
                if (partConn?.Part != null)
                {
                    connectedPartConnectionList.Add(partConn);
                }
            }
            // look for a part which has more than one power flow at his connections
            IFLDList<int> powerflowNumbers = TypedVector<int>.Create();
            for (int partIdx = 0; partIdx < connectedPartConnectionList.Count; partIdx++)
            {
                var part = connectedPartConnectionList[partIdx]?.Part;
                var previousPart = partIdx >= 1 ? connectedPartConnectionList[partIdx - 1]?.Part : null;
                // Encapsulation is found when a flow number seen earlier appears again right after
                // a part with a different number, e.g. the sequence 1, 2, 1 hits at the third
                // entry.
                if ((part != null) && (powerflowNumbers.Contains((part.ClientData as IPowerFlowCheckData).PowerFlowNumber)) && (previousPart != null) &&
                    ((previousPart.ClientData as IPowerFlowCheckData).PowerFlowNumber != (part.ClientData as IPowerFlowCheckData).PowerFlowNumber))
                {
                    // The UId of the part just before the repeat is reported; the walk stops at
                    // the first hit.
                    partUId = previousPart.UId;
                    return true;
                }
                if (part != null)
                    powerflowNumbers.Add((part.ClientData as IPowerFlowCheckData).PowerFlowNumber);
            }
            // Also returned when all parts with the same number lie next to each other on the
            // rail, e.g. 1, 1, 2, 2.
            return false;
        }
    }
}
