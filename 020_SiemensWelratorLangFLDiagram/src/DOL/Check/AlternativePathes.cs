/*
 * Detects a cycle in the graph of parts and wires that make up a net, that is, two different paths
 * between the same elements. RunCheck clears the per-element marks, then walks breadth-first from
 * the first wire, using a list as a FIFO queue of parts and wires still to expand. MarkAllParts
 * and MarkAllWires expand one wire or part and record, in each newly reached neighbour's client
 * data, the element it was reached from. They report a hit when a neighbour is already marked and
 * is not the element the current one came from. The walk stops at the first hit or when the queue
 * runs empty.
 */
using System;
using System.Linq;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.GateInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.TypedLists;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Check
{
	/// <summary>
	/// AlternativePathes checks the net for alternative ways between parameters.  
	/// </summary>
	internal class AlternativePathes
	{
        #region Data-members
        /// <summary>
        /// the reference to the net
        /// </summary>
        private IFLDNet m_Net;
		#endregion Data-members

		#region Constructors
		/// <summary>
		/// The Constructor that creates a net check
		/// </summary>
		/// <param name= "net"> refer a net</param>
		public AlternativePathes ( IFLDNet net )
		{
			// Rejecting null here means Net can be dereferenced everywhere else without further
			// tests.
			if (net == null)
				throw new System.ArgumentNullException("net");
			m_Net=net;
		}
		#endregion Constructors

		#region Properties

            /// <summary>
            /// Finds net to be checked.
            /// </summary>
            private IFLDNet Net
            {
                get { return m_Net; }
            }

            /// <summary>
            /// Finds the part of the net to be checked
            /// </summary>
            private System.Collections.Generic.IEnumerable<IFLDPart> Parts { get { return Net.Parts.Values; } }

            /// <summary>
            /// Finds wires of the net to be checked.
            /// </summary>
            private System.Collections.Generic.IEnumerable<IFLDWire> Wires { get { return Net.Wires.Values; } }


            #endregion Properties

        #region Private methods
        /// <summary>
        /// Expands a part. Each connected wire that is still unmarked is queued and gets this part
        /// as its Mate. A wire that is already marked is either the wire this part was reached
        /// from, which is skipped, or proof of a second path, in which case both wire UIds are
        /// returned at once. Null wires are ignored. Example: parts A and B both hang on wires W1
        /// and W2, both were reached from W1, and A already claimed W2. Expanding B then skips W1,
        /// finds W2 marked by A, and returns W2 and W1.
        /// </summary>
        private bool MarkAllWires(IFLDPart part, IFLDList<object> list, out int wireUID1, out int wireUID2)
        {
            if (part == null)
                throw new System.ArgumentNullException("part");
            wireUID1 = -1;
            wireUID2 = -1;

            foreach (IFLDPartConnection snwc in part.AccessHelper.GetConnections())
            {
                IFLDWire w = snwc.Wire;
                if (w == null)
                    continue;
                // Every wire's ClientData must implement IAlternativePathesData, otherwise this
                // cast throws.
                IAlternativePathesData wd = (IAlternativePathesData)w.ClientData;
                if (wd.Mate != null)
                {
                    if (w == ((IAlternativePathesData)part.ClientData).Mate)
                        // OK.
                        continue;
                    wireUID1 = w.UId;
                    wireUID2 = ((IFLDWire)((IAlternativePathesData)part.ClientData).Mate).UId;
                    // Alternative way!
                    return true;
                }
                list.Add(w);
                wd.Mate = part;
            }
            return false;
        }

        /// <summary>
        /// Mirror of MarkAllWires for a wire. Unmarked parts are queued with this wire as their
        /// Mate, and the part this wire came from is skipped. Any other marked part ends the
        /// search, returning that part's UId and the UId of the part the wire came from, despite
        /// the out parameter names.
        /// </summary>
        private bool MarkAllParts(IFLDWire wire, IFLDList<object> list, out int wireUID1, out int wireUID2)
        {
            if (wire == null)
                throw new System.ArgumentNullException("wire");
            wireUID1 = -1;
            wireUID2 = -1;

            foreach (IFLDPartConnection snpc in wire.AccessHelper.GetPartConnections())
            {
                if (snpc == null)
                    continue;
                IFLDPart p = snpc.Part;
                if (p == null)
                    continue;
                IAlternativePathesData pd = (IAlternativePathesData)p.ClientData;
                if (pd.Mate != null)
                {
                    if (p == ((IAlternativePathesData)wire.ClientData).Mate)
                        // OK
                        continue;
                    wireUID1 = p.UId;
                    wireUID2 = ((IFLDPart)((IAlternativePathesData)wire.ClientData).Mate).UId;
                    // Alternative way!
                    return true;
                }
                list.Add(p);
                pd.Mate = wire;
            }
            return false;
        }

        /// <summary>
        /// The Mate marks live in the elements' client data and outlast a run. Without this reset,
        /// stale marks from an earlier run would read as already visited and produce false
        /// alternative ways.
        /// </summary>
        private void InitNewRun()
        {
            foreach (IFLDWire w in Wires)
                ((IAlternativePathesData)w.ClientData).Mate = null;
            foreach (IFLDPart p in Parts)
                ((IAlternativePathesData)p.ClientData).Mate = null;
        }

        private void GenerateError(int uid, BlockLogicError errNr, params object[] errParam)
        {
            Net.NetCheck.GenerateError(uid, errNr, errParam);
        }
        #endregion Private methods

		#region Public methods
		/// <summary>
        /// Check for alternative paths.
        /// </summary>
        /// <param name="languageString">for error parameters, should be an unique string in every language </param>
        /// <returns>true if errors are found</returns>
        public bool RunCheck (string languageString)
        {
            InitNewRun();

            int wireUID1, wireUID2;

            IFLDList<object> wpList = TypedVector<object>.Create();
            // Only elements reachable from this first wire are examined; with no wires the queue
            // stays empty and the check passes.
            IFLDWire startWire = Wires.FirstOrDefault();

            if (startWire != null)
            {
                IAlternativePathesData startWireData = (IAlternativePathesData)startWire.ClientData;

                // The start wire marks itself so that it counts as visited; the result of
                // expanding it is not examined.
                startWireData.Mate = startWire;
                MarkAllParts(startWire, wpList, out wireUID1, out wireUID2);
            }

            while (wpList.Count > 0)
            {
                // Taking from index 0 while the Mark methods append at the end makes the traversal
                // breadth-first.
                object current = wpList[0];
                wpList.RemoveAt(0);

                if (current is IFLDPart)
                {
                    IFLDPart cpart = current as IFLDPart;
                    if (MarkAllWires(cpart, wpList, out wireUID1, out wireUID2))
                    {
                        // A null languageString suppresses the error messages, but the alternative
                        // way is still reported through the return value.
                        if (languageString != null)
                        {
                            GenerateError(wireUID1, BlockLogicError.ALTERNATIVE_WAY, languageString);
                            GenerateError(wireUID2, BlockLogicError.ALTERNATIVE_WAY, languageString);
                        }
                        return true;
                    }
                }
                else if (current is IFLDWire)
                {
                    IFLDWire cwire = current as IFLDWire;
                    if (MarkAllParts(cwire, wpList, out wireUID1, out wireUID2))
                    {
                        if (languageString != null)
                        {
                            GenerateError(wireUID1, BlockLogicError.ALTERNATIVE_WAY, languageString);
                            GenerateError(wireUID2, BlockLogicError.ALTERNATIVE_WAY, languageString);
                        }
                        return true;
                    }
                }
                else if (current != null)
                {
                    // ILLEGAL CASE!!!
                    throw new NetException("Bad object class");
                }
            }
            // The queue ran empty without any marked neighbour outside a parent link, so the
            // reachable part of the net has no alternative way.
            return false;
        }
        #endregion Public methods
	}
}
