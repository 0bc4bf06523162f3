namespace Siemens.Welrator.Lang.FLDiagram.DOL.NetElement
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Siemens.Welrator.Lang.FLDiagram.DOL.AccessHelper;
    using Siemens.Welrator.Lang.FLDiagram.DOL.BuilderHelper;
    using Siemens.Welrator.Lang.FLDiagram.DOL.ClientData;
    using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
    using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.GateInterface;
    using Siemens.Welrator.Lang.FLDiagram.DOL.FldNetUpdate.NetWrapper.Interface;
    using Siemens.Welrator.Lang.FLDiagram.DOL.GateFacade;
    using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization;
    using Siemens.Welrator.Lang.FLDiagram.DOL.TypedLists;
    using Siemens.Welrator.Lang.FLDiagram.DOLInternal.PLCMigration;
    using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
    using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
    using Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram;

    /// <summary>
    /// A box or contact of a network: it holds its connections keyed by pin id, takes its pins from
    /// the family of its gate and its template values from its part attributes. CalcPart, CallPart
    /// and PolymorphicPart derive from it.
    /// </summary>
    internal class Part : NetElement, IFLDPart, VELVOTROMigrationPart, IFLDNetUpdatePart
    {
        private readonly IFLDDictionary<IFLDPartConnectionInternalUId, IFLDPartConnection> m_Connections =
            new TypedHashList<IFLDPartConnectionInternalUId, IFLDPartConnection>();
        private readonly Dictionary<string, string> m_PinConversions = new Dictionary<string, string>();
        private IFLDGate m_Gate;
        private IPartGateFacade m_GateFacade;
        private IFLDPartAccessHelper m_AccessHelper;
        private IFLDPartBuilderHelper m_PartBuilder;
        private IFLDPartClientData m_ClientData;
        private IPartSerializationHelper m_Serialization;

        public Part(int iPart)
            : base(iPart)
        {
        }

        #region IFLDPart properties

        /// <summary>
        /// The index of this part in the parts of its net; -1 while the part is in no net.
        /// </summary>
        public int PartIndexInNetPartsList
        {
            get { return this.Net == null ? -1 : this.Net.Parts.Index(this.UId); }
        }

        public IFLDDictionary<IFLDPartConnectionInternalUId, IFLDPartConnection> Connections
        {
            get { return m_Connections; }
        }

        public bool Single { get; set; }

        public bool NegatedPowerlineContact { get; set; }

        public ILabel FupLabel { get; set; }

        public IPartGateFacade GateFacade
        {
            get { return m_GateFacade ?? (m_GateFacade = new PartGateFacade(this)); }
        }

        public IFLDPartAccessHelper AccessHelper
        {
            get { return m_AccessHelper ?? (m_AccessHelper = new PartAccessHelper(this)); }
        }

        /// <summary>
        /// Kept in the part attributes, so it travels with them on copy and serialisation.
        /// </summary>
        public bool DisableENO
        {
            get { return this.PartAttributes != null && this.PartAttributes.DisableENO; }
            set { this.PartAttributes.DisableENO = value; }
        }

        public virtual string GateName
        {
            get { return m_Gate == null ? null : m_Gate.Name; }
        }

        /// <summary>
        /// The name shown for the part; subclasses name the called block or instruction instead.
        /// </summary>
        public virtual string PartName
        {
            get { return this.GateName; }
        }

        public int CommentId { get; set; }

        public IFLDPartBuilderHelper PartBuilder
        {
            get { return m_PartBuilder ?? (m_PartBuilder = new PartBuilderHelper(this)); }
        }

        public IFLDCallPart AsCallPart
        {
            get { return this as IFLDCallPart; }
        }

        public IFLDInstructionPart AsInstructionPart
        {
            get { return this as IFLDInstructionPart; }
        }

        public IFLDCalcPart AsCalcPart
        {
            get { return this as IFLDCalcPart; }
        }

        public TypeClass SrcType
        {
            get { return this.PartAttributes.SrcType; }
        }

        public TypeClass DestType
        {
            get { return this.PartAttributes.DestType; }
        }

        public int NumberOfTypes
        {
            get { return this.PartAttributes == null ? 0 : this.PartAttributes.NumberOfTypes; }
        }

        public INativeIdent NFGeneratedByContact { get; set; }

        public bool FirstLogicInGenerated { get; set; }

        public virtual IFLDGate Gate
        {
            get { return m_Gate; }
            set { m_Gate = value; }
        }

        public IFLDPartAttributes PartAttributes { get; set; }

        public virtual bool IsCall
        {
            get { return false; }
        }

        public virtual bool IsLREFCall
        {
            get { return false; }
        }

        public IFLDPartClientData ClientData
        {
            get { return m_ClientData ?? (m_ClientData = new PartClientData(this)); }
        }

        /// <summary>
        /// The connections of the part in pin order.
        /// </summary>
        public IList<IExternalPinInstance> FldPins
        {
            get { return m_Connections.Values.Cast<IExternalPinInstance>().ToList(); }
        }

        public IDictionary<string, IExternalPinInstance> PinInstancesByXmlName
        {
            get
            {
                var pins = new Dictionary<string, IExternalPinInstance>();
                foreach (IFLDPartConnection con in m_Connections.Values)
                {
                    if (con.XMLKey != null)
                    {
                        pins[con.XMLKey] = con;
                    }
                }
                return pins;
            }
        }

        public IPartSerializationHelper Serialization
        {
            get { return m_Serialization ?? (m_Serialization = this.GetNewSerializationHelper()); }
        }

        #endregion

        #region IFLDPart methods

        /// <summary>
        /// Creates the serialization helper of this kind of part.
        /// </summary>
        internal virtual PartSerializationHelper GetNewSerializationHelper()
        {
            return new PartSerializationHelper(this);
        }

        public void SetNegated(IFLDPartConnectionInternalUId pid)
        {
            this.PartBuilder.GetOrCreateConnection(pid).Negated = true;
        }

        public void Clear()
        {
            foreach (IFLDPartConnection con in m_Connections.Values.ToArray())
            {
                con.Clear();
            }
            m_Connections.Clear();
            m_PinConversions.Clear();
            this.NFGeneratedByContact = null;
            this.FirstLogicInGenerated = false;
        }

        /// <summary>
        /// A wire counts as compiled once any connection of this part on it is set to generate
        /// nothing more.
        /// </summary>
        public bool AlreadyCompiled(IFLDWire w)
        {
            return m_Connections.Values.Any(c => c.Wire == w && c.GenerateNothing);
        }

        public IFLDPartConnection FirstConnection(TypeClass type)
        {
            return m_Connections.Values.FirstOrDefault(c => c.Pin != null && c.Pin.Type == type);
        }

        public IFLDPartConnection LastConnection(TypeClass type)
        {
            return m_Connections.Values.LastOrDefault(c => c.Pin != null && c.Pin.Type == type);
        }

        public int GetCardinalityTemplateValue(string templateName)
        {
            return this.PartAttributes.GetCardinality(templateName);
        }

        public string GetOperationTemplateValueString(string templateName)
        {
            return this.PartAttributes.GetTemplateValue(TemplateType.Operation, templateName);
        }

        public string GetTypeTemplateValueString(string templateName)
        {
            return this.PartAttributes.GetTemplateValue(TemplateType.Type, templateName);
        }

        public ISplSwType GetTypeTemplateValue(string templateName)
        {
            return this.PartAttributes.GetOperandSoftwareType(templateName);
        }

        public bool TryGetSingleCard(out int card)
        {
            card = 0;
            return this.PartAttributes != null && this.PartAttributes.TryGetSingleCard(out card);
        }

        /// <summary>
        /// The number of input connections, the sons of the part in the tree.
        /// </summary>
        public int NumberOfSons()
        {
            return m_Connections.Values.Count(c => c.Pin != null && c.Pin.IsInDir);
        }

        public virtual void GetFldReferenceFromNode(IFLDNode node)
        {
        }

        /// <summary>
        /// A plain part has no extra output handling; the pin number is returned unchanged.
        /// </summary>
        public virtual int HandleOutputPin(int pinNumber, ref IFLDPartConnection con, IFLDPartConnection lineOutConOfPart)
        {
            return pinNumber;
        }

        public IFLDPartConnection SetConnection(IFLDPartConnectionInternalUId pinIDObj, IFLDWire wire)
        {
            return this.SetConnection(pinIDObj, wire, true);
        }

        public IFLDPartConnection SetConnection(IFLDPartConnectionInternalUId pid, IFLDWire wire, bool bCheckForExistingConnection)
        {
            IFLDPartConnection con = null;
            if (!bCheckForExistingConnection || !m_Connections.TryGetValue(pid, out con))
            {
                con = this.PartBuilder.CreateConnection(pid);
            }
            con.Wire = wire;
            return con;
        }

        public void SaveAttributesInNode(IFLDNode node)
        {
            if (node == null)
            {
                throw new ArgumentNullException("node");
            }
            node.PartAttributes = this.PartAttributes;
        }

        /// <summary>
        /// Remembers the conversion type found for the pin of a connection, keyed by the pin's XML key.
        /// </summary>
        public void StorePinConversion(string ctype, IFLDPartConnection con)
        {
            if (con == null)
            {
                throw new ArgumentNullException("con");
            }
            m_PinConversions[con.XMLKey ?? con.UId.ToString()] = ctype;
        }

        public virtual bool Expand()
        {
            return this.ExpandFromFamily();
        }

        /// <summary>
        /// Creates a connection for every pin of the gate's family; pins with a variable count are
        /// expanded by the gate. Returns true when connections were added.
        /// </summary>
        public virtual bool ExpandFromFamily()
        {
            int before = m_Connections.Count;
            IFLDPartConnection c = null;
            foreach (IFLDPinInstance pin in this.GateFacade.FamilyFacade.GetPins().Values)
            {
                if (pin.Card == Cardinality.ZeroOrMany || pin.Card == Cardinality.OneOrMany || pin.Card == Cardinality.TwoOrMany)
                {
                    c = this.Gate.ExpandManyPins(this, c, pin);
                }
                else if (!m_Connections.ContainsKey(pin.UId))
                {
                    c = this.PartBuilder.CreateConnection(pin.UId);
                    c.Set(this, pin);
                }
            }
            return m_Connections.Count > before;
        }

        public IFLDPartConnection ExpandZeroOrManyZeroBased(IFLDPartConnection c, IFLDPinInstance pin)
        {
            return this.ExpandZeroOrManyFromBase(c, pin, 0);
        }

        public IFLDPartConnection ExpandZeroOrManyOneBased(IFLDPartConnection c, IFLDPinInstance p)
        {
            return this.ExpandZeroOrManyFromBase(c, p, 1);
        }

        /// <summary>
        /// Creates one numbered connection per instance the cardinality of the pin asks for,
        /// numbered from baseNum on.
        /// </summary>
        public virtual IFLDPartConnection ExpandZeroOrManyFromBase(IFLDPartConnection c, IFLDPinInstance pin, int baseNum)
        {
            int card = this.GateFacade.GetCardForPin(pin);
            for (int i = 0; i < card; ++i)
            {
                var pid = new NumberedPinID(pin.UId.Name, i + baseNum);
                if (!m_Connections.TryGetValue(pid, out c))
                {
                    c = this.PartBuilder.CreateConnection(pid);
                }
                c.Set(this, pin);
            }
            return c;
        }

        /// <summary>
        /// True when an operand wired to the part is addressed with a variable index.
        /// </summary>
        public bool HasVariableIndexOperand()
        {
            return m_Connections.Values
                .Where(c => c.Wire != null)
                .SelectMany(c => c.Wire.Connections.Select(w => w.AsReference))
                .Select(r => r == null ? null : r.Ident as ISimaticStorage)
                .Any(s => s != null && s.BaseAccessObjects != null && s.BaseAccessObjects.Any(b => b.RefIdIndices != null));
        }

        /// <summary>
        /// Asks the gate whether it knows the template name.
        /// </summary>
        public virtual bool SupportsTemplateName(TemplateType type, string templateName)
        {
            return this.Gate != null && this.Gate.SupportsTemplateName(type, templateName);
        }

        /// <summary>
        /// Generates the code of the output connection of the part through its gate.
        /// </summary>
        public virtual void Generate(IFLDPlusFragment frag)
        {
            if (frag == null)
            {
                throw new ArgumentNullException("frag");
            }
            IFLDPartConnection con;
            if (this.AccessHelper.TryGetLineOutConnection(out con))
            {
                this.Gate.GenerateConnection(con, frag);
            }
        }

        #endregion

        #region IGenerate

        public int Depth { get; set; }

        public bool Visited { get; set; }

        public IFLDList<IGenerate> Delays { get; set; } = TypedVector<IGenerate>.Create();

        /// <summary>
        /// The depth of the part: the number of parts feeding its inputs that are not yet in
        /// genList (null: nothing generated yet).
        /// </summary>
        public int Dependencies(IFLDList<IGenerate> genList)
        {
            int depth = 0;
            foreach (IFLDPartConnection con in m_Connections.Values)
            {
                if (con.Pin == null || !con.Pin.IsInDir || con.Wire == null)
                {
                    continue;
                }
                foreach (IFLDWireConnection wc in con.Wire.Connections)
                {
                    IFLDPartConnection source = wc.AsPartConnection;
                    if (source != null && source.Part != null && source.Part != this && source.Pin != null && !source.Pin.IsInDir
                        && (genList == null || !genList.Contains(source.Part)))
                    {
                        ++depth;
                    }
                }
            }
            this.Depth = depth;
            return depth;
        }

        #endregion

        #region VELVOTROMigrationPart and IFLDNetUpdatePart

        GateType VELVOTROMigrationPart.GateType
        {
            get { return this.Net.AccessHelper.GateTypeMapper.GetGateType(this.Gate.Type); }
        }

        VELVOTROMigrationPartAccessHelper VELVOTROMigrationPart.AccessHelper
        {
            get { return (VELVOTROMigrationPartAccessHelper)this.AccessHelper; }
        }

        IEnumerable<VELVOTROMigrationPartConnection> VELVOTROMigrationPart.Connections
        {
            get { return m_Connections.Values.Cast<VELVOTROMigrationPartConnection>(); }
        }

        void VELVOTROMigrationPart.SetTemplateValue(TemplateType ttype, string templateName, string templateValue)
        {
            this.PartBuilder.SetTemplateValue(ttype, templateName, templateValue);
        }

        void VELVOTROMigrationPart.MovePartToIndexInPartsList(int index)
        {
            // This reorders the part within the net's parts list. It does not change its
            // connections.
            this.Net.Parts.MoveElementToIndex(index, this);
        }

        IFLDNetUpdatePartAccessHelper IFLDNetUpdatePart.AccessHelper
        {
            get { return (IFLDNetUpdatePartAccessHelper)this.AccessHelper; }
        }

        IFLDNetUpdatePartBuilderHelper IFLDNetUpdatePart.PartBuilder
        {
            get { return (IFLDNetUpdatePartBuilderHelper)this.PartBuilder; }
        }

        #endregion
    }
}
