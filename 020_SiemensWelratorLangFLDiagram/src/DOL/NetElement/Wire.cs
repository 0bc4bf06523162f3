using System;
using System.Diagnostics;
using System.Collections.Generic;
using System.Text;

using Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram;
using Siemens.Welrator.Lang.FLDiagram.DOLInternal.PLCMigration;
using Siemens.Welrator.Lang.FLDiagram.DebugInfo;

using Siemens.Welrator.Lang.FLDiagram.DOL.CompilerSettings;
using Siemens.Welrator.Lang.FLDiagram.DOL.Graph;
using Siemens.Welrator.Lang.FLDiagram.DOL.TypedLists;
using Siemens.Welrator.Lang.FLDiagram.DOL.Fragment;
using Siemens.Welrator.Lang.FLDiagram.DOL.BuilderHelper;
using Siemens.Welrator.Lang.FLDiagram.DOL.AccessHelper;

using Siemens.Welrator.Lang.FLDiagram.DOL.FldNetUpdate.NetWrapper.Interface;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.NetElement
{
    /// <summary>
    /// Class describing networks wire
    /// </summary>
    [DebuggerDisplay("Wire {UId}")]
    internal class Wire: NetElement, IFLDWire, INetDebugInformationProvider, IGenerate, VELVOTROMigrationWire, IWireForGraph, IFLDNetUpdateWire
    {
        #region Fields

        /// <summary>
        /// One slot per fragment type, indexed by the integer value of FragmentType; sized to
        /// FragmentType.LastType in the constructor and in Clear.
        /// </summary>
        CodeFragment[] m_Fragments;
        WireAccessHelper m_AccessHelper;
        WireBuilderHelper m_WireBuilder;
        IFLDWireClientData m_ClientData;

        /// <summary>
        /// Gets the access helper of the wire
        /// </summary>
        public IFLDWireAccessHelper AccessHelper
        {
            get
            {
                // The helper is created on first access and kept for the life of the wire, so
                // every caller shares one instance.
                if (m_AccessHelper == null)
                {
                    m_AccessHelper = new WireAccessHelper(this);
                }
                return m_AccessHelper;
            }
        }

        /// <summary>
        /// Gets the wire client data
        /// </summary>
        /// <remarks>Note: for object instance validity use ClearForModelSelectorUpdate on FixedKeyTypedList of wires</remarks>
        /// <returns>Client data for wire</returns>
        public IFLDWireClientData ClientData
        {
            get
            {
                // Created on first use. Clear resets the reference and short flag on this same
                // object rather than replacing it.
                if (m_ClientData == null)
                {
                    m_ClientData = new Siemens.Welrator.Lang.FLDiagram.DOL.ClientData.WireClientData(this);
                }
                return m_ClientData;
            }
        }

        /// <summary>
        /// Gets the builder helper of the wire
        /// </summary>
        public IFLDWireBuilderHelper WireBuilder
        {
            get
            {
                if (m_WireBuilder == null)
                {
                    m_WireBuilder = new WireBuilderHelper(this);
                }
                return m_WireBuilder;
            }
        }

        /// <summary>
        /// Gets or sets the comment id of the wire
        /// </summary>
        public int CommentId
        {
            get;
            set;
        }

        /// <summary>
        /// Gets the part connected at the first position of the wire
        /// </summary>
        private IFLDPart LeftPart
        {
            get
            {
                // Only a part connection at position 0 counts. An operand or reference there
                // yields null, and LeftPartIndex then reports -1.
                if (Connections[0] is IFLDPartConnection)
                {
                    return Connections[0].AsPartConnection.Part;
                }
                return null;
            }
        }

        /// <summary>
        /// Gets the index of the left part in the parts list of the net; -1 if there is none
        /// </summary>
        public int LeftPartIndex
        {
            get
            {
                IFLDPart part = LeftPart;
                if (part != null)
                {
                    return part.PartIndexInNetPartsList;
                }
                return -1;
            }
        }

        /// <summary>
        /// Gets or sets whether the wire is a powerline
        /// </summary>
        public bool Powerline
        {
            get;
            set;
        }

        /// <summary>
        /// Gets the connection at the given index; null if the index is out of range
        /// </summary>
        /// <param name="index">The index of the connection</param>
        public IFLDWireConnection this[int index]
        {
            get
            {
                // Out-of-range indices, including negative ones, return null instead of throwing,
                // unlike direct access through Connections.
                if (Connections.Count > index && index >= 0)
                {
                    return Connections[index];
                }
                return null;
            }
        }

        /// <summary>
        /// Gets the connections of the wire
        /// </summary>
        public IFLDList<IFLDWireConnection> Connections
        {
            get;
        }

        /// <summary>
        /// Gets the number of open branches connected to the wire
        /// </summary>
        public int CountOpenbranches
        {
            get
            {
                int count = 0;
                // The loop bound comes from AccessHelper.ConnectionCount while the items come from
                // Connections, so both must describe the same list.
                for (int i = 0; i < this.AccessHelper.ConnectionCount; i++)
                {
                    // Only part connections whose pin name is PinNames.OpenBranch are counted.
                    // References never add to the count.
                    if (Connections[i] is IFLDPartConnection &&
                        Connections[i].AsPartConnection.UId.Name == PinNames.OpenBranch)
                    {
                        count++;
                    }
                }
                return count;
            }
        }

        /// <summary>
        /// Gets or sets the depth of the wire
        /// </summary>
        public int Depth
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets whether the wire has been visited
        /// </summary>
        public bool Visited
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the delayed generators of the wire
        /// </summary>
        public IFLDList<IGenerate> Delays
        {
            get;
            set;
        }

        #endregion

        #region Methods
        /// <summary>
        /// Creates a wire with the given key
        /// </summary>
        /// <param name="key">The key of the wire</param>
        public Wire(int key)
        {
            UId = key;
            // Connections and Delays are created here and never set to null by this class, so
            // later code reads them without null checks.
            Connections = TypedVector<IFLDWireConnection>.Create();
            Delays = TypedVector<IGenerate>.Create();
            // Fragment slots start empty. Generate fills only the Awl slot.
            m_Fragments = new CodeFragment[(int)FragmentType.LastType];
        }

        /// <summary>
        /// Returns a string description of the wire.
        /// </summary>
        /// <returns>The description of the wire</returns>
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder("");
            sb.Append("UId = " + UId.ToString());
            if (Powerline)
            {
                sb.Append(", ");
                sb.Append("Powerline ");
            }
            sb.Append(", ");
            // The null guards cover the case where Connections is unset. They print a count of 0
            // rather than failing.
            sb.Append("Connections = " + (Connections != null ? Connections.Count.ToString() : "0"));
            if (Connections != null)
            {
                sb.Append(" {");
                for (int i = 0; i < Connections.Count; i++)
                {
                    if (i != 0)
                    {
                        sb.Append(", ");
                    }
                    // Only part connections and references add an id. Any other connection kind
                    // still adds a separator, but no text.
                    if (Connections[i] is IFLDPartConnection)
                    {
                        sb.Append(((IFLDPartConnection)Connections[i]).UId.ToString());
                    }
                    else if (Connections[i] is IFLDReference)
                    {
                        sb.Append(((IFLDReference)Connections[i]).UId.ToString());
                    }
                }
                sb.Append("}");
            }
            sb.Append(", ");
            sb.Append("{" + this.GetType().ToString() + "}");
            return sb.ToString();
        }

        /// <summary>
        /// Adds a part and its pin to the wire
        /// </summary>
        /// <param name="p">The part to add</param>
        /// <param name="pid">The pin id of the part</param>
        /// <param name="bCheckForExistingConnection">Description</param>
        /// <returns>True in case of success; otherwise false</returns>
        public bool AddPart(IFLDPart p, IFLDPartConnectionInternalUId pid, bool bCheckForExistingConnection = true)
        {
            bool bret = true;
            // The part creates the connection and binds it to this wire. It is added to
            // Connections only if it comes back non-null, so a refused pin leaves the wire
            // unchanged.
            IFLDPartConnection pc = p.SetConnection(pid, this, bCheckForExistingConnection);
            if (pc != null)
            {
                Connections.Add(pc);
            }
            else
            {
                bret = false;
            }

            return bret;
        }

        /// <summary>
        /// Gets the reference that is connected to this wire.
        /// <para>If there is no reference connected to the wire null will be returned.</para>
        /// </summary>
        /// <returns>A reference</returns>
        public IFLDReference GetReference()
        {
            IFLDReference reference = null;

            // With three or more connections, only position 0 is checked for a reference. With
            // exactly two, either end may hold it. With fewer than two, the result is always null.
            if (this.AccessHelper.ConnectionCount > 2)
            {
                // Check first position
                reference = Connections[0] as IFLDReference;
            }
            else if (this.AccessHelper.ConnectionCount == 2)
            {
                // Check first then second position
                reference = Connections[0] as IFLDReference;
                if (reference == null)
                {
                    reference = Connections[1] as IFLDReference;
                }
            }

            return reference;
        }

        /// <summary>
        /// Clear the wire
        /// </summary>
        public void Clear()
        {
            // Resets per-compilation state: reference, short flag, delays, depth, visit mark and
            // code fragments. The connection list itself is kept.
            ((PlusGenerator.IPlusGeneratorWireData)ClientData).Reference = null;
            ((PlusGenerator.IPlusGeneratorWireData)ClientData).Short = false;
            Delays.Clear();
            Depth = 0;
            Visited = false;

            // Fragments are replaced by a new empty array rather than cleared in place, so arrays
            // already handed out keep their old contents.
            if (m_Fragments != null)
            {
                m_Fragments = new CodeFragment[(int)FragmentType.LastType];
            }

            // Each part connection resets its own state too. References in the list are left as
            // they are.
            for (int i = 0; i < Connections.Count; i++)
            {
                if (Connections[i] is IFLDPartConnection)
                {
                    Connections[i].AsPartConnection.Clear();
                }
            }
        }

        /// <summary>
        /// Checks the wire against a given list of generators.
        /// <para>Returns true if the part at the first connection is not contained in the list.</para>
        /// </summary>
        /// <param name="genList">The list of generators to check the wire against</param>
        /// <returns>True if the first connected part is not in the list; otherwise false</returns>
        public bool IsDependOn(IFLDList<IGenerate> genList)
        {
            // A wire that carries an operand, or that is a powerline, never depends on another
            // generator.
            if (((PlusGenerator.IPlusGeneratorWireData)ClientData).HasOperand || Powerline)
            {
                return false;
            }

            // Connections[0] is read directly, so this assumes the wire has at least one
            // connection.
            IFLDWireConnection connection = Connections[0];
            if (connection == null)
            {
                return false;
            }

            if (!(connection is IFLDPartConnection))
            {
                return false;
            }

            // A null list counts as not containing the part, so the result is then true for any
            // part-driven wire.
            if (genList == null || !genList.Contains(
                (connection as IFLDPartConnection).Part))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Returns true if this wire is a short circuit wire
        /// Short circuit wire = connected to two power sources = connected to two out param pins
        /// </summary>
        /// <returns>True if this wire is a short circuit wire</returns>
        public bool IsShortCircuitWire()
        {
            int iPowerSources = 0;

            // Pins that are null are skipped. Only output pins count as sources, so a wire driven
            // by one output and read by any number of inputs is not a short.
            List<IFLDPartConnection> partConnections = new List<IFLDPartConnection>(AccessHelper.GetPartConnections());
            foreach (IFLDPartConnection pc in partConnections)
            {
                if (pc.Pin != null && pc.Pin.Dir == PinDirection.Output)
                {
                    iPowerSources++;
                }
            }

            // Example: two part outputs on the same wire give iPowerSources = 2, so the wire is
            // reported as a short circuit.
            if (iPowerSources > 1)
            {
                return true; // short circuit wire
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Gets the part referenced by a given part connection.
        /// <para>That means the part containing the connection.</para>
        /// </summary>
        /// <param name="pid">The part connection to get the part of</param>
        /// <returns>The part containing the given part connection</returns>
        public IFLDPart GetPart(IFLDPartConnectionInternalUId pid)
        {
            IFLDPart n = null;
            IFLDPartConnection pc = GetConnection(pid);
            if (pc != null)
            {
                n = pc.Part;
            }
            return n;
        }

        /// <summary>
        /// Returns the counterpart of a part connection in the wire
        /// </summary>
        /// <param name="pin">The part connection to get the counterpart from</param>
        /// <returns>The counterpart of the given part connection</returns>
        private IFLDPartConnection GetConnection(IFLDPartConnectionInternalUId pin)
        {
            foreach (IFLDWireConnection wc in Connections)
            {
                // Non-part connections give null here and are skipped. The first pin whose UId
                // equals the given id wins.
                IFLDPartConnection pc = wc.AsPartConnection;
                if (pc != null)
                {
                    if (pc.Pin.UId.Equals(pin))
                    {
                        return pc;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Generates code for a wire of the given FLD fragment.
        /// </summary>
        /// <param name="frag">The FLD fragment to generate code for</param>
        public void Generate(IFLDPlusFragment frag)
        {
            // Code is emitted only for the MC7 target. For every other target this method adds
            // nothing to the net.
            TargetType currTargetType = CompilerSettingsFLD.GetTargetType(Net);
            if (currTargetType == TargetType.MC7)
            {
                AwlFragment afrag = new AwlFragment(Net.Dependency.CompileUnit.GetAwlCompiler(), Net);
                // The fragment is stored in the Awl slot before it generates, so it stays
                // reachable from the wire after this call.
                m_Fragments[(int)FragmentType.Awl] = afrag;
                afrag.GenerateIdentityWire(this);

                // The identity-wire statements are appended, in order, to the end of the net's
                // statement list.
                for (int i = 0; i < afrag.StatementCount; i++)
                {
                    Net.Statements.Add(afrag.GetStatement(i));
                }
            }

            return;
        }

        /// <summary>
        /// Checks if generation and optimization are still possible
        /// </summary>
        /// <param name="genList">List of generators</param>
        /// <returns>Possibility of generation and optimization</returns>
        public int Dependencies(IFLDList<IGenerate> genList)
        {
            int ret = 0;
            return ret;
        }

        #region VELVOTROMigrationWire Members
        bool VELVOTROMigrationWire.IsPowerline
        {
            get
            {
                return Powerline;
            }
            set
            {
                Powerline = value;
            }
        }

        /// <summary>
        /// The connection count of the wire
        /// </summary>
        int VELVOTROMigrationWire.ConnectionCount
        {
            get
            {
                return this.AccessHelper.ConnectionCount;
            }
        }

        VELVOTROMigrationWireAccessHelper VELVOTROMigrationWire.WireAccessHelper
        {
            get
            {
                return (VELVOTROMigrationWireAccessHelper)AccessHelper;
            }
        }
        /// <summary>
        /// A null reference is rejected up front. Otherwise it is always appended at the end and
        /// true is returned.
        /// </summary>
        bool VELVOTROMigrationWire.AddOperand(VELVOTROMigrationReference reference)
        {
            if (reference == null)
            {
                throw new ArgumentNullException("reference");
            }
            WireBuilder.AddConnection((IFLDWireConnection)reference, ElementAddMode.Append, -1);
            return true;
        }

        bool VELVOTROMigrationWire.AddConnection(VELVOTROMigrationPartConnection partConnection)
        {
            if (partConnection == null)
            {
                throw new ArgumentNullException("partConnection");
            }
            WireBuilder.AddConnection((IFLDWireConnection)partConnection, ElementAddMode.Append, -1);
            return true;
        }

        bool VELVOTROMigrationWire.InsertConnection(int index, VELVOTROMigrationWireConnection partConnection)
        {
            if(partConnection == null)
            {
                throw new ArgumentNullException("partConnection");
            }

            // Accepts indexes from 0 to ConnectionCount + 1 inclusive. Anything outside that range
            // throws before the builder is called.
            if (index < 0 || index > this.AccessHelper.ConnectionCount + 1)
            {
                throw new InvalidOperationException("index out of range");
            }

            WireBuilder.AddConnection((IFLDWireConnection)partConnection, ElementAddMode.Insert, index);
            return true;
        }


        void VELVOTROMigrationWire.RemoveConnection(VELVOTROMigrationWireConnection connection)
        {
            if (connection == null)
            {
                throw new ArgumentNullException("connection");
            }
            // Removal goes through the builder, the same path that additions take.
            WireBuilder.Remove((IFLDWireConnection)connection);
        }

        void VELVOTROMigrationWire.MoveWireToIndexInWiresList(int index)
        {
            // This reorders the wire within the net's wires list. It does not change its
            // connections.
            this.Net.Wires.MoveElementToIndex(index, this);
        }

        int VELVOTROMigrationWire.UId
        {
            get
            {
                return this.UId;
            }
        }

        VELVOTROMigrationLayer VELVOTROMigrationWire.Layer
        {
            get { return (Siemens.Welrator.Lang.FLDiagram.DOLInternal.PLCMigration.VELVOTROMigrationLayer)this.Layer; }
        }
        #endregion

        #region IWireForGraph Members

        IEnumerable<IWireConnectionForGraph> IWireForGraph.Connections
        {
            get
            {
                // The connections are taken from the access helper and yielded lazily, so the
                // sequence reflects the wire's state when it is enumerated.
                foreach (IFLDWireConnection connection in AccessHelper.GetConnections())
                {
                    yield return (Siemens.Welrator.Lang.FLDiagram.DOL.Graph.IWireConnectionForGraph)connection;
                }
            }
        }

        IEnumerable<IReferenceForGraph> IWireForGraph.GetReferencesFromConnections()
        {
            foreach (IFLDReference reference in AccessHelper.GetReferences())
            {
                yield return (Siemens.Welrator.Lang.FLDiagram.DOL.Graph.IReferenceForGraph)reference;
            }
        }

        #endregion

        #region IFLDNetUpdateWire implementations

        IFLDNetUpdateWireAccessHelper IFLDNetUpdateWire.AccessHelper
        {
            get { return (Siemens.Welrator.Lang.FLDiagram.DOL.FldNetUpdate.NetWrapper.Interface.IFLDNetUpdateWireAccessHelper)this.AccessHelper; }
        }

        IFLDNetUpdateWireBuilderHelper IFLDNetUpdateWire.WireBuilder
        {
            get
            {
                return (Siemens.Welrator.Lang.FLDiagram.DOL.FldNetUpdate.NetWrapper.Interface.IFLDNetUpdateWireBuilderHelper)WireBuilder;
            }
        }

        #endregion
        #endregion
    }
}
