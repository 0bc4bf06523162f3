/*
 * Holds the outcome of the unconnected-connection check in three lists: connections wired against
 * their state, connections left unwired against their state, and those later fixed. The Add
 * methods reject null and keep duplicates and insertion order. ErrorExists reads only the first
 * two lists. GetErrorMessage renders each non-empty list into one text, one line per connection.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Text;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Check
{
    /// <summary>
    /// Shows the three list sizes in the debugger without expanding the object.
    /// </summary>
    [DebuggerDisplay("ConnectionCanNotBeConnected={m_ConnectionCanNotBeConnected.Count}, ConnectionHasToBeConnected={m_ConnectionHasToBeConnected.Count}, ConnectionsFixed={m_ConnectionFixed.Count}, {GetType().FullName}")]
    internal class CheckUnconnectedConnectionsResult
    {
        #region Private fields

        /// <summary>
        /// Filled by the check for connections that have a wire although their state says they may
        /// not.
        /// </summary>
        private IList<IFLDPartConnection> m_ConnectionCanNotBeConnected = new List<IFLDPartConnection>();
        /// <summary>
        /// Filled for connections that need a wire but have none; the fix step reads this list.
        /// </summary>
        private IList<IFLDPartConnection> m_ConnectionHasToBeConnected = new List<IFLDPartConnection>();
        /// <summary>
        /// Filled only by the fix step, for connections that ended up with a wire.
        /// </summary>
        private IList<IFLDPartConnection> m_ConnectionFixed = new List<IFLDPartConnection>();
        #endregion // Private fields

        #region Constructor

        public CheckUnconnectedConnectionsResult()
        {
            // Empty.
        }

        #endregion // Constructor

        #region Public properties

        public IEnumerable<IFLDPartConnection> ConnectionCanNotBeConnected { get { return m_ConnectionCanNotBeConnected; } }

        public IEnumerable<IFLDPartConnection> ConnectionHasToBeConnected { get { return m_ConnectionHasToBeConnected; } }

        public IEnumerable<IFLDPartConnection> ConnectionsFixed { get { return m_ConnectionFixed; } }

        #endregion // Public properties

        #region Private methods

        /// <summary>
        /// Writes the headline and then one line per connection. Each line holds the connection's
        /// UId and name, its part's UId and gate type, and the UIds of all the part's connections.
        /// Instruction parts with an interface add the called instruction's name and identifiers,
        /// and a wired connection adds its wire UId. A connection without a part prints a
        /// placeholder for both part fields and skips the part details.
        /// </summary>
        private static void PrintConnectionList(StringBuilder message, string headline, IEnumerable<IFLDPartConnection> consToPrint)
        {
            message.AppendLine(headline);
            foreach (var con in consToPrint)
            {
                var part = con.Part;
                message.Append("  ");
                // A null name prints as an empty string.
                message.AppendFormat("Connection name: '{0}', XML name: '{1}'.", con.UId, con.Name ?? string.Empty);
                message.AppendFormat(" At part with UId: '{0}' and GateType: '{1}'.", part == null ? "not connected to a part" : part.UId.ToString(), part == null ? "not connected to a part" : part.GateFacade.GateType.ToString());
                if (part != null)
                {
                    StringBuilder connectionNameList = new StringBuilder();
                    foreach (var partCon in part.AccessHelper.GetConnections())
                    {
                        if (connectionNameList.Length > 0)
                        {
                            connectionNameList.Append(", ");
                        }
                        connectionNameList.AppendFormat("{0}", partCon.UId);
                    }
                    message.AppendFormat(" Connections of part: '{0}'.", connectionNameList.ToString());
                    if (part is IFLDInstructionPart)
                    {
                        IInstruction genericInterface = part.AsInstructionPart.GenericInterface;
                        if (genericInterface != null)
                        {
                            message.AppendFormat(" Called instruction with name: '{0}', Version-GUID: '{1}', Type-GUID: '{2}'.", ((IIdent)genericInterface).Display(), genericInterface.VersionId, genericInterface.LibraryObjectId);
                        }
                    }
                }
                if (con.Wire != null)
                {
                    message.AppendFormat(" At wire with UId: '{0}'.", con.Wire.UId);
                }
                message.AppendLine();
            }
        }

        #endregion // Private methods

        #region Public methods

        /// <summary>
        /// Fixed connections remain in the must-be-connected list, so this stays true after a
        /// successful fix.
        /// </summary>
        public bool ErrorExists()
        {
            return m_ConnectionCanNotBeConnected.Count > 0 || m_ConnectionHasToBeConnected.Count > 0;
        }

        public void AddConnectionThatShouldNotBeConnected(IFLDPartConnection con)
        {
            if (con == null) { throw new ArgumentNullException("con"); }
            m_ConnectionCanNotBeConnected.Add(con);
        }

        public void AddConnectionThatShouldBeConnected(IFLDPartConnection con)
        {
            if (con == null) { throw new ArgumentNullException("con"); }
            m_ConnectionHasToBeConnected.Add(con);
        }

        public void AddConnectionFixed(IFLDPartConnection con)
        {
            if (con == null) { throw new ArgumentNullException("con"); }
            m_ConnectionFixed.Add(con);
        }

        /// <summary>
        /// Sections appear in a fixed order and only when non-empty; with all three lists empty the
        /// result is an empty string.
        /// </summary>
        public string GetErrorMessage()
        {
            StringBuilder message = new StringBuilder();
            if (ConnectionCanNotBeConnected.Any())
            {
                PrintConnectionList(message, "The following connections can not be connected, but they are:", ConnectionCanNotBeConnected);
            }
            if (ConnectionHasToBeConnected.Any())
            {
                PrintConnectionList(message, "The following connections have to be connected, but they are not:", ConnectionHasToBeConnected);
            }
            if(ConnectionsFixed.Any())
            {
                PrintConnectionList(message, "Fixed connection of connections:", ConnectionsFixed);
            }

            return message.ToString();
        }

        #endregion // Public methods
    }
}
