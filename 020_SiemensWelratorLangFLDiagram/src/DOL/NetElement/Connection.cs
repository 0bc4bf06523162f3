/*
 * Represents one pin of a part in a diagram net, together with the wire attached to it, and
 * exposes that same object through the graph, net-update, migration and code-generation
 * interfaces. The XML key, client data, builder helper and access helper are all created the first
 * time they are read. Generate checks the pin, the wire, GenerateNothing and the wire's layer,
 * then hands off by compiler target type. GenerateAwl fills fragment slot 0 through
 * Pin.GenerateArray[0], and GeneratePlus fills slot 1 through Pin.GenerateArray[1]. Part and Pin
 * must be assigned, by the pin-and-part constructor or by Set, before most members run, because
 * those members dereference them without checks.
 */
namespace Siemens.Welrator.Lang.FLDiagram.DOL.NetElement
{
	using System;
	using System.Collections.Generic;			// List<>
	using System.Linq;
	using Siemens.Welrator.Lang.FLDiagram.DOL.Fragment;
	using Siemens.Welrator.Lang.FLDiagram.DOL.TypedLists;
	using Siemens.Welrator.Lang.FLDiagram.DOL.Graph;
	using Siemens.Welrator.Lang.FLDiagram.DOL.PlusGenerator;
	using Siemens.Welrator.Lang.FLDiagram.DOL.CompilerSettings;
	using Siemens.Welrator.Lang.FLDiagram.DOL.Gates;
	using Siemens.Welrator.Lang.FLDiagram.DOL.Gates.CoilGates;

    using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
	using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
	using Siemens.Welrator.Lang.IdentManager.DOLExternal;
	using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
	
	using Siemens.Welrator.Lang.FLDiagram.DOLInternal;
	using Siemens.Welrator.Lang.FLDiagram.DOLInternal.PLCMigration;  //  VELVOTROMigrationPartConnection, VELVOTROMigrationReference
	using Siemens.Welrator.Lang.FLDiagram.DOLInternal.PLCMigration.Instance; // VELVOTROMigrationDNTest...
	using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
	using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.GateInterface;
	using Siemens.Welrator.Lang.Types.DOLExternal;
	using Siemens.Welrator.Lang.FLDiagram.DOL.FldNetUpdate.NetWrapper.Interface;
	using Siemens.Welrator.Lang.FLDiagram.DOL.FldNetUpdate.CREFAndLREFUpdate;
	using Siemens.Welrator.Lang.FLDiagram.DOL.BuilderHelper;
	using Siemens.Welrator.Lang.FLDiagram.DOL.AccessHelper;
	using Siemens.Welrator.Lang.FLDiagram.DOL.ClientData;		// ConnectionClientData

	using Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram;

	/// <summary>
	/// Implements the migration, graph, net-update and cleanup interfaces on one object; the
	/// AsPartConnection and AsReference members and the explicit implementations return this object
	/// or casts of its properties.
	/// </summary>
	internal class Connection:	VELVOTROMigrationPartConnection
								, VELVOTROMigrationWireConnection
								, IExternalPinInstance, IPartConnectionForGraph, IWireConnectionForGraph
								, IFLDNetUpdatePartConnection, IFLDNetUpdateWireConnection
								// cleanup interfaces 
								, IFLDPartConnection
								, IFLDWireConnection
								, IHasKey<IFLDPartConnectionInternalUId>
	{
		/// <summary>
		/// Cache for the XMLKey getter, which fills it; the copy constructor copies it as is.
		/// </summary>
		private String m_XMLKey;
		/// <summary>
		/// Three fragment slots: GenerateAwl writes index 0 and GeneratePlus writes index 1. The
		/// array is null after the parameterless constructor.
		/// </summary>
		private IFLDCodeFragment[] m_Fragments;
		/// <summary>
		/// Created lazily by ClientData; Clear and the copy constructor reach it only through that
		/// getter.
		/// </summary>
		private ConnectionClientData m_ClientData;
		private IFLDPartConnectionBuilderHelper m_ConnectionBuilder;
		private IFLDPartConnectionAccessHelper m_AccessHelper;

		public String XMLKey	 
		{
			get{
				// The key is worked out again on every read while it is null, empty or whitespace,
				// so a gate that returns an empty name is asked again the next time.
				if (string.IsNullOrWhiteSpace(m_XMLKey))
				{
					// With a part, the key is the gate's XML parameter name for this UId, and it
					// stays null if the part has no gate. Without a part, only a CheckMinLen pin
					// gets a key (its UId text); every other partless connection returns null.
					if (Part != null)
					{
						IFLDGate gate = Part.Gate ;
						if ( gate != null )
							m_XMLKey = gate.GetXMLParameterName(UId);
					}
					else
					{
						if ( UId.Name == PinNames.CheckMinLen) //50)
						{
							// for  Chull / GetLen pin currently PinID is used as KEY..
							m_XMLKey =  UId.ToString();
						}
					}
				}
				return m_XMLKey;
			}
		}

		public Int32 CommentId { get; set; }

		/// <summary>
		/// Reference to Key of parameter connection (for reuse - to map parameter connections of copied/cloned parts to the  parameter connections of the orginaly part)
		/// </summary>

		public IFLDPartConnectionInternalUId UId { get; }

		/// <summary>
		/// Set assigns this from the pin cardinality, true only for ZeroOrOne or ZeroOrMany.
		/// </summary>
		public Boolean Optional{get;set;}
		public IFLDPart Part { get; private set;}
		public IFLDPinInstance Pin { get; private set;}
		/// <summary>
		/// Returns this object, typed as IExternalPinInstance.
		/// </summary>
		public IExternalPinInstance FldPin { get{ return this; } }                                         // for Interface purpose (Type)

		// --- Logic of circuit
		public IFLDReference NegatedReference{get; set;}
		
		// --- Interface IFLDPinInstance ---
		// --- Interface ICodeElement ---
		public String Name					{ get { return XMLKey;	} }                                      // IExternalPinInstance
		/// <summary>
		/// The result is 1 unless the pin names a cardinality template, in which case the part
		/// supplies the template's value.
		/// </summary>
		public Int32 Cardinality 			{ get
		                          			  {
		                          			  	int value = 1; 	                                             // default got single cardinality
		                          			  	String templateName = Pin.TemplateReferenceCardinality;
		                          			  	if ( templateName != null )
		                          			  		value = Part.GetCardinalityTemplateValue(templateName);
		                          			  	return value;
		                          			  }
		}
		/// <summary>
		/// The type is chosen in three steps, each overriding the one before it. It starts as the
		/// pin's fixed type. If the pin names a type template, the part's template value replaces
		/// it. For the Result pin of a max-length gate, it becomes the gate's formal output type
		/// for the part's source type.
		/// </summary>
		public ISplSwType 		Type		{get
		                          			 { 
		                          			 	// 1st: A) Check if actual type is set *OR* B) Check there is a template type for template name
		                          				ISplSwType splSwType = Pin.FixedType;         
		                          				String templateName = Pin.TemplateReferenceType;
		                          				if ( !String.IsNullOrEmpty(templateName) )
		                          					splSwType = Part.GetTypeTemplateValue(templateName);
		                          				// special handling of EQ/MAX4 OUT1 => for correct DWord / DInt conversion
		                          				if( Part.Gate is IFLDMaxLenGate && Pin.UId.Name ==  PinNames.Result) //2
		                          				{
		                          					// The formal output TypeClass depends on
		                          					// Part.SrcType; the net's operand type converter
		                          					// turns it into an ISplSwType, using the TypeClass
		                          					// name as the type text.
		                          					TypeClass tc = ((IFLDMaxLenGate)Part.Gate).FormalOutputType(Part.SrcType);
		                          					splSwType = Net.Dependency.OperandTypeConverter.GetSplType(tc, 0, tc.ToString());
		                          				}
		                          				return splSwType;
		                          			 }
		}
		/// <summary>
		/// Only switch gates yield a value: the upper-cased XML key is looked up among the part's
		/// ELAType template values. Every other gate type returns null.
		/// </summary>
		public String Operation				{get{ 
												string result = null;
                                                string searchStr = (Part.GateFacade.GateType == GateTypeInternal.SwitchGate) ?
												                   XMLKey.ToUpperInvariant() // trick for case sensitive search for "CV"
												                   :
                                                                   null;
												if ( searchStr != null)
												   result = Part.PartAttributes.GetTemplateValue(TemplateType.ELAType, searchStr);
												return result;
											}
		}
		
		// --- Interface IFLDPinInstance ---
		public IFLDNet Net							{ get
		                          					  {
		                          					  	// Null for a connection with no part, such as an
		                          					  	// open branch.
		                          					  	return Part == null ?  null : Part.Net;
		                          					  }
		}
		public Boolean Negated						{get;set;}
		public IFLDWire Wire{get;set;}
		public Boolean GenerateNothing {get;set;}
		
		/// <summary>
		/// True only when neither Part nor Pin is set, which is the state left by the key-only and
		/// parameterless constructors.
		/// </summary>
		public Boolean IsOpenBranch			        { get { return Part == null && Pin == null; } }
		// new Connection Element
		public IFLDConnectionClientData ClientData
		{
			get
			{
				// Created on first access and then reused for the object's lifetime; Clear and the
				// copy constructor cast it to IPlusGeneratorConnectionData.
				if (m_ClientData == null)
				{
					m_ClientData = new ConnectionClientData(this);
				}
				return m_ClientData;
			}
		}
		public IFLDPartConnectionBuilderHelper ConnectionBuilder
		{
			get
			{
				if (m_ConnectionBuilder == null)
				{
					m_ConnectionBuilder = new Siemens.Welrator.Lang.FLDiagram.DOL.BuilderHelper.PartConnectionBuilderHelper(this);
				}
				return m_ConnectionBuilder;
			}
		}
		public IFLDPartConnectionAccessHelper AccessHelper
		{
			get
			{
				if (m_AccessHelper == null)
				{
					m_AccessHelper = new PartConnectionAccessHelper(this);
				}
				return m_AccessHelper;
			}
		}
		public IFLDPartConnection AsPartConnection
		{
		    get
		    {
		        return this;
		    }
		}
		VELVOTROMigrationPartConnection VELVOTROMigrationWireConnection.AsPartConnection
		{
		    get
		    {
		        return this;
		    }
		}
		/// <summary>
		/// The 'as' cast yields null when the runtime object does not implement IFLDReference.
		/// </summary>
		public IFLDReference AsReference
		{
		    get
		    {
		        return (this as IFLDReference);
		    }
		}
		VELVOTROMigrationReference VELVOTROMigrationWireConnection.AsReference
		{
		    get
		    {
		        return (this as VELVOTROMigrationReference);
		    }
		}	

		/// <summary>
		/// For example: "Key = K, Negated = True, Part UId = P, PartIndexInPartsList = 3, {type
		/// name}". The Negated part appears only when it is true, and the part details appear only
		/// when a part is set.
		/// </summary>
		public override string ToString()
		{
			return String.Format("Key = {0}{1}{2}, {{{3}}}",
			                     UId, Negated?(string.Format(", Negated = {0}", Negated)):(string.Empty),
			                     Part == null ? string.Empty : ", Part UId = " + Part.UId.ToString() + ", PartIndexInPartsList = " + Part.PartIndexInNetPartsList.ToString(),  GetType().ToString());
		}

        /// <summary>
        /// A new connection starts out visible; the copy constructor copies the flag.
        /// </summary>
        public Boolean Visible { get; set; } = true;

		#region ---------------- cTc----------------

		// 1st constructor (used by Graph)
		public Connection(IFLDPartConnectionInternalUId key)
		{
			// No pin or part is set yet, so IsOpenBranch is true until Set is called.
			this.UId = key;
			m_Fragments = new CodeFragment[3];
		}

		// 2nd constructor (used by Gate when creating Connection)
		public Connection(IFLDPartConnectionInternalUId key, IFLDPinInstance pin, IFLDPart part) : this(key)
		{
			// This constructor sets Pin and Part directly and, unlike Set, leaves Optional at
			// false.
			Pin = pin;
			Part = part;
		}

		// used by Clone
		public Connection(Connection con, PinID key) : this(con)
		{
			// Copies everything from the source and then replaces only the key with the given
			// PinID.
			this.UId = key;
		}

		// used by Clone
		public Connection(Connection con)
		{
			// Copies the model references and flags; Part, Pin and Wire are shared with the
			// source, not duplicated.
			if (con == null)
				throw new ArgumentNullException("con");

			UId = con.UId;
			m_XMLKey = con.m_XMLKey;
			Part = con.Part;
			Pin = con.Pin;
			Wire = con.Wire;
			Visible = con.Visible;
			
			Negated = con.Negated;
			Optional = con.Optional;
			GenerateNothing = con.GenerateNothing;

			// Array copying failed because Pin.GenerateArray[0], ... are calculated in
			// constructor of gate
			m_Fragments = con.m_Fragments;

			Visible = con.Visible;
			CommentId = con.CommentId;

			// logic of circuit
			NegatedReference = con.NegatedReference;
			
			// cleanup int. structure - new Connection Element
			((IPlusGeneratorConnectionData)ClientData).Commutative = ((IPlusGeneratorConnectionData)con.ClientData).Commutative;
			((IPlusGeneratorConnectionData)ClientData).Split = ((IPlusGeneratorConnectionData)con.ClientData).Split;
		}
		// --- constructor will be called when Gate is created (But the other constructor is used when Graph is created)
		// uses alread set model properties: Part, Pin
		public Connection()
		{
			// Leaves the key and the fragment array null; Set supplies Part and Pin afterwards.
			UId = null;
			m_Fragments = null;
		}
		/// <summary>
		/// called from Part when Part is created and this connection is assigned to Pin
		/// </summary>
		public void Set(IFLDPart part, IFLDPinInstance pin)
		{
			if (part == null)
				throw new ArgumentNullException("part");
			if (pin == null)
				throw new ArgumentNullException("pin");

			Part = part;
			Pin = pin;
			// For example, a pin with Cardinality.ZeroOrMany makes the connection optional, while
			// any other cardinality makes it required.
			Optional = (pin.Card == Siemens.Welrator.Lang.FLDiagram.DOL.NetElement.Cardinality.ZeroOrOne || pin.Card == Siemens.Welrator.Lang.FLDiagram.DOL.NetElement.Cardinality.ZeroOrMany);
		}

		public void Clear()
		{
			// Resets the generation state so the connection can be generated again; reading
			// ClientData here creates the client data if it does not exist yet.
			GenerateNothing = false;
			// A fresh array is allocated only if one existed, so a connection from the
			// parameterless constructor keeps a null array.
			if (m_Fragments != null)
				m_Fragments = new CodeFragment[3];
	
			IPlusGeneratorConnectionData partConnectionClientData = (Siemens.Welrator.Lang.FLDiagram.DOL.PlusGenerator.IPlusGeneratorConnectionData)ClientData;
			partConnectionClientData.Commutative = false;
			partConnectionClientData.Split = false;
		}

		#endregion ---------------- cTc ----------------

		public int Command(FragmentType t)
		{
			// Commands is indexed by the integer value of the fragment type; each entry holds a
			// plain command and a negated command.
			PlusCommands pc = Part.GateFacade.Commands[(int)t];		// gets PlusCommands struct for type of fragment
			return pc.command;
		}

		public int NegatedCommand(FragmentType t)
		{
			PlusCommands pc = Part.GateFacade.Commands[(int)t];
			return pc.negated;
		}

		/// <summary>
		/// Picks the negated command when Negated is set and the plain command otherwise.
		/// </summary>
		public int CommandOrNegated(FragmentType t)
		{
			PlusCommands pc = Part.GateFacade.Commands[(int)t];
			if (Negated == false)
				return pc.command;
			else
				return pc.negated;
		}

		/// <summary>
		/// Generates IL code for WireConnection
		/// </summary>
		public void Generate(IFLDPlusFragment frag)
		{
			// Open branches (no pin), unwired pins and connections marked GenerateNothing produce
			// no code.
			if (Pin == null || Wire == null || GenerateNothing)
				return;

			// Only wires on the code layer generate code, except that a ReturnGate part generates
			// on any layer.
			if ( Wire != null  &&  //  Added for robustness => Wire is only null for open branch (see above!!)
			     ! Wire.Layer.IsLayerCode  &&  // only Codelines are allowed to generate
			     ! (Part.Gate is ReturnGate) )
				return;

			// generate code for target PLC
			switch (CompilerSettingsFLD.GetTargetType(Part.Net))
			{
				// A target type other than these two generates nothing.
				case TargetType.MC7:
					GenerateAwl();
					break;
				case TargetType.MC7Plus:
					GeneratePlus(frag);
					break;
			}
		}

		// call generate for awl compiler (through IFLDCodeFragment)
		public void GenerateAwl()
        {
			// The new AWL fragment goes into slot 0 even if the pin has no generator delegate for
			// that slot.
			IFLDNet      net   = Part.Net;
			GenerateCode genCode = null;

			// --- fragment for connection
			CodeFragment frag = new AwlFragment(net.Dependency.CompileUnit.GetAwlCompiler(), net);
			m_Fragments[0] = frag;
			// --- code generation code
			genCode = Pin.GenerateArray[0];
			if (genCode != null)
				genCode(this, frag);
        }

		//Generates Plus IL code for the fragment of the connection
		public void GeneratePlus(IFLDPlusFragment frag)
		{
			// The caller's fragment is stored in slot 1 only when the pin has a Plus generator
			// delegate.
			GenerateCode gc = Pin.GenerateArray[1];
			if (gc != null)
			{
				m_Fragments[1] = frag;
				gc(this, frag);
			}
		}

		/// <summary>
		/// checks if the connection ends a domain
		/// </summary>
		/// <returns>true if the connection ends a wire or has no other connections</returns>
		public Boolean IsRoot()
		{
			// For example, a wire with one connection gives true, while three connections on a
			// code-layer wire give false. Any connection on a non-code-layer wire counts as a
			// root.
			if (Wire == null || Wire.AccessHelper.ConnectionCount <= 1)  // no wire or no other connection on this wire
				return true;
			return !Wire.Layer.IsLayerCode;
		}
	
 		#region ---------------- Interface - VELVOTROMigrationPartConnection VELVOTROMigrationWireConnection ----------------
 		/// <summary>
 		/// These explicit casts pass null through and throw InvalidCastException if the runtime
 		/// Part does not implement the migration interface.
 		/// </summary>
 		VELVOTROMigrationPart VELVOTROMigrationPartConnection.Part 
        {
	        get 
	        {
	            return (Siemens.Welrator.Lang.FLDiagram.DOLInternal.PLCMigration.VELVOTROMigrationPart)Part;
	        }
        }
        VELVOTROMigrationWire VELVOTROMigrationWireConnection.Wire
        {
            get
            {
                return (Siemens.Welrator.Lang.FLDiagram.DOLInternal.PLCMigration.VELVOTROMigrationWire)Wire;
            }
        }		
		// get section for parameter
        Section VELVOTROMigrationPartConnection.Section
        {
            get
            {
                // The library parameter's section takes precedence; otherwise the pin direction is
                // mapped to a section.
                Section sectionResult = default(Section);
                if (Pin.LibParameter != null)
                {
                    sectionResult = Pin.LibParameter.Section;
                }
                else  
                {
                    switch (Pin.Direction)
			        {
			            case PinDirection.In:
	                        sectionResult = Section.Input;
	                        break;
			            case PinDirection.Out:
	                        sectionResult = Section.Output;
	                        break;
			            case PinDirection.InOut:
	                        sectionResult = Section.InOut;
	                        break;
			            case PinDirection.TmpReturn:
	                        sectionResult = Section.Temp;
	                        break;
						case PinDirection.SipReturn:
							sectionResult = Section.Return;
							break;
						default:
				            // Any direction outside the five mapped values throws, so a new
				            // PinDirection value needs its own case here.
				            throw new NotImplementedException(String.Format("Direction value ({0}) unhandled", Pin.Direction));
			        }
                }
                return sectionResult;
            }
        }
        #endregion ---------------- Interface - VELVOTROMigrationPartConnection ----------------        
 		#region ---------------- Interface - VELVOTROMigrationPartConnection IWire ----------------
        /// <summary>
        /// Casts the same Wire property to the graph interface; a wire that does not implement it
        /// throws.
        /// </summary>
        IWireForGraph IWireConnectionForGraph.Wire
        {
            get
            {
                return (Siemens.Welrator.Lang.FLDiagram.DOL.Graph.IWireForGraph)Wire;
            }
        }
        IFLDNetUpdatePart IFLDNetUpdatePartConnection.Part
        {
            get 
            {
                return (Siemens.Welrator.Lang.FLDiagram.DOL.FldNetUpdate.NetWrapper.Interface.IFLDNetUpdatePart)Part;

            }
        }

        /// <summary>
        /// Reads Pin.Dir, while the migration Section getter reads Pin.Direction.
        /// </summary>
        PinDirection IFLDNetUpdatePartConnection.Direction
        {
            get 
            {
                return Pin.Dir;

            }
        }

        IFLDNetUpdatePartConnectionBuilderHelper IFLDNetUpdatePartConnection.ConnectionBuilder
        {
            get
            {
                return (Siemens.Welrator.Lang.FLDiagram.DOL.FldNetUpdate.NetWrapper.Interface.IFLDNetUpdatePartConnectionBuilderHelper)ConnectionBuilder;
            }
        }

        /// <summary>
        /// Each net-update operation below passes this connection to UpdateElementHelper and adds
        /// no logic of its own.
        /// </summary>
        void IFLDNetUpdatePartConnection.DeleteBranch()
        {
            UpdateElementHelper.DeleteBranch(this);
        }

        void IFLDNetUpdatePartConnection.OpenBranch()
        {
            UpdateElementHelper.OpenBranch(this);
        }

        void IFLDNetUpdatePartConnection.RemoveSingleContactFromParameter()
        {
            UpdateElementHelper.RemoveSingleContactFromParameter(this);
        }

        void IFLDNetUpdatePartConnection.RemoveSingleCoilFromParameter()
        {
	        UpdateElementHelper.RemoveSingleCoilFromParameter(this);
        }

        void IFLDNetUpdatePartConnection.InsertSingleContactToParameter(int powerlineIndex)
        {
	        UpdateElementHelper.InsertSingleContactToParameter(this, powerlineIndex);
            
        }

        void IFLDNetUpdatePartConnection.InsertSingleCoilToParameter()
        {
            UpdateElementHelper.InsertSingleCoilToParameter(this);
        }

        void IFLDNetUpdatePartConnection.CreateNewWireAndReferenceForUnconnectedParameterConnection()
        {
            UpdateElementHelper.CreateNewWireAndReferenceForUnconnectedParameterConnection(this);
        }


        /// <summary>
        /// The state is computed by ConnectionStateHelper from this connection.
        /// </summary>
        ConnectionState IFLDNetUpdatePartConnection.GetConnectionState()
        {
            return ConnectionStateHelper.GetConnectionState(this);
        }
		
		/// <summary>
		/// The wire end that UpdateElementHelper finds is cast to the net-update wire-connection
		/// interface.
		/// </summary>
		IFLDNetUpdateWireConnection IFLDNetUpdatePartConnection.GetEndOfWire()
		{
		    return (Siemens.Welrator.Lang.FLDiagram.DOL.FldNetUpdate.NetWrapper.Interface.IFLDNetUpdateWireConnection)UpdateElementHelper.GetEndOfWire(this);
		}

        IFLDNetUpdateWire IFLDNetUpdateWireConnection.Wire
		{
            get
            {
                return (Siemens.Welrator.Lang.FLDiagram.DOL.FldNetUpdate.NetWrapper.Interface.IFLDNetUpdateWire)Wire;
            }
            set
            {
                // The assigned wire must implement IFLDWire, or the cast throws before Wire
                // changes.
                Wire = (Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface.IFLDWire)value;
            }
        }				
 		#endregion ---------------- Interface - VELVOTROMigrationPartConnection ----------------

    }
}
