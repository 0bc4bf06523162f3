/*
 * Presents a diagram part whose instruction is generic as part attributes. Its type, cardinality
 * and operation template values live in the instruction usage, found by the compile unit's RefID
 * and the part UId, not in this object. Every read goes through
 * GetTemplateValuesFromIInstructionIdent, which yields an empty list when there is no instruction
 * or no usage. Every write copies that list, edits the copy and hands the whole list to a move
 * algorithm. GenericInterface must be set before SrcType, DestType, TryGetSingleCard or
 * GetOutPinID are used, because they dereference it without a null check.
 */
namespace Siemens.Welrator.Lang.FLDiagram.DOL.PartAttributes
{
	using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
	using Siemens.Welrator.Lang.CrossReference.DOLExternal;
	using Siemens.Welrator.Lang.FLDiagram.DOL.CompilerSettings;
	using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
	using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.GateInterface;
	using Siemens.Welrator.Lang.FLDiagram.DOL.NetElement;
	using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Feedback.Implementation;
	using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.MoveTempValuesFromPartToIInstruction.Algorithm;
	using Siemens.Welrator.Lang.FLDiagram.DOL.TypedLists;
	using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
	using Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident;
	using Siemens.Welrator.Lang.IdentManager.DOLInternal.Utilities;
	using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
	using Siemens.Welrator.Lang.Types.DOLInternal.TypeSystem;
	using Siemens.Welrator.PlcLanguages.BlockLogic;
	using Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram;
	using Siemens.Welrator.PlcLanguages.Compiler;
	using Siemens.Welrator.PlcLanguages.PLInterface;
	using System;
	using System.Collections.Generic;
	using System.Collections.ObjectModel;
	using System.Linq;

	/// <summary>
	/// Holds EN/ENO flags, kind, compiler type and reference ids locally, and delegates the block
	/// interface to a CallPartAttributes built on the same net.
	/// </summary>
	internal class PolymorphicPartAttributes : PartAttributes, IFLDPolymorphicPartAttributes, IFLDPartAttributes
	{
		/// <summary>
		/// Starts empty and is passed to the move algorithm on every write of template values.
		/// </summary>
		private string m_sCompilerType = "";
		/// <summary>
		/// Zero means unset: the GenericInterface setter copies the instruction's RefId only while
		/// this is still zero, so a RefId assigned earlier wins.
		/// </summary>
		private int m_refid;

		/// <summary>
		/// Null means not specified; GetOutPinID treats a null ENO differently from false.
		/// </summary>
		private bool? m_EN = null;

		private bool? m_ENO = null;

		private CallPartAttributes m_CallPartAttributes;

		/// <summary>
		/// Together with the compile unit's RefID this selects the instruction usage, so changing
		/// it through PartUId redirects all later reads and writes.
		/// </summary>
		private int m_partUId;

		private IFLDNet m_net;

		private IInstruction m_GenericInterface;

		private bool m_IsSequence;

		private LREFState m_kind;

		private CrossRefLocation? m_GenericInterfaceTempXRefLocation;

		protected IFLDGate m_Gate;

		/// <summary>
		/// The net is kept both by the base class and in m_net, which is used for the compile unit
		/// and dependency lookups.
		/// </summary>
		internal PolymorphicPartAttributes(IFLDNet net, IFLDGate gate, int partUId)
			: base(net)
		{
			this.m_Gate = gate;
			this.m_partUId = partUId;
			this.m_net = net;
			this.m_CallPartAttributes = new CallPartAttributes(net);
		}

		/// <summary>
		/// Replaces the gate given to the constructor.
		/// </summary>
		void IFLDPolymorphicPartAttributes.SetGate(IFLDGate gate)
		{
			this.m_Gate = gate;
		}

		/// <summary>
		/// UId that is used to reference the instruction (also used for TagTable) inside the PortInfo XML of the gate.
		/// </summary>
		public int GenericInterfaceUId => this.m_partUId;

		public override IBlockInterfaceInfo BlockIF
		{
			get
			{
				return this.m_CallPartAttributes.BlockIF;
			}
			set
			{
				this.m_CallPartAttributes.BlockIF = value;
			}
		}

		public int RefId
		{
			get
			{
				return this.m_refid;
			}
			set
			{
				this.m_refid = value;
			}
		}

		public override bool? EN
		{
			get
			{
				return this.m_EN;
			}

			set
			{
				this.m_EN = value;
			}
		}

		public override bool? ENO
		{
			get
			{
				return this.m_ENO;
			}

			set
			{
				this.m_ENO = value;
			}
		}

		/// <summary>
		/// Getter and setter both read the instruction's declared template parameters and throw if
		/// GenericInterface is null.
		/// </summary>
		public override TypeClass SrcType
		{
			get
			{
				TemplateParameter[] templateParameterInfo = this.GenericInterface.TemplateParameterInfo;
				return GetTypeFromTemplateInfo(TemplatePos.Source1, templateParameterInfo);
			}
			set
			{
				// Writes the name of the given TypeClass for every Type parameter declared at
				// Source1.
				TemplateParameter[] templateParameterInfo = this.GenericInterface.TemplateParameterInfo;
				SetTypeForTemplatePos(TemplatePos.Source1, templateParameterInfo, value);
			}
		}
		public override TypeClass DestType
		{
			get
			{
				TemplateParameter[] templateParameterInfo = this.GenericInterface.TemplateParameterInfo;
				return GetTypeFromTemplateInfo(TemplatePos.Destination, templateParameterInfo);
			}
			set
			{
				TemplateParameter[] templateParameterInfo = this.GenericInterface.TemplateParameterInfo;
				SetTypeForTemplatePos(TemplatePos.Destination, templateParameterInfo, value);
			}
		}

		/// <summary>
		/// Returns the first matching parameter that has a stored value. A parameter at NoPos named
		/// exactly "return_type" also counts as the destination. For example, a Type parameter at
		/// Destination with stored value text is converted by the operand type converter; if no
		/// candidate has a value, the result is TypeClass.Invalid.
		/// </summary>
		protected TypeClass GetTypeFromTemplateInfo(TemplatePos pos, TemplateParameter[] TemplateParameterInfos)
		{
			foreach (TemplateParameter parameter in TemplateParameterInfos)
			{
				if (((parameter.Type == TemplateType.Type) && (parameter.Pos == pos)) || (((TemplatePos.Destination == pos) && (parameter.Pos == TemplatePos.NoPos)) && (parameter.Name == "return_type")))
				{
					string templateValue = GetTemplateValue(TemplateType.Type, parameter.Name);
					// A null value means nothing is stored for this parameter, so the search
					// continues with the next one.
					if (templateValue != null)
					{
						return this.Net.Dependency.OperandTypeConverter.GetOperandType(templateValue);
					}
				}
			}
			return TypeClass.Invalid;
		}

		public override IList<DataTypeConditions> GetDataTypeConditions(string templateName)
		{
			// Without an instruction an empty list is returned instead of throwing.
			if (m_GenericInterface == null)
			{
				IList<DataTypeConditions> emptyList = new List<DataTypeConditions>();
				return emptyList;
			}
			return ((IInstructionInternal)this.m_GenericInterface).GetDataTypeConditions(m_net.Dependency.CompileUnit.RefID, m_partUId, templateName);
		}

		/// <summary>
		/// A linear search with exact, case-sensitive name matching; null is returned when no value
		/// of that type and name is stored.
		/// </summary>
		public override string GetTemplateValue(TemplateType ttype, string templateName)
		{
			IList<TemplateValue> templateVales = GetTemplateValuesFromIInstructionIdent();
			foreach (TemplateValue templateValue in templateVales)
			{
				if (ttype == templateValue.Type && templateValue.Name == templateName)
				{
					return templateValue.Value;
				}
			}
			return null;
		}

		/// <summary>
		/// Each matching parameter causes its own SetTemplateValue call, and so its own full
		/// read-copy-write round trip, storing the enum name of ot.
		/// </summary>
		protected void SetTypeForTemplatePos(TemplatePos pos, TemplateParameter[] TemplateParameterInfos, TypeClass ot)
		{
			foreach (TemplateParameter parameter in TemplateParameterInfos)
			{
				if ((parameter.Type == TemplateType.Type) && (parameter.Pos == pos))
				{
					SetTemplateValue(TemplateType.Type, parameter.Name, ot.ToString());
				}
			}
		}

		/// <summary>
		/// Gets the operand's software type used inside the instruction for the type template parameter that represents the operand.
		/// </summary>
		public override ISplSwType GetOperandSoftwareType(string templateName)
		{
			foreach (TemplateValue templateValue in GetTemplateValuesFromIInstructionIdent())
			{
				if (templateValue.Type == TemplateType.Type && templateValue.Name == templateName)
				{
					return this.Net.Dependency.OperandTypeConverter.GetOperandSoftwareType(templateValue.Value);
				}
			}
			// When no stored Type value has this name, a fallback software type built from a fixed
			// TypeClass value is returned instead of null.
			return ((TypeClass)(byte.MaxValue)).ToOperandSoftwareType(false);
		}

		public override IEnumerable<string> GetTemplateVariableNames(TemplateType type)
		{
			IList<string> varNames = new List<string>();
			// Names come in stored order, which SetTemplateValue changes by appending replaced
			// entries at the end.
			foreach (TemplateValue templateValue in GetTemplateValuesFromIInstructionIdent())
			{
				if (templateValue.Type == type)
				{
					varNames.Add(templateValue.Name);
				}
			}

			return varNames;
		}

		public override IList<string> GetTypeNamesList()
		{
			IList<string> typeNames = new List<string>();
			foreach (TemplateValue templateValue in GetTemplateValuesFromIInstructionIdent())
			{
				if (templateValue.Type == TemplateType.Type)
				{
					typeNames.Add(templateValue.Name);
				}
			}
			return typeNames;
		}

		public override IList<TypeClass> GetTypesList()
		{
			List<TypeClass> typeTypes = new List<TypeClass>();
			// Iterates and filters the same stored list as GetTypeNamesList, so position i here
			// belongs to name i there.
			foreach (TemplateValue templateValue in GetTemplateValuesFromIInstructionIdent())
			{
				if (templateValue.Type == TemplateType.Type)
				{
					TypeClass typeType = TypeClass.Invalid;
					typeType = this.Net.Dependency.OperandTypeConverter.GetOperandType(templateValue.Value);
					typeTypes.Add(typeType);
				}
			}
			return typeTypes;
		}

		/// <summary>
		/// Counts stored values, not parameters declared by the instruction.
		/// </summary>
		private int NumberOfTemplateVariables(TemplateType type)
		{
			int count = 0;
			foreach (TemplateValue templateValue in GetTemplateValuesFromIInstructionIdent())
			{
				if(type == templateValue.Type)
				{
					count++;
				}
			}
			return count;
		}

		/// <summary>
		/// Adds all template values of the current instruction instance to the given Template value dictionary.
		/// </summary>
		public override void AddTemplateValues(ITemplateValuesForInstructionCompiler templateValues)
		{
			// Cardinality text goes through int.Parse and throws FormatException if it is not
			// numeric. Operation text is parsed case-insensitively into Condition and throws
			// ArgumentException for an unknown name. Any other template type is skipped.
			foreach(TemplateValue templateValue in GetTemplateValuesFromIInstructionIdent())
			{
				switch(templateValue.Type)
				{
					case TemplateType.Type:
						templateValues.AddType(templateValue.Name, Net.Dependency.OperandTypeConverter.GetOperandSoftwareType(templateValue.Value));
						break;
					case TemplateType.Cardinality:
						templateValues.AddCardinality(templateValue.Name, int.Parse(templateValue.Value) );
						break;
					case TemplateType.Operation:
						templateValues.AddOperation(templateValue.Name, (Siemens.Welrator.PlcLanguages.PLInterface.Condition)Enum.Parse(typeof(Siemens.Welrator.PlcLanguages.PLInterface.Condition), templateValue.Value, true));
						break;
				}
			}
		}

		private IList<TemplateValue> GetTemplateValuesFromIInstructionIdent()
		{
			// The null-conditional chain covers a missing instruction or usage; the returned list
			// may be the handler's own, so callers that edit it first copy it with ToList.
			return this.GenericInterface
				   ?.GetInstructionUsageForLocation(m_net.Dependency.CompileUnit.RefID, m_partUId)
				   ?.TemplateValueHandler.GetTemplateValues() ?? new List<TemplateValue>();
		}

		private void SetTemplateValuesToIInstructionIdent(IList<TemplateValue> templateValues)
		{
			// Builds a new algorithm per call, with error feedback tied to the net's parent. It
			// passes the instruction's RefId, not this.RefId.
			NetMoveTempValuesFromPartToIInstrAlgo m =
				new NetMoveTempValuesFromPartToIInstrAlgo(this.m_net.Dependency.IdentManager, new ErrorFeedback(this.m_net.Dependency.Parent), this.m_net.Dependency.CompileUnit);
			// Hands over the complete list, so values left out of it are not kept by this write.
			m.Move(templateValues, this.GenericInterface.RefId, m_partUId, this.CompilerType);
		}

		/// <summary>
		/// UId of this part; This is used as reference to the instruction (actually also used for the tag table).
		/// </summary>
		public int PartUId
		{
			// Write-only; the value is read through GenericInterfaceUId.
			set
			{
				m_partUId = value;
			}
		}

		public override int NumberOfOperations
		{
			get
			{
				return NumberOfTemplateVariables(TemplateType.Operation);
			}
		}
		public override int NumberOfTypes
		{
			get
			{
				return NumberOfTemplateVariables(TemplateType.Type);
			}
		}
		public override int NumberOfCardinalities
		{
			get
			{
				return NumberOfTemplateVariables(TemplateType.Cardinality);
			}
		}
		/// <summary>
		/// Counts Cardinality parameters declared by the instruction, then needs exactly one and a
		/// numeric stored value. One parameter with stored "3" gives true and card 3. Two
		/// parameters short-circuit to false with card still -1. One parameter with no stored value
		/// makes TryParse fail, which leaves card 0.
		/// </summary>
		public override bool TryGetSingleCard(out int card)
		{
			card = -1;
			string singleCardParameterName = null;
			int cardinalityCount = 0;
			foreach (TemplateParameter p in this.GenericInterface.TemplateParameterInfo)
			{
				if (TemplateType.Cardinality == p.Type)
				{
					cardinalityCount++;
					if (singleCardParameterName == null)
					{
						singleCardParameterName = p.Name;
					}
				}
			}
			return cardinalityCount == 1 && int.TryParse(GetTemplateValue(TemplateType.Cardinality, singleCardParameterName), out card);
		}

		public override LREFState Kind
		{
			get
			{
				return this.m_kind;
			}
			set
			{
				this.m_kind = value;
			}
		}

		public override IInstruction GenericInterface
		{
			get
			{
				return m_GenericInterface;
			}

			set
			{
				// The instruction is stored first, then RefId is filled only if it was still zero
				// and the instruction is not null.
				m_GenericInterface = value;
				if (this.RefId == 0 && value != null)
				{
					this.RefId = value.RefId;
				}
			}
		}

		public override CrossRefLocation? GenericInterfaceTempXRefLocation
		{
			get
			{
				return m_GenericInterfaceTempXRefLocation;
			}

			set
			{
				m_GenericInterfaceTempXRefLocation = value;
			}
		}

		public bool IsSequence
		{
			get
			{
				return m_IsSequence;
			}
			set
			{
				m_IsSequence = value;
			}
		}

		/// <summary>
		/// Based on stored cardinality values, so an instruction that declares cardinality
		/// parameters but has none stored gives false.
		/// </summary>
		public bool HasCard => NumberOfCardinalities > 0;

		public override string CompilerType
		{
			get
			{
				return m_sCompilerType;
			}
			set
			{
				m_sCompilerType = value;
			}
		}

		public override IDictionary<string, string> CardinalityTemplateDict
		{
			get
			{
				// Each get builds a fresh read-only snapshot; later writes do not update a
				// dictionary already returned.
				return GetDictionaryForValuesOfType(TemplateType.Cardinality);
			}
		}
		public override IDictionary<string, string> TypeTemplateDict
		{
			get
			{
				return GetDictionaryForValuesOfType(TemplateType.Type);
			}
		}
		public override IDictionary<string, string> OperationTemplateValues
		{
			get
			{
				return GetDictionaryForValuesOfType(TemplateType.Operation);
			}
		}

		/// <summary>
		/// Returns the dictionary for the given template value type.
		/// Example:
		/// dict = GetDictionaryForValuesOfType(TemplateType.Operation);
		/// Now dict contains as keys the names of all template parameters that are of type operation; for value type cardinality this call would return the names of all template parameters that are of type cardinality etc.
		/// </summary>
		private IDictionary<string, string> GetDictionaryForValuesOfType(TemplateType type)
		{
			// Dictionary.Add throws ArgumentException if two stored values share the type and
			// name; names compare case-sensitively.
			IDictionary<string, string> values = new Dictionary<string, string>();
			foreach (TemplateValue templateValue in GetTemplateValuesFromIInstructionIdent())
			{
				if(templateValue.Type == type)
				{
					values.Add(templateValue.Name, templateValue.Value);
				}
			}
			return new ReadOnlyDictionary<string, string>(values);
		}

		/// <summary>
		/// Keeps every non-Type value and writes the list back even when no Type value was present.
		/// </summary>
		public void ClearTypes()
		{
			IList<TemplateValue> templateValues = GetTemplateValuesFromIInstructionIdent();

			templateValues = (from t in templateValues
							  where t.Type != TemplateType.Type
							  select t).ToList();

			SetTemplateValuesToIInstructionIdent(templateValues);
		}

		internal int[] GetCardinalityArray()
		{
			// CardinalityTemplateDict is rebuilt twice here, once for the size and once for the
			// loop, and each key is resolved through GetCardinality.
			int[] result = new int[this.CardinalityTemplateDict.Count];
			int index = 0;
			foreach (KeyValuePair<string, string> entry in this.CardinalityTemplateDict)
			{
				result[index++] = GetCardinality(entry.Key);
			}

			return result;
		}

		public bool HasType(string Name)
		{
			// Consults TemplateKindNameValue rather than the stored list; false when it is null or
			// has no Type entry.
			IDictionary<TemplateType, IDictionary<string, string>> TemplateKindNameValue = this.TemplateKindNameValue;

			if (TemplateKindNameValue != null && TemplateKindNameValue.ContainsKey(TemplateType.Type))
			{
				return TemplateKindNameValue[TemplateType.Type].ContainsKey(Name);
			}
			else
			{
				return false;
			}
		}

		public override void AddType(string Name, ISplSwType ost)
		{
			// Goes through Add, so the name takes the instruction's declared casing and the
			// software type is stored by its Name.
			Add(TemplateType.Type, Name, ost.Name);
		}

		public void RemoveType(string Name)
		{
			Remove(TemplateType.Type, Name);
		}

		public TypeOfCodeGeneration GetTypeOfCodeGeneration()
		{
			// Uses GetCompilerTypeOrDefault rather than CompilerType directly.
			return InstructionExtension.GetTypeOfCodeGeneration2(this.GenericInterface, m_net.Dependency.CompileUnit.RefID, m_partUId, this.GetCompilerTypeOrDefault());
		}

		public void GetTemplateParameterDictionaries(out string typeOfCompiler, out IDictionary<string, ISplSwType> paramNameType, out IDictionary<string, string> operationNameType, out IDictionary<string, int> cardinalityNameValue)
		{
			// All three dictionaries are always created, so the caller gets empty ones when there
			// is no instruction or usage; typeOfCompiler is still set.
			paramNameType = new Dictionary<string, ISplSwType>();
			operationNameType = new Dictionary<string, string>();
			cardinalityNameValue = new Dictionary<string, int>();

			typeOfCompiler = GetCompilerTypeOrDefault();
			IList<TemplateValue> templateValues = this.GenericInterface?.GetInstructionUsageForLocation(m_net.Dependency.CompileUnit.RefID, m_partUId)?.TemplateValueHandler.GetTemplateValues();

			if (templateValues != null)
			{
				foreach (TemplateValue templateValue in templateValues)
				{
					switch (templateValue.Type)
					{
						case TemplateType.Cardinality:
							// Non-numeric cardinality text is recorded as -1 instead of throwing;
							// a duplicate name throws from Add.
							if (!int.TryParse(templateValue.Value, out int cards))
							{
								cardinalityNameValue.Add(templateValue.Name, -1);
							}
							else
							{
								cardinalityNameValue.Add(templateValue.Name, cards);
							}
							break;

						case TemplateType.Operation:
							operationNameType.Add(templateValue.Name, templateValue.Value);
							break;

						case TemplateType.Type:
							paramNameType.Add(templateValue.Name, Net.Dependency.OperandTypeConverter.GetOperandSoftwareType(templateValue.Value));
							break;

						default:
							// An unrecognised template type empties all three dictionaries, but
							// the loop continues and later values are added again.
							paramNameType.Clear();
							operationNameType.Clear();
							cardinalityNameValue.Clear();
							break;
					}
				}
			}
		}

		public void Add(TemplateType type, string templateName, string templateValue)
		{
			//normalize the template names, so it is guaranteed that we use the same casing for the template names from now on.
			if (m_GenericInterface != null)
			{
				// A case-insensitive match replaces the given name with the declared one; if
				// several parameters match, the last one wins. For example, "in" against a
				// declared "IN" is stored as "IN", so later case-sensitive lookups find it.
				// Without an instruction the name passes through unchanged.
				foreach (TemplateParameter current in m_GenericInterface.TemplateParameterInfo)
				{
					if (((type == current.Type) && current.Name.Equals(templateName, StringComparison.InvariantCultureIgnoreCase)))
					{
						templateName = current.Name;
					}
				}
			}

			SetTemplateValue(type, templateName, templateValue);
		}

		public override IFLDPartConnectionInternalUId GetOutPinID(TargetType targetType, IFLDGate gate)
		{
			IInstruction GenericIf = m_GenericInterface;
			IFLDPartConnectionInternalUId retPin = null;
			bool? bENO = ENO;

			// ENO is chosen when ENO is not false and either the library reports EnEno or ENO is
			// true. ENO null with EnEno true gives ENO; ENO false never does; ENO null with EnEno
			// false falls through to the Kind switch.
			if ((GenericIf.LibraryElementServices.EnEno || bENO.HasValue && bENO.Value) && (!bENO.HasValue || bENO.Value))
			{
				//ENO Case
				retPin = PinID.Get(PinNames.ENO);
			}
			else
			{
				switch (Kind) //These are currently not used but Built In calls might be prepared through assignments (in a network IR processor) calls would be typical cases were we can not calc a valid kind.
				{
					// Asks the gate for the line output pin for this target type and falls back to
					// the OUT pin when the gate returns null.
					case LREFState.Sequence:
						//The return variable as target of the assignment...
						retPin = ((IHasKey<IFLDPartConnectionInternalUId>)gate.GetLineOutPin(targetType, this))?.UId ?? PinID.Get(PinNames.OUT);
						break;

					case LREFState.Condition://Local variables of kind Condition can not be assigned; so is this case not really existing...
					case LREFState.Call:
					case LREFState.Unkown://This is also the case for the test-case were we do not explicitly set the ENO or EN flag...so is too smart for unit-testing...
					default:
						// Starts from the stored cardinality values keyed by parameter name.
						Dictionary<string, int> paramCards = new Dictionary<string, int>(1);

						if(CardinalityTemplateDict != null)
						{
							foreach (var item in CardinalityTemplateDict)
							{
								paramCards.Add(item.Key, GetCardinality(item.Key));
							}
						}

						//GetCardinality expects as input argument the name of a template parameter.A template parameter can be found in the iinstruction ident object
						//Get all Template Parameters that have a cardinality modifier
						if (((ITargetInfoProvider)this.Net.Dependency.Parent).PLC.IsClassicPLC)
						{
							// Each declared cardinality parameter without a stored value gets the
							// library's default cardinality.
							foreach (TemplateParameter item in GenericIf.TemplateParameterInfo)
							{
								if (item.Type == TemplateType.Cardinality && !(paramCards.ContainsKey(item.Name)))
								{
									int card = GenericIf.LibraryElementServices.GetTemplateCardinality(item.Name,"Siemens.Simatic.IECPL");
									paramCards.Add(item.Name, card);
								}
							}
						}
						else
						{
							foreach (TemplateParameter item in GenericIf.TemplateParameterInfo)
							{
								// Only the first declared cardinality parameter without a stored
								// value is filled, then the loop stops. TryGetSingleCard reads
								// stored values, so this throws PolymorphicPartException whenever
								// that lookup fails, for example when two cardinality parameters
								// are declared.
								if (item.Type == TemplateType.Cardinality && !(paramCards.ContainsKey(item.Name)))
								{
									if (TryGetSingleCard(out int card))
									{
										paramCards.Add(item.Name, card);
										break;
									}
									else
									{
										throw new PolymorphicPartException("TryGetSingleCard() failed for " + GenericIf.Name);
									}
								}
							}
						}

						// A parameter tied to a known cardinality is kept only if that cardinality
						// is above zero; untied parameters and those tied to an unknown name are
						// always kept.
						List<ILibraryParameterInfo> InstrParamList = new List<ILibraryParameterInfo>();
						//Add all input parameters that are not of type ANY, or of type ANY with cardinality > 0
						for (int i = 0; i < GenericIf.LibraryParameterInfo.Length; i++)
						{
							ILibraryParameterInfo item1 = GenericIf.LibraryParameterInfo[i];
							if (!string.IsNullOrEmpty(item1.TemplateReferenceCardinality) && paramCards.ContainsKey(item1.TemplateReferenceCardinality))
							{
								if (paramCards[item1.TemplateReferenceCardinality] > 0)
								{
									InstrParamList.Add(item1);
								}
							}
							else
							{
								InstrParamList.Add(item1);
							}
						}

						//Get the first input parameter that is of type BOOL, so the NumberedPinID can be constructed out of its position in the input parameter list.
						for (int no = 0; no < InstrParamList.Count; no++)
						{
							ILibraryParameterInfo inputElem = InstrParamList[no];
							string sName = inputElem.Name;
							if (inputElem.IsConnectable && inputElem.Section == Section.InVar && inputElem.Type.TypeClass == TypeClass.Bool)
							{
								// The pin number is the 1-based position in the filtered list.
								// With IN1 (INT) and IN2 (BOOL) kept, the result is OUT numbered
								// 2. If no connectable BOOL input exists, retPin stays null and
								// null is returned.
								retPin = new NumberedPinID(PinNames.OUT, no + 1);
								break;
							}
						}
						break;
				}
			}
			return retPin;
		}

		public override void SetTemplateValue(TemplateType ttype, string templateName, string templateValue)
		{
			IList<TemplateValue> templateVales = GetTemplateValuesFromIInstructionIdent();

			// Copies the list first, so removing from it cannot alter the handler's list while it
			// is being iterated.
			templateVales = templateVales.ToList();
			foreach(TemplateValue templateValue1 in templateVales)
			{
				// The name match is case-sensitive with no normalisation, unlike Add, so a
				// differently cased name adds a second entry.
				if(templateValue1.Type==ttype && string.Equals(templateName,templateValue1.Name))
				{
					templateVales.Remove(templateValue1);
					break;
				}
			}

			// A replaced value moves to the end, which changes the order seen by the name and type
			// list getters.
			templateVales.Add(new TemplateValue(ttype, templateName, templateValue));
			SetTemplateValuesToIInstructionIdent(templateVales);
		}

		public override void Remove(TemplateType type, string templateName)
		{
			IList<TemplateValue> templateVales = GetTemplateValuesFromIInstructionIdent();

			// Copied before editing, as in SetTemplateValue.
			templateVales = templateVales.ToList();
			bool wasfound = false;
			foreach (TemplateValue item in templateVales)
			{
				if (item.Type == type && string.Equals(item.Name, templateName, StringComparison.InvariantCulture))
				{
					wasfound = true;
					templateVales.Remove(item);
					break;
				}
			}

			// When nothing matched, the usage is left untouched and no move algorithm is created.
			if (wasfound)
			{
				SetTemplateValuesToIInstructionIdent(templateVales);
			}
		}
	}
}
