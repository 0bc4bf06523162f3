using System;
using Siemens.Welrator.Lang.FLDiagram.DOL.CompilerSettings;
using Siemens.Welrator.Lang.FLDiagram.DOL.PlusGenerator;
using System.Collections.Generic;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;
using Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram.PartLibProxy;
using Siemens.Welrator.Lang.FLDiagram.DOL.Tree.SanityCheck.Impl.Interfaces;
using Siemens.Welrator.Lang.FLDiagram.DOL.ClassicGenerator;
using Siemens.Welrator.Lang.FLDiagram.InitialValuesAcquisition;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.BlockLogic.Compiler;
using Siemens.Welrator.Lang.FLDiagram.DOL.FldPartsVector;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.GateInterface
{
	/// <summary>
	/// Das Schnittstellenmodell des FLD-Gates.
	/// Als Basis der allgemeinen Gates dient das IFLDGate.
	/// Es wird von den verschiedenen speziellen Gruppenschnittstellen als auch von den einzelnen Gatetypen verwendet.
	/// Die anderen Interfaces sind nur für die gleichnamigen Gates relevant. 
	///
	/// Interface, welches von FLDGate implementiert werden muss.
	/// Ausserdem sind noch die Haupt-Oberflächen für alle 
	/// importierten .NET-Gates: FLDNet.cs und FLDPart.cs.
	/// Jeweils an verschiedenen Stellen benutzt.
	/// Etwas weniger als <c>FLDGate</c> benutzen <c>FLDPart</c>, sowie deren derivates wie Gruppen,
	/// welche von FLDPart als Ancestor ableiten.
	/// </summary>
	internal interface IFLDGate
	{
		/// <summary>
		/// Gets the Family the gate belongs to
		/// </summary>
		IFLDFamily Family{ get; }

		/// <summary>
		/// Hints the Type of the gate
		/// </summary>
		GateTypeInternal Type { get; }

		/// <summary>
		/// gets the name of the Gate as stated in the gtname attribute
		/// </summary>
		string Name { get; }

		/// <summary>
		/// gets the name of the Gate as stated in the gtsrctypename attribute
		/// </summary>
		string SrcTypeName { get; }


		/// <summary>
		/// Gets the FLDPin instance used for the def tag "templates".
		/// The FLDPin type determines the type of the operand in this gate
		/// </summary>
		/// <param name="targetType">the fld target when using multiple instantiation</param>
		/// <returns></returns>
		IFLDPinInstance GetOperandPin( TargetType targetType );

		/// <summary>
		/// Gets or sets the first part of the tuple returned by Gate.CreateCommands()
		/// </summary>
		PlusCommands[] Commands { get; set; }

		/// <summary>
		/// The list of gate parameters of this gate
		/// This property is usually set only after the "StopAtParameter" tag is reached.
		/// </summary>
		IList<IFLDPartConnectionInternalUId> GateOnlyParameters { get; set; }

		/// <summary>
		/// Pins whose XML parameter names are mapped for this gate; each entry pairs a pin UId with
		/// its XML name.
		/// </summary>
		IList<IFLDMappedParameter> MappedParameters { get; set; }

		/// <summary>
		/// The internal gate description behind this gate; read-only here.
		/// </summary>
		IFLDInternalGate FLDInternalGate{get;}

		/// <summary>
		/// This property is used to "wire" part inputs, outputs and references. Outputs are
		/// assumed not to be alive so outputs are "wired" to dead connections. Part inputs are
		/// assumed alive so this property is used to find a connection that will be alive. This
		/// property is abundantly used by the Kontaktplan compiler and by EOM generators as well.
		/// </summary>
		IWireSelectorStrategy WireSelector{ get; set; }

		/// <summary>
		/// This property is used to "find" parts that are concerned with some operations. These
		/// operations include finding of instance db references of function blocks, or updating
		/// reference information of timers. This property is abundantly used by the Kontaktplan
		/// compiler and by EOM generators as well.
		/// </summary>
		IPartSelectorStrategy PartSelector{ get; set; }

		/// <summary>
		/// This property is used to deliver different strategies for so-called reference selectors,
		/// that is selectors that will give back the reference attached to a given part.
		/// This one is also abundantly used by several components.
		/// </summary>
		IReferenceSelectorStrategy ReferenceSelector{ get; set; }

		#region Timer-, Counter-Handling

		/// <summary>
		/// Verhalten für TIA aktivieren/deaktivieren bei Timern/Countern et. al
		/// wenn im modellenden Gate def-Attribute existieren.
		/// Für Block-Typen soll die Abfrage von 'IsAutoModeSupported' und für Instruktionen von 'ValidForPlusTargets überschrieben werden.
		/// 
		/// UseInstructionCompile gibt an, ob ein Instruktionsgate von einem speziellen Compiler zu übersetzen ist.
		/// Das allgemeine FLDAddr wird sich hingegen über diesen Aufruf nicht spezialisieren.
		/// </summary>
		bool SupportsTemplateName( TemplateType type, string templateName );
		/// <summary>
		/// Whether this gate may be compiled for plus targets.
		/// </summary>
		bool ValidForPlusTargets();
		/// <summary>
		/// Whether this gate may be compiled for classic targets.
		/// </summary>
		bool ValidForClassicTargets();
		/// <summary>
		/// True when the gate is translated by a dedicated instruction compiler instead of the
		/// generic path.
		/// </summary>
		bool UseInstructionCompiler();
		/// <summary>
		/// When true, ENO is generated whenever an implicit conversion on this gate can fail.
		/// </summary>
		bool AlwaysGenerateEnoForCanFailImplicitConverts();
		/// <summary>
		/// The list is passed by ref, so an implementation may replace it entirely, not only edit
		/// its items.
		/// </summary>
		void PostProcessInstructionCompilerStatementList( ref IList<IPlusStatement> pslist, DOLPrivate.FLDInterface.IFLDPart part );

		#endregion Timer-, Counter-Handling

		// Returns true, if the gate is a math-gate
		bool IsMath();

		// Is the auto mode supported for this gate?
		bool IsAutoModeSupported( FLDTarget target, Siemens.Welrator.Lang.BlockHandling.DOLExternal.ProgrammingLanguage language );

		// Is the Enable/ENO feature supported for this gate?
		bool IsEnoDeactivationSupported( FLDTarget fldTarget, Siemens.Welrator.Lang.BlockHandling.DOLExternal.ProgrammingLanguage language );

		/// <summary>
		/// Maps a PLC description to an FLD target; when this returns false, fldTarget must not be
		/// used.
		/// </summary>
		bool TryGetFLDTarget( VELVOTROInfo target, out FLDTarget fldTarget );
		/// <summary>
		/// Whether the gate may stand in a contact position.
		/// </summary>
		bool CanUseAsContact();

		/// <summary>
		/// Decided per part, because negation of the output can depend on the part's own
		/// attributes.
		/// </summary>
		bool CanHaveNegatedOutput( IFLDPart part );

		/// <summary>
		/// These type queries classify the gate for layout and generation.
		/// </summary>
		bool IsCoilType();
		bool IsInternalGate();
		bool IsFloatingCommentSupported();
		bool IsBoxType();
		bool IsLeafType();

		/// <summary>
		/// True when a wire on this pin may not be reduced to a short wire.
		/// </summary>
		bool CannotBeShortWire( IFLDPinInstance pin );

		/// <summary>
		/// Maps a son number of the node to the pin number used by the gate family.
		/// </summary>
		int GetFamilyPinNumber( int sonNumber );

		/// <summary>
		/// Whether the son number is an output pin; the answer can depend on the target type.
		/// </summary>
		bool IsOutPin( int sonNumber, TargetType targetType );
		/// <summary>
		/// The same question as above, asked by pin UId and part attributes.
		/// </summary>
		bool IsOutPinID( TargetType targetType, DOLPrivate.FLDInterface.IFLDPartConnectionInternalUId pid, DOLPrivate.FLDInterface.IFLDPartAttributes partAttributes );

		/// <summary>
		/// Pin UIds used as output and main pin by the plus compiler.
		/// </summary>
		IFLDPartConnectionInternalUId PlusCompileOutPin();
		IFLDPartConnectionInternalUId PlusCompilePin();
		/// <summary>
		/// Whether a wire may be attached to the given pin.
		/// </summary>
		bool IsPinConnectable(IFLDPartConnectionInternalUId pinID);

		/// <summary>
		/// Returns the Instance-Wire Number for this Pin.
		/// This allows the access to single Lines of a System limit exceedance. Used in standard Address maps for 
		/// TC-Diagnosis of limit exceeding.
		/// </summary>
		int GetCardForPin( IFLDPinInstance pin, IFLDPartAttributes attribs );

		// cross-reverence related data conversions.
		string ConvertXmlPiname( string xmlParamName );
		/// <summary>
		/// Creates a part and may add it to parts, which is passed by ref; iPart is the part index.
		/// </summary>
		IFLDPart CreatePart( int iPart, IFLDNet net, ref Siemens.Welrator.Lang.FLDiagram.DOL.TypedLists.IFLDDictionary<int, IFLDPart> parts, IFLDPartAttributes attribs );
		IFLDPart CreatePart( IFLDNet net, int iPart );
		/// <summary>
		/// Creates fresh attributes for the part with the given UId.
		/// </summary>
		IFLDPartAttributes NewPartAttributes( IFLDNet net, int partUID );
		bool IsSetBox();

		/// <summary>
		/// The pins that carry the power flow into and out of the part.
		/// </summary>
		IFLDPinInstance GetLineInPin( TargetType targetType, IFLDPartAttributes partAttributes );
		IFLDPinInstance GetLineOutPin( TargetType targetType, IFLDPartAttributes partAttributes );
		/// <summary>
		/// Resolves a son number to a pin UId for the given target and attributes.
		/// </summary>
		IFLDPartConnectionInternalUId GetPinID( TargetType targetType, int sonNumber, IFLDPartAttributes attribs );
		IFLDPartConnection GetFirstInputConnection( TargetType targetType, IFLDPart part );

		/// <summary>
		/// True when the part combines its inputs with logical operators.
		/// </summary>
		bool HasLogicalOperators( IFLDPart part );
		// DEPRECATED - Use PartAttributes.InputNodeCount instead...
		int NumberOfSons( int size, IFLDPartAttributes partAttributes );

		/// <summary>
		/// Sometimes, wires have to be special-cased.  Because the Gate is the only part
		/// to know what kind of a Gate is actually being worked with, this seems to be
		/// an appropriate place to put this function.
		/// </summary>
		/// <param name="current"></param>
		/// <returns></returns>
		IFLDNode InWireNode( IFLDNode current );

		/// <summary>
		/// True for gates whose number of pins is variable.
		/// </summary>
		bool HasVariablePinCount();
		void FixNode( IFLDNode node );  // fixes (expands) variable son nodes that occurred on adding new son nodes
		/// <summary>
		/// Supplies the sanity check used for nodes of this gate.
		/// </summary>
		INodeCheck GetSanityCheckForNode( ICheckImplFactory factory );

		/// <summary>
		/// The number of pins that node n actually has.
		/// </summary>
		int CalcCardinality( IFLDNode n );
		/// <summary>
		/// Expands a many-pin connection into the concrete connections of the part.
		/// </summary>
		IFLDPartConnection ExpandManyPins( IFLDPart part, IFLDPartConnection c, IFLDPinInstance p );
		/// <summary>
		/// The load or combine operator for an input; bFirst chooses the load form and bNegated the
		/// negated form.
		/// </summary>
		PlusOperator GetPlusLogicInOperator( bool bFirst, bool bNegated, TypeClass ot );
		PlusOperator GetPlusLogicInOperator( bool bNegated );
		/// <summary>
		/// Adjusts operand types of statement st to what the part accepts.
		/// </summary>
		void ConvertOperandTypes( IFLDPart part, IPlusStatement st );
		/// <summary>
		/// Picks the type to use from allowedTypes for the part type.
		/// </summary>
		TypeClass PlusTypeConversion( IIdentInfo identInfo, TypeClass partType, IList<TypeClass> allowedTypes );
		/// <summary>
		/// Gives a concrete type for operands typed as void.
		/// </summary>
		TypeClass ConvertVoidOperandType( DOLPrivate.FLDInterface.IFLDPart part, IPlusStatement plusStatement );
		/// <summary>
		/// The type of operand index out of totalTypes.
		/// </summary>
		TypeClass GetPartType( DOLPrivate.FLDInterface.IFLDPart part, int index, int totalTypes, IPlusStatement st );
		/// <summary>
		/// True when the generated code of this gate must not be split.
		/// </summary>
		bool NonInteruptable();
		/// <summary>
		/// Emits code for a single connection; call only after CanGenerateConnection returns true
		/// for it.
		/// </summary>
		void GenerateConnection( DOLPrivate.FLDInterface.IFLDPartConnection con, DOLPrivate.FLDInterface.IFLDPlusFragment frag );
		bool CanGenerateConnection( DOLPrivate.FLDInterface.IFLDPartConnection con );
		/// <summary>
		/// These checks validate a part, a node or its sons; an ErrorMessage reports what failed.
		/// </summary>
		bool CheckPart( DOLPrivate.FLDInterface.IFLDPart part );
		ErrorMessage CheckNode( DOLPrivate.FLDInterface.IFLDNode current );
		ErrorMessage CheckSubNodes( DOLPrivate.FLDInterface.IFLDNode current );

		/// <summary>
		/// The number of nodes the part occupies.
		/// </summary>
		int NoOfNodes( DOLPrivate.FLDInterface.IFLDPartAttributes partAttributes );

		/// <summary>
		/// Parse entry for the classic generator; the plus generator uses Parse.
		/// </summary>
		ErrorMessage ClassicParse( DOLPrivate.FLDInterface.IFLDNode current, ClassicGenerator.ClassicGenerator genr );

		/// <summary>
		/// Parse function for the plus compiler. This function parses one node and its sons.
		/// The compiler will call this function.
		/// </summary>
		/// <param name="current">The partentry to parse</param>
		void Parse( DOLPrivate.FLDInterface.IFLDNode current, DOLPrivate.FLDInterface.IFLDPlusFragment frag );

		/// <summary>
		/// Allocates storage the node needs, once for normal code and once for ProDiag.
		/// </summary>
		void GenerateClientStorage( DOLPrivate.FLDInterface.IFLDNode current, DOLPrivate.FLDInterface.IFLDPlusFragment frag, IStorageGenerator storageGenerator );
		void GenerateProDiagClientStorage( DOLPrivate.FLDInterface.IFLDNode current, DOLPrivate.FLDInterface.IFLDPlusFragment frag, IStorageGenerator storageGenerator );
		/// <summary>
		/// Handles nodes whose ENO is disabled while they hang on the power rail.
		/// </summary>
		void HandleDisableEnoOnPowerline( DOLPrivate.FLDInterface.IFLDNode current, DOLPrivate.FLDInterface.IFLDPlusFragment frag );

		/// <summary>
		/// Stores the connection's result in a temporary from NFs and returns the ident that holds
		/// it.
		/// </summary>
		IIdent StoreResultInNF( DOLPrivate.FLDInterface.IFLDPlusFragment frag, DOLPrivate.FLDInterface.IFLDPartConnection con, ICompilerTempIdentProvider NFs );

		/// <summary>
		/// The kind of the original FLD content for a part or a wire.
		/// </summary>
		OrigFldContentPartsType GetOrigFldPartsType( IFLDPart p );
		OrigFldContentPartsType GetOrigFldPartsType( IFLDWire w );

		/// <summary>
		/// Returns whether reference information of the part was updated.
		/// </summary>
		bool UpdateReferenceInformation( IFLDPart part );
		/// <summary>
		/// The inverse of MappedParameters: the XML name for a pin UId.
		/// </summary>
		string GetXMLParameterName( IFLDPartConnectionInternalUId parameterUId );

		/// <summary>
		/// Whether a table operand is generated for this son.
		/// </summary>
		bool ShouldGenTabOp( DOLPrivate.FLDInterface.IFLDNode son, DOLPrivate.FLDInterface.IFLDPlusFragment frag );
		/// <summary>
		/// True when the wire is the power rail.
		/// </summary>
		bool IsPowerRailWire( IFLDWire wire );
		/// <summary>
		/// Generates the output pin pinID of the node into the fragment.
		/// </summary>
		void ParseOutputPin( DOLPrivate.FLDInterface.IFLDNode current, DOLPrivate.FLDInterface.IFLDPlusFragment frag, DOLPrivate.FLDInterface.IFLDPartConnectionInternalUId pinID );
	}
}
