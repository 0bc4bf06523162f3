/*
 * Collects one instruction's template values (types, operations, cardinalities and call infos)
 * into case-insensitive lookup dictionaries and, for an ident instruction, into parallel
 * name/value lists. Each private constructor first fills the dictionaries through the
 * SetupTemplateDictionaries overload that matches its input, then calls FillTemplateLists, which
 * reads those dictionaries in the instruction's declared parameter order. Instances built from an
 * IInstruction use that instruction to expand library parameters and to create block interface
 * info. Instances built from an InstructionEnum have no instruction, so their lists stay empty and
 * they expand through a NonLibraryInstructionInfo that receives this object. Everything is filled
 * during construction except the lazily cached library parameter array.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Compiler;
using Siemens.Welrator.PlcLanguages.PLInterface;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Compiler
{
	/// <summary> Provides access to the instruction templates of an ident instruction or
	///           an instruction compiler instance. </summary>
	internal class InstructionTemplates : IInstructionTemplates
	{
		#region Private fields

		/// <summary>
		/// Turns template type strings or TypeClass values into software types; the shared base
		/// constructor requires it to be non-null.
		/// </summary>
		private readonly IOperandTypeStringConverter m_TypeConverter;
		private readonly IInstruction m_Instruction;
		/// <summary>
		/// Location of the usage inside the block; only the IInstruction constructor sets it, and
		/// uses it there to look up m_InstructionUsage.
		/// </summary>
		private readonly int m_TemplateValueUId;
		private readonly int m_TemplateValueNetId;
		private readonly IInstructionUsage m_InstructionUsage;

		private readonly InstructionEnum m_InstructionEnum;
		private readonly NonLibraryInstructionInfoFactory m_NonLibraryInstructionInfoFactory;
		private readonly IDictionary<string, object> m_TemplateValues;
		private readonly ITemplateValuesForInstructionCompiler m_TemplateValuesForIC;

		/// <summary>
		/// All lookup dictionaries compare names with invariant culture ignoring case, so "T" and
		/// "t" are the same key and adding both throws ArgumentException from Add.
		/// </summary>
		private readonly IDictionary<string, TypeClass> m_OperandTypeDict = new Dictionary<string, TypeClass>(StringComparer.InvariantCultureIgnoreCase);
		private readonly IDictionary<string, ISplSwType> m_OperandSoftwareTypeDict = new Dictionary<string, ISplSwType>(StringComparer.InvariantCultureIgnoreCase);
		private readonly IDictionary<string, int> m_CardinalityDict = new Dictionary<string, int>(StringComparer.InvariantCultureIgnoreCase);
		private readonly IDictionary<string, Condition> m_OperationDict = new Dictionary<string, Condition>(StringComparer.InvariantCultureIgnoreCase);
		private readonly IDictionary<string, ICallInfo> m_CallInfoDict = new Dictionary<string, ICallInfo>(StringComparer.InvariantCultureIgnoreCase);
		/// <summary>
		/// Parallel lists filled by FillTemplateLists: entry i of a names list belongs to entry i
		/// of the matching value list, e.g. m_TemplateParameterNames[0] has its type in
		/// m_TemplateParameterOperandSoftwareTypes[0].
		/// </summary>
		private readonly IList<string> m_TemplateParameterNames = new List<string>();
		private readonly IList<ISplSwType> m_TemplateParameterOperandSoftwareTypes = new List<ISplSwType>();
		private readonly IList<string> m_TemplateOperationNames = new List<string>();
		private readonly IList<string> m_TemplateOperationTypes = new List<string>();
		private readonly IList<string> m_TemplateCardinalityNames = new List<string>();
		private readonly IList<int> m_TemplateCardinalityTypes = new List<int>();

		/// <summary>
		/// Lazy cache for LibraryParameterInfosAfterExpand; it is null until the first read and
		/// never null afterwards.
		/// </summary>
		private Siemens.Welrator.PlcLanguages.PLInterface.ILibraryParameterInfo[] m_LibraryParameterInfos;

		#endregion


		#region Private constructors

		/// <summary>
		/// Shared base for the other constructors; it only validates and stores the converter, so
		/// the dictionaries are empty until the chained constructor body fills them.
		/// </summary>
		private InstructionTemplates(IOperandTypeStringConverter typeConverter)
		{
			if (typeConverter == null)
				throw new ArgumentNullException("typeConverter");

			m_TypeConverter = typeConverter;
		}

		/// <summary>
		/// The instruction must be non-null because its usage is looked up directly; a missing
		/// usage or handler yields a null list, which leaves all dictionaries and lists empty.
		/// </summary>
		private InstructionTemplates(IOperandTypeStringConverter typeConverter, IInstruction instruction, int templateValueUId, int templateValueNetId) : this(typeConverter)
		{
			m_Instruction = instruction;
			m_TemplateValueUId = templateValueUId;
			m_TemplateValueNetId = templateValueNetId;
			m_InstructionUsage = instruction.GetInstructionUsageForLocation(templateValueNetId, templateValueUId);
			// Passing an IList<TemplateValue> selects the string-parsing overload of
			// SetupTemplateDictionaries.
			IList<TemplateValue> templateValues = m_InstructionUsage?.TemplateValueHandler?.GetTemplateValues();
			SetupTemplateDictionaries(templateValues);
			// Must run after SetupTemplateDictionaries, because FillTemplateLists only copies
			// names that already have a value in the dictionaries.
			FillTemplateLists();
		}

		/// <summary>
		/// Enum-based instance without an IInstruction: m_Instruction stays null, so
		/// FillTemplateLists adds nothing and only the dictionaries carry the values.
		/// </summary>
		private InstructionTemplates(IOperandTypeStringConverter typeConverter, InstructionEnum instruction, NonLibraryInstructionInfoFactory nonLibraryInstructionInfoFactory, IDictionary<string, object> templateValues) : this(typeConverter)
		{
			if (nonLibraryInstructionInfoFactory == null)
				throw new ArgumentNullException("nonLibraryInstructionInfoFactory");

			m_InstructionEnum = instruction;
			m_NonLibraryInstructionInfoFactory = nonLibraryInstructionInfoFactory;
			m_TemplateValues = templateValues ?? new Dictionary<string, object>(0);
			// A null dictionary is skipped by the overload, so all dictionaries stay empty.
			SetupTemplateDictionaries(templateValues);
			FillTemplateLists();
		}

		/// <summary>
		/// Same flow as the dictionary constructor, except that the values arrive already split by
		/// kind and are copied section by section.
		/// </summary>
		private InstructionTemplates(IOperandTypeStringConverter typeConverter, InstructionEnum instruction, NonLibraryInstructionInfoFactory nonLibraryInstructionInfoFactory, ITemplateValuesForInstructionCompiler templateValues) : this(typeConverter)
		{
			if (nonLibraryInstructionInfoFactory == null)
				throw new ArgumentNullException("nonLibraryInstructionInfoFactory");

			m_InstructionEnum = instruction;
			m_NonLibraryInstructionInfoFactory = nonLibraryInstructionInfoFactory;
			m_TemplateValuesForIC = templateValues ?? new TemplateValuesForInstructionCompiler();
			SetupTemplateDictionaries(templateValues);
			FillTemplateLists();
		}

		#endregion


		#region Factories

		/// <summary>
		/// The constructors are private, so every instance is fully filled before a factory returns
		/// it.
		/// </summary>
		public static IInstructionTemplates Create(IOperandTypeStringConverter typeConverter, IInstruction instruction, int templateValueUId, int templateValueNetId)
		{
			return new InstructionTemplates(typeConverter, instruction, templateValueUId, templateValueNetId);
		}

		public static IInstructionTemplates Create(IOperandTypeStringConverter typeConverter, InstructionEnum instruction, NonLibraryInstructionInfoFactory nonLibraryInstructionInfoFactory, IDictionary<string, object> templateValues)
		{
			return new InstructionTemplates(typeConverter, instruction, nonLibraryInstructionInfoFactory, templateValues);
		}

		public static IInstructionTemplates Create(IOperandTypeStringConverter typeConverter, InstructionEnum instruction, NonLibraryInstructionInfoFactory nonLibraryInstructionInfoFactory, ITemplateValuesForInstructionCompiler templateValues)
		{
			return new InstructionTemplates(typeConverter, instruction, nonLibraryInstructionInfoFactory, templateValues);
		}

		#endregion


		#region Private methods

		/// <summary> Fill the template lists. </summary>
		private void FillTemplateLists()
		{
			// Only an ident instruction declares template parameters; for enum-based instances
			// this is null and all six lists stay empty.
			TemplateParameter[] templateParameterInfos = m_Instruction?.TemplateParameterInfo;
			if (templateParameterInfos != null && templateParameterInfos.Length > 0)
			{
				for (int i = 0; i < templateParameterInfos.Length; ++i)
				{
					// Iterating the declared parameters makes list order follow the declaration,
					// not the order of the values. A declared parameter without a value is
					// skipped, and a value whose name is not declared never reaches the lists.
					if (templateParameterInfos[i].Type == TemplateType.Type)
					{
						string name = templateParameterInfos[i].Name;
						ISplSwType operandSoftwareType;
						if (m_OperandSoftwareTypeDict.TryGetValue(name, out operandSoftwareType))
						{
							// The declared name is stored, which may differ in case from the
							// value's key because the lookup ignores case.
							m_TemplateParameterNames.Add(name);
							m_TemplateParameterOperandSoftwareTypes.Add(operandSoftwareType);
						}
					}
					else if (templateParameterInfos[i].Type == TemplateType.Operation)
					{
						string name = templateParameterInfos[i].Name;
						Condition condition;
						if (m_OperationDict.TryGetValue(name, out condition))
						{
							m_TemplateOperationNames.Add(name);
							// Stores the Condition member name as text, so a value given in
							// different case ends up in the enum's own spelling.
							m_TemplateOperationTypes.Add(condition.ToString());
						}
					}
					else if (templateParameterInfos[i].Type == TemplateType.Cardinality)
					{
						string name = templateParameterInfos[i].Name;
						int value;
						if (m_CardinalityDict.TryGetValue(name, out value))
						{
							m_TemplateCardinalityNames.Add(name);
							m_TemplateCardinalityTypes.Add(value);
						}
					}
				}
			}
		}

		/// <summary> Split the template values list into separate dictionaries for use by
		///           FillTemplateLists. </summary>
		private void SetupTemplateDictionaries(IList<TemplateValue> templateValuesInstr)
		{
			IInstruction instruction = m_Instruction;
			// The instruction is always set when the IInstruction constructor calls this overload;
			// only the list can be null here.
			if (templateValuesInstr != null && instruction != null)
			{
				foreach (TemplateValue templateValueInstr in templateValuesInstr)
				{
					switch (templateValueInstr.Type)
					{
						case TemplateType.Cardinality:
							// Int32.Parse throws FormatException for non-numeric text and
							// OverflowException outside the Int32 range; neither is caught here.
							m_CardinalityDict.Add(templateValueInstr.Name, Int32.Parse(templateValueInstr.Value));
							break;

						case TemplateType.Operation:
							// Parsed ignoring case; an unknown name makes Enum.Parse throw
							// ArgumentException.
							Condition condition = (Condition)Enum.Parse(typeof(Condition), templateValueInstr.Value, true);
							m_OperationDict.Add(templateValueInstr.Name, condition);
							break;

						case TemplateType.Type:
							// The same text is converted twice so that both the software type and
							// its TypeClass are stored under one key, which keeps both type
							// dictionaries on identical key sets.
							ISplSwType operandSoftwareType = m_TypeConverter.GetOperandSoftwareType(templateValueInstr.Value);
							m_OperandSoftwareTypeDict.Add(templateValueInstr.Name, operandSoftwareType);
							TypeClass operandType = m_TypeConverter.GetOperandType(templateValueInstr.Value);
							m_OperandTypeDict.Add(templateValueInstr.Name, operandType);
							break;

						default:
							// Any template kind other than the three handled here aborts
							// construction.
							throw new NotImplementedException(string.Format("Unhandled template type '{0}'.", templateValueInstr.Type));
					}
				}
			}
		}
		
		/// <summary> Split the template values into separate dictionaries for use by
		///           FillTemplateLists. </summary>
		private void SetupTemplateDictionaries(IDictionary<string, object> templateValues)
		{
			if (templateValues != null)
			{
				foreach (KeyValuePair<string, object> pair in templateValues)
				{
					// Values are classified by runtime type; a value of any type not tested here
					// is silently ignored.
					if (pair.Value is TypeClass)
					{
						TypeClass type = (TypeClass)pair.Value;
						m_OperandSoftwareTypeDict.Add(pair.Key, m_TypeConverter.GetOperandSoftwareType(type));
						m_OperandTypeDict.Add(pair.Key, type);
					}
					else if (pair.Value is ISplSwType)
					{
						// The TypeClass comes from the software type itself, so both type
						// dictionaries stay in step.
						ISplSwType splSwType = (ISplSwType)pair.Value;
						m_OperandSoftwareTypeDict.Add(pair.Key, splSwType);
						m_OperandTypeDict.Add(pair.Key, splSwType.TypeClass);
					}
					else if (pair.Value is Int32)
					{
						m_CardinalityDict.Add(pair.Key, (Int32)pair.Value);
					}
					else if (pair.Value is Condition)
					{
						m_OperationDict.Add(pair.Key, (Condition)pair.Value);
					}
					else if (pair.Value is string)
					{
						int value;
						if (Int32.TryParse((string)pair.Value, out value))
						{
							m_CardinalityDict.Add(pair.Key, value);
						}
						else
						{
							Condition condition;
							if (Enum.TryParse<Condition>((string)pair.Value, out condition))
							{
								m_OperationDict.Add(pair.Key, condition);
							}
							else
							{
								// A null result means the text is not an operand type, and the
								// entry is left out.
								TypeClass? type = OperandTypeParser.ParseOperandType((string)pair.Value);
								if (type.HasValue)
								{
									m_OperandSoftwareTypeDict.Add(pair.Key, m_TypeConverter.GetOperandSoftwareType(type.Value));
									m_OperandTypeDict.Add(pair.Key, type.Value);
								}
							}
						}
					}
					else if (pair.Value is ICallInfo)
					{
						// Call infos are collected only into the dictionary; FillTemplateLists has
						// no list for them.
						m_CallInfoDict.Add(pair.Key, (ICallInfo)pair.Value);
					}
				}
			}
		}
		
		/// <summary> Split the template values into separate dictionaries for use by
		///           FillTemplateLists. </summary>
		private void SetupTemplateDictionaries(ITemplateValuesForInstructionCompiler templateValues)
		{
			if (templateValues != null)
			{
				// Each section is optional, and a null section contributes nothing. All sections
				// write into the same case-insensitive dictionaries, so a repeated name throws on
				// Add.
				if (templateValues.CallInfo != null)
				{
					foreach (KeyValuePair<string, ICallInfo> pair in templateValues.CallInfo)
					{
						m_CallInfoDict.Add(pair.Key, pair.Value);
					}
				}

				if (templateValues.Cardinality != null)
				{
					foreach (KeyValuePair<string, int> pair in templateValues.Cardinality)
					{
						m_CardinalityDict.Add(pair.Key, pair.Value);
					}
				}

				if (templateValues.Operation != null)
				{
					foreach (KeyValuePair<string, Condition> pair in templateValues.Operation)
					{
						m_OperationDict.Add(pair.Key, pair.Value);
					}
				}

				// OperandType and Type both write both type dictionaries, so a name present in
				// both sections throws ArgumentException.
				if (templateValues.OperandType != null)
				{
					foreach (KeyValuePair<string, TypeClass> pair in templateValues.OperandType)
					{
						TypeClass type = pair.Value;
						m_OperandSoftwareTypeDict.Add(pair.Key, m_TypeConverter.GetOperandSoftwareType(type));
						m_OperandTypeDict.Add(pair.Key, type);
					}
				}

				if (templateValues.Type != null)
				{
					foreach (KeyValuePair<string, ISplSwType> pair in templateValues.Type)
					{
						ISplSwType splSwType = pair.Value;
						m_OperandSoftwareTypeDict.Add(pair.Key, splSwType);
						m_OperandTypeDict.Add(pair.Key, splSwType.TypeClass);
					}
				}
			}
		}

		#endregion


		#region Implementation of IBlockInterfaceInfoFactory

		/// <summary>
		/// Returns null for enum-based instances, which have no instruction.
		/// </summary>
		public IBlockInterfaceInfo CreateBlockInterfaceInfo(string typeOfCompiler)
		{
			IBlockInterfaceInfo bii = null;
			if (m_Instruction != null)
			{
				// The ident manager must implement the internal workflow interface or the cast
				// throws InvalidCastException. Parameter names and types are passed as copies made
				// with ToList.
				bii = ((Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow.IIdentManager)m_Instruction.IdentManager).IdentFactory.CreateBlockInterfaceInfo(m_Instruction, TemplateParameterNames.ToList(), TemplateParameterOperandSoftwareTypes.ToList(), TemplateOperationNames, TemplateOperationTypes, typeOfCompiler);
			}

			return bii;
		}

		#endregion


		#region Implementation of IInstructionTemplates

		/// <summary>
		/// Exposes the live list, not a copy; anything added to it is seen by later calls to
		/// CreateBlockInterfaceInfo.
		/// </summary>
		public IList<string> TemplateParameterNames
		{
			get
			{
				return m_TemplateParameterNames;
			}
		}

		public IList<ISplSwType> TemplateParameterOperandSoftwareTypes
		{
			get
			{
				return m_TemplateParameterOperandSoftwareTypes;
			}
		}

		public IList<string> TemplateOperationNames
		{
			get
			{
				return m_TemplateOperationNames;
			}
		}

		public IList<string> TemplateOperationTypes
		{
			get
			{
				return m_TemplateOperationTypes;
			}
		}

		public IList<string> TemplateCardinalityNames
		{
			get
			{
				return m_TemplateCardinalityNames;
			}
		}

		public IList<int> TemplateCardinalityTypes
		{
			get
			{
				return m_TemplateCardinalityTypes;
			}
		}

		public IInstructionUsage InstructionUsage
		{
			get
			{
				return m_InstructionUsage;
			}
		}

		/// <summary>
		/// Expanded once and cached, so later changes to the template lists or dictionaries are not
		/// reflected.
		/// </summary>
		public ILibraryParameterInfo[] LibraryParameterInfosAfterExpand
		{
			get
			{
				if (m_LibraryParameterInfos == null)
				{
					if (m_Instruction != null)
					{
						// Ident instructions expand from the four parallel lists, passed as array
						// copies.
						m_LibraryParameterInfos = m_Instruction.GetLibraryParameterInfosAfterExpand(TemplateParameterNames.ToArray(), TemplateParameterOperandSoftwareTypes.ToArray(), TemplateCardinalityNames.ToArray(), TemplateCardinalityTypes.ToArray());
					}
					else
					{
						// Only reached from the enum-based constructors, where the factory was
						// checked non-null; the info object reads the template values back through
						// this instance.
						NonLibraryInstructionInfo instr = m_NonLibraryInstructionInfoFactory.CreateNonLibraryInstructionInfo(m_InstructionEnum);
						m_LibraryParameterInfos = instr.GetLibraryParameterInfosAfterExpand(this);
					}

					// A null result is replaced by an empty array, so callers need no null check
					// and the expansion is not repeated.
					if (m_LibraryParameterInfos == null)
					{
						m_LibraryParameterInfos = new ILibraryParameterInfo[0];
					}
				}

				return m_LibraryParameterInfos;
			}
		}

		/// <summary>
		/// Holds the same keys as OperandSoftwareTypeDict, since every type entry is added to both.
		/// </summary>
		public IDictionary<string, TypeClass> OperandTypeDict
		{
			get
			{
				return m_OperandTypeDict;
			}
		}

		public IDictionary<string, ISplSwType> OperandSoftwareTypeDict
		{
			get
			{
				return m_OperandSoftwareTypeDict;
			}
		}

		public IDictionary<string, int> CardinalityDict
		{
			get
			{
				return m_CardinalityDict;
			}
		}

		public IDictionary<string, Condition> OperationDict
		{
			get
			{
				return m_OperationDict;
			}
		}

		public IDictionary<string, ICallInfo> CallInfoDict
		{
			get
			{
				return m_CallInfoDict;
			}
		}

		/// <summary>
		/// Counts each template value once; OperandTypeDict is left out because it repeats
		/// OperandSoftwareTypeDict's keys. For example, one type T, one cardinality N and one call
		/// info give 3.
		/// </summary>
		public int TemplateValueCount
		{
			get
			{
				return (OperandSoftwareTypeDict?.Count ?? 0)
					 + (CardinalityDict?.Count ?? 0)
					 + (OperationDict?.Count ?? 0)
					 + (CallInfoDict?.Count ?? 0);
			}
		}

		#endregion

	}
}
