/*
 * Scans every connection of every part in a net against the wiring state the connection reports.
 * It collects connections that are wired but must not be, and connections that must be wired but
 * are not. Check runs the scan first and then, only if fixing was requested in the constructor,
 * tries to give each missing connection a wire. A connection whose part it does not know throws a
 * NetException and stops the scan. When at least one connection is fixed, the net is marked as not
 * routed.
 */
using System;
using System.Collections.Generic;
using Siemens.Welrator.Lang.FLDiagram.DOL.BuilderHelper;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using Siemens.Welrator.PlcLanguages.FLGraphicEditor;

using System.Linq;
namespace Siemens.Welrator.Lang.FLDiagram.DOL.Check
{
    internal class CheckUnconnectedConnections
    {
        #region Private fields

        private IFLDNet m_Net;
        private bool m_FixIfPossible;

        #endregion // Private fields
        #region Constructor

        internal CheckUnconnectedConnections(IFLDNet net, bool fixIfPossible = false)
        {
            if (net == null) { throw new ArgumentNullException("net"); }
            m_Net = net;
            m_FixIfPossible = fixIfPossible;
        }

        #endregion // Constructor

        #region Private properties

        private IFLDNet Net { get { return m_Net; } }

        private IEnumerable<IFLDPart> Parts { get { return Net.Parts.Values; } }

        #endregion // Private properties

        #region Private methods

        /// <summary>
        /// Returns whether the connection has a wire afterwards, not whether this call added it.
        /// The part's line-in connection goes onto the powerline. Other connections of call parts
        /// with a pin number, and of instruction parts with a library parameter, get a new wire of
        /// their own.
        /// </summary>
        private bool TryToConnectConnection(IFLDPartConnection con)
        {
            if (con != null && con.Part != null)
            {
                IFLDPart part = con.Part;
                // Is this connection the line in connection of the part.
                if (part.AccessHelper.TryGetLineInConnection(out IFLDPartConnection lineInCon) && lineInCon != null && lineInCon == con)
                {
                    var powerlineWire = Net.AccessHelper.GetPowerlineWire();
                    if (powerlineWire == null)
                    {
                        // add the connection and a new wire to a powerline
                        con.ConnectionBuilder.AddReferenceAndWireToConnection(WireDirection.Out, ElementLayer.Powerline, null, null, null);
                    }
                    else
                    {
                        //find the first connection in the wire whose part is not in front of the part
                        int conPartIndex = part.PartIndexInNetPartsList;
                        int lastConIndex = -1;
                        for (int i = 0; i < powerlineWire.AccessHelper.ConnectionCount; i++)
                        {
                            // Connections on the wire that are not part connections fail the type
                            // test and are skipped.
                            if (powerlineWire.Connections[i] is IFLDPartConnection connection && connection.Part.PartIndexInNetPartsList >= conPartIndex)
                            {
                                lastConIndex = i;
                                break;
                            }
                        }
                        if (lastConIndex < 0) // Could not find an connection.
                        {
                            powerlineWire.WireBuilder.AddConnection(con, ElementAddMode.Append, -1);
                        }
                        else
                        {
                            powerlineWire.WireBuilder.AddConnection(con, ElementAddMode.Insert, lastConIndex);
                        }
                    }
                }
                else
                {
                    // An instruction part fails this test and a plain call part fails the next
                    // one, so at most one branch runs. The wire direction comes from the pin
                    // direction here and from the pin section below.
                    if (part is IFLDCallPart && !(part is IFLDInstructionPart) && con.UId.PinNumber.HasValue)
                    {
                        con.ConnectionBuilder.AddReferenceAndWireToConnection(con.Pin.Dir.ToWireDirection(), ElementLayer.Powerline, null, null, null);
                    }
                    if(part is IFLDInstructionPart && con.Pin.LibParameter != null)
                    {
                        con.ConnectionBuilder.AddReferenceAndWireToConnection(con.Pin.Section.ToWireDirection(), ElementLayer.Powerline, null, null, null);
                    }
                    
                }
            }
            return con.Wire != null;
        }

        private CheckUnconnectedConnectionsResult RunCheck()
        {
            //Connections:
            CheckUnconnectedConnectionsResult result = new CheckUnconnectedConnectionsResult();
            foreach (var part in Parts)
            {
                foreach (var con in part.AccessHelper.GetConnections())
                {
                    // States other than the three handled below need no action and are passed
                    // over.
                    switch (con.AccessHelper.ConnectionWiringPossiblities.ConnectionWiringState)
                    {
                        case PartConnectionWiringState.NotConnectedToPart:
                            // The connection is in the connection list of the part, but the connection does not know the part. => Data inconsistency in the interoperation object.
                            throw new NetException(string.Format("This connection '{0}' is in the list of connections of the part (UId={1}), but the connection does not know the part.", con.UId.ToString(), part.UId));

                        case PartConnectionWiringState.NotConnectable:
                            if (con.Wire != null)
                            {
                                // The connection can not be connected, but it is => fault.
                                result.AddConnectionThatShouldNotBeConnected(con);
                            }
                            break;
                        case PartConnectionWiringState.MustBeConnected:
                            if (con.Wire == null)
                            {
                                // The connection has to be connected, but it not connected => fault.
                                result.AddConnectionThatShouldBeConnected(con);
                            }
                            break;
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Each missing connection is tried on its own. Fixed ones are added to the fixed list but
        /// stay in the must-be-connected list.
        /// </summary>
        private void FixIfPossible(CheckUnconnectedConnectionsResult result)
        {
            if(m_FixIfPossible && result.ConnectionHasToBeConnected.Any())
            {
                foreach(var con in result.ConnectionHasToBeConnected)
                {
                    if(TryToConnectConnection(con))
                    {
                        result.AddConnectionFixed(con);
                    }
                }
                if(result.ConnectionsFixed != null && result.ConnectionsFixed.Any())
                {
                    // Cleared only when something was actually fixed, since only then did the
                    // wiring change.
                    Net.Routed = false;
                }
            }
        }

        #endregion // Private methods

        #region public methods

        /// <summary>
        /// Fixing starts after the whole scan, so the result lists are complete before any wire is
        /// added.
        /// </summary>
        public CheckUnconnectedConnectionsResult Check()
        {
            var result = RunCheck();
            FixIfPossible(result);
            return result;
        }
        #endregion // public methods
    }
}
