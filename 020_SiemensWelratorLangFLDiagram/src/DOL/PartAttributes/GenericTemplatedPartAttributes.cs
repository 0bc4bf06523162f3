/*
 * Keeps an instruction part's template parameters (type variables, cardinalities and conditions)
 * as string name/value pairs. The pairs are grouped by template kind in one nested dictionary that
 * is created on first access, and the class translates them for type queries and for the
 * instruction compiler. The gate family's template parameter infos decide which type-variable
 * names stand for the input position (SrcType) and the output position (DestType). Getters turn
 * the stored string into a TypeClass through the net's operand type converter, and setters store
 * the TypeClass's string form. A separate list of type-variable names, compared ignoring case,
 * records which ones are in auto mode, and CheckAutoMode uses it to ask the compiler for a type
 * derived from the part's input references.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.GateInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.NetElement;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram;
using Siemens.Welrator.PlcLanguages.Compiler;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.Lang.Types.DOLInternal.TypeSystem;
using MathType = Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.PartAttributes
{
	/// <summary>
	/// Base class for attributes that are usually used for intructions with templated parameters.
	/// </summary>
	/// <remarks>Derived classes are used for Bloxx, Pox or Shco parts usually.</remarks>
	internal class GenericTemplatedPartAttributes : PartAttributes
	{
		/// <summary>
		/// Stores info about template names with their number structure
		/// </summary>
		/// <remarks>
		/// We use one dictionary that is created <c>lazyly</c> for all uses. 
		/// This is usually a smaller dictioary.
		/// The other alternative is to use three dictionaries for all template 
		/// uses. They are important during the compilation and on each multiple 
		/// use of this partattribute.
		/// The decision to use the combined one is based on the properties of
		/// the library (that is used up to now) and it may lead to wrong behavior
		/// if there are other rules (like most of the visible templates are not
		/// used)
		/// </remarks>
		private IDictionary<TemplateType, IDictionary<string, string>> m_TemplateKindNameValue;

		/// <summary>
		/// Gate whose family supplies the template parameter infos that map a TemplatePos to
		/// type-variable names; both the constructor and SetGate reject null.
		/// </summary>
		private IFLDGate m_Gate;
		/// <summary>
		/// Names of type variables with auto mode switched on; null whenever none are active, so
		/// every reader must handle null.
		/// </summary>
		private IList<string> m_TemplateTypesWhereAutoModeIsActive;

		internal GenericTemplatedPartAttributes(IFLDNet net, IFLDGate gate) : base(net)
		{
			m_Gate = gate ?? throw new ArgumentNullException("gate");
		}
	
		#region PartAttributes interface

		public override IDictionary<TemplateType, IDictionary<string, string>> TemplateKindNameValue
		{
			// Creates an empty outer dictionary on first read, so callers of the getter never
			// receive null; after the setter stores null, the next read creates a fresh empty one.
			get
			{
				if (m_TemplateKindNameValue == null)
				{
					m_TemplateKindNameValue = new Dictionary<TemplateType, IDictionary<string, string>>(1);
				}
				return m_TemplateKindNameValue;
			}
			set
			{
				m_TemplateKindNameValue = value;
			}
		}

		public override TypeClass SrcType
		{
			get
			{
				// Looks for a type variable at the input position and converts its stored string;
				// the result is 0 when no parameter matches or no value is stored for it.
				var TemplateParameterInfos = m_Gate.Family.TemplateParameterInfo;
				return GetTypeFromTemplateInfo(TemplatePos.InputTemplateType, TemplateParameterInfos);
			}
			set
			{
				// Writes the type's string form under every type variable at the input position,
				// adding entries that do not exist yet.
				var TemplateParameterInfos = m_Gate.Family.TemplateParameterInfo;
				SetTypeForTemplatePos(TemplatePos.InputTemplateType, TemplateParameterInfos, value);
			}
		}

		public override TypeClass DestType
		{
			get
			{
				var TemplateParameterInfos = m_Gate.Family.TemplateParameterInfo;
				return GetTypeFromTemplateInfo(TemplatePos.OutputTemplateType, TemplateParameterInfos);
			}
			set
			{
				var TemplateParameterInfos = m_Gate.Family.TemplateParameterInfo;
				SetTypeForTemplatePos(TemplatePos.OutputTemplateType, TemplateParameterInfos, value);
			}
		}

		/// <summary>
		/// Inserts an empty inner dictionary for a missing kind, so merely reading
		/// CardinalityTemplateDict, TypeTemplateDict or OperationTemplateValues adds that kind to
		/// TemplateKindNameValue; the counts then still report 0 for it.
		/// </summary>
		protected IDictionary<string, string> GetTemplateDict(TemplateType templateType)
		{
			IDictionary<TemplateType, IDictionary<string,string>> dict = TemplateKindNameValue;
			if(!dict.ContainsKey(templateType))
			{
				dict[templateType] = new Dictionary<string,string>();
			}
			return dict[templateType];
		}

		/// <summary>
		/// Dictionary.Add throws ArgumentException when templateName already exists for this kind;
		/// SetTemplateValue is the call that overwrites an existing value.
		/// </summary>
		public virtual void Add(TemplateType type, string templateName, string templateValue)
		{
			IDictionary<TemplateType, IDictionary<string,string>> dict = TemplateKindNameValue;
			if(!dict.ContainsKey(type))
			{
				dict.Add(type,new Dictionary<string,string>(1));
			}
			IDictionary<string, string> tempDict = dict[type];
			tempDict.Add(templateName,templateValue);
		}

		/// <summary>
		/// Overwrites the value if the name already exists for this kind, otherwise adds it through
		/// Add, which also creates the kind when needed.
		/// </summary>
		public override void SetTemplateValue(TemplateType ttype, string templateName, string templateValue)
		{
			IDictionary<TemplateType, IDictionary<string,string>> dict = TemplateKindNameValue;
			if(dict.ContainsKey(ttype) && dict[ttype].ContainsKey(templateName))
			{
				dict[ttype][templateName] = templateValue;
			}
			else
			{
				this.Add(ttype, templateName, templateValue);
			}
		}

		/// <summary>
		/// Returns null when either the kind or the name is absent; it never creates entries.
		/// </summary>
		public override string GetTemplateValue(TemplateType type, string templateName)
		{
			IDictionary<TemplateType, IDictionary<string,string>> dict = TemplateKindNameValue;
			string ret = null;
			if(dict.ContainsKey(type) && dict[type].ContainsKey(templateName))
			{
				ret = dict[type][templateName];
			}
			return ret;
		}

		public override void Remove(TemplateType type, string templateName)
		{

			IDictionary<TemplateType, IDictionary<string, string>> dict = TemplateKindNameValue;
			if (dict.ContainsKey(type) && dict[type].ContainsKey(templateName))
			{
				dict[type].Remove(templateName);
			}
		}

		/// <summary>
		/// Drops every name of one kind at once; Clear() below drops all kinds, and the next access
		/// recreates an empty dictionary.
		/// </summary>
		public void Clear(TemplateType type)
		{
			if(TemplateKindNameValue.ContainsKey(type))
			{
				TemplateKindNameValue.Remove(type);
			}
		}

		public void Clear()
		{
			m_TemplateKindNameValue = null;
		}

		public override IDictionary<string, string> CardinalityTemplateDict
		{
			get { return GetTemplateDict(TemplateType.Cardinality); }
		}

		public override IDictionary<string, string> TypeTemplateDict
		{
			get { return GetTemplateDict(TemplateType.TypeVariable); }
		}

		public override IDictionary<string, string> OperationTemplateValues
		{
			get { return GetTemplateDict(TemplateType.Condition); }
		}

		/// <summary>
		/// Reads through the lazy property but checks ContainsKey, so counting never adds a kind; a
		/// missing kind counts as 0.
		/// </summary>
		private int NumberOfTemplateVariables(TemplateType type)
		{
			int ret = 0;
			if(TemplateKindNameValue.ContainsKey(type))
			{
				ret = TemplateKindNameValue[type].Count;
			}
			return ret;
		}

		public override int NumberOfOperations
		{
			get
			{
				return NumberOfTemplateVariables(TemplateType.Condition);
			}
		}

		public override int NumberOfTypes
		{
			get
			{
				return NumberOfTemplateVariables(TemplateType.TypeVariable);
			}
		}

		/// <summary>
		/// Assume that there is only one template cardinality defined the instruction template
		/// (has to be checked by the library - if not this method will behave badly!!!)
		/// </summary>
		public override int NumberOfCardinalities
		{
			get
			{
				return NumberOfTemplateVariables(TemplateType.Cardinality);
			}
		}

		/// <summary>
		/// Succeeds only with exactly one cardinality entry; for example {"N":"3"} yields card 3
		/// and true, while zero or two entries leave card at -1 and return false.
		/// </summary>
		public override bool TryGetSingleCard(out int card)
		{
			card = -1;
			if (NumberOfCardinalities == 1)
			{
				// assume anything or crash 
				var cardStr = CardinalityTemplateDict.Values.FirstOrDefault();
				// unsafe casting
				card = int.Parse(cardStr);
				return true;
			}
			return false;
		}

		/// <summary>
		/// Overload for the gate family's IFamilyTemplateInfo array; if several type variables
		/// share the position, all of them receive the same type.
		/// </summary>
		protected void SetTypeForTemplatePos(TemplatePos pos, IFamilyTemplateInfo[] TemplateParameterInfos, TypeClass ot)
		{
			foreach (IFamilyTemplateInfo tpi in TemplateParameterInfos)
			{
				if ((tpi.Type == TemplateType.TypeVariable) &&
					(tpi.Pos == pos))
				{
					SetTemplateValue(TemplateType.TypeVariable, tpi.Name, ot.ToString());
				}
			}
		}

		protected void SetTypeForTemplatePos(TemplatePos pos, TemplateParameter[] TemplateParameterInfos, TypeClass ot)
		{
			foreach (TemplateParameter tpi in TemplateParameterInfos)
			{
				if (tpi.Type == TemplateType.TypeVariable && tpi.Pos == pos)
				{
					SetTemplateValue(TemplateType.TypeVariable, tpi.Name, ot.ToString());
				}
			}
		}

		/// <summary>
		/// Besides type variables at the requested position, this overload also accepts a parameter
		/// named "return_type" with Unknown position as the output type, and reads its stored value
		/// directly from TypeTemplateDict.
		/// </summary>
		protected TypeClass GetTypeFromTemplateInfo(TemplatePos pos, TemplateParameter[] TemplateParameterInfos)
		{
			foreach (TemplateParameter tpi in TemplateParameterInfos)
			{
				if (tpi.Type == TemplateType.TypeVariable && tpi.Pos == pos)
				{
					if (tpi.Name != null && TypeTemplateDict != null && TypeTemplateDict.ContainsKey(tpi.Name))
					{
						string strSwType = TypeTemplateDict[tpi.Name];
						return this.Net.Dependency.OperandTypeConverter.GetOperandType(strSwType);
					}
				}
				else if (pos == TemplatePos.OutputTemplateType && tpi.Pos == TemplatePos.Unknown && tpi.Name == "return_type")
				{
					string strSwType = TypeTemplateDict[tpi.Name];
					return this.Net.Dependency.OperandTypeConverter.GetOperandType(strSwType);
				}
			}
			// 0 means no type was found; callers compare the result against 0 or MathType.none.
			return 0;
		}

		private TypeClass GetTypeFromTemplateInfo(TemplatePos pos, IFamilyTemplateInfo[] TemplateParameterInfos)
		{
			foreach (IFamilyTemplateInfo tpi in TemplateParameterInfos)
			{
				if (tpi.Type == TemplateType.TypeVariable && tpi.Pos == pos && tpi.Name != null && TypeTemplateDict != null &&
					TypeTemplateDict.ContainsKey(tpi.Name))
				{
					string strSwType = TypeTemplateDict[tpi.Name];
					return this.Net.Dependency.OperandTypeConverter.GetOperandType(strSwType);
				}
			}
			return 0;
		}

		/// <summary>
		/// Unknown or null names fall back to the software type built from MathType.none.
		/// </summary>
		public override ISplSwType GetOperandSoftwareType(string templateName)
		{
			IDictionary<string, string> d = TypeTemplateDict;
			if (null != templateName && d != null && d.ContainsKey(templateName))
			{
				string strSwType = d[templateName];
				return this.Net.Dependency.OperandTypeConverter.GetOperandSoftwareType(strSwType);
			}
			return TypeSystemUtilities.ToOperandSoftwareType(MathType.none, false);
		}

		/// <summary>
		/// Only the first type variable, in dictionary order, that has auto mode on triggers a
		/// compiler query, and the loop stops after it. The compiler's type is then mapped through
		/// MathTypeFromType. The result stays none if no variable is in auto mode or the compiler
		/// returns none.
		/// </summary>
		public override TypeClass CheckAutoMode(IFLDPart part)
		{
			var autoModeType = MathType.none;
			foreach (var item in TypeTemplateDict)
			{
				if (IsAutoModeIsActivatedForTemplateType(item.Key))
				{
					ICompilerUtility compilerUtility = part.Net.Dependency.BlockLogicExtractionInterface.CreateCompilerUtility();
					TypeClass autoModeCompilerType = compilerUtility.GetAutoModeType(part.AccessHelper.GetInputReferences());
					if (autoModeCompilerType == MathType.none)
					{
						break;
					}
					autoModeCompilerType = compilerUtility.MathTypeFromType(autoModeCompilerType);
					autoModeType = autoModeCompilerType;
					break;
				}
			}
			return autoModeType;
		}

		/// <summary>
		/// Condition values are parsed ignoring case into the Condition enum, and cardinalities are
		/// parsed with int.Parse; kinds outside the three known ones are skipped.
		/// </summary>
		public override void AddTemplateValues(ITemplateValuesForInstructionCompiler templateValues)
		{
			foreach (KeyValuePair<TemplateType, IDictionary<string, string>> templateKind in TemplateKindNameValue)
			{
				foreach (KeyValuePair<string, string> templateValue in templateKind.Value)
				{
					switch (templateKind.Key)
					{
						case TemplateType.TypeVariable:
							templateValues.AddType(templateValue.Key, Net.Dependency.OperandTypeConverter.GetOperandSoftwareType(templateValue.Value));
							break;
						case TemplateType.Cardinality:
							templateValues.AddCardinality(templateValue.Key, int.Parse(templateValue.Value));
							break;
						case TemplateType.Condition:
							templateValues.AddOperation(templateValue.Key, (Condition)Enum.Parse(typeof(Condition), templateValue.Value, true));
							break;
						default:
							break;
					}
				}
			}
		}

		public override bool IsAutoModeIsActivatedForAnyTemplateType()
		{
			// When the list is null, the null-conditional yields null, and null > 0 evaluates to
			// false.
			return m_TemplateTypesWhereAutoModeIsActive?.Count > 0;
		}

		public override bool IsAutoModeIsActivatedForTemplateType(string templateVariableName)
		{
			// The comparison with true is needed because ?. makes the result bool?, and a null
			// list must count as inactive.
			if (m_TemplateTypesWhereAutoModeIsActive?.Contains(templateVariableName, StringComparer.InvariantCultureIgnoreCase) ==
				true)
			{
				return true;
			}
			return false;
		}

		public override void SetAutoModeIsActiveForTemplateType(bool active, string templateVariableName)
		{
			// Acts only when the requested state differs from the current one, so enabling twice
			// does not add a duplicate name.
			if (IsAutoModeIsActivatedForTemplateType(templateVariableName) != active)
			{
				if (active)
				{
					if (m_TemplateTypesWhereAutoModeIsActive == null)
					{
						m_TemplateTypesWhereAutoModeIsActive = new List<string>(1);
					}
					m_TemplateTypesWhereAutoModeIsActive.Add(templateVariableName);
				}
				else
				{
					if (m_TemplateTypesWhereAutoModeIsActive != null)
					{
						// List.Remove matches case-sensitively; if the name was stored with
						// different casing, the Where filter removes it ignoring case instead.
						if (!m_TemplateTypesWhereAutoModeIsActive.Remove(templateVariableName))
						{
							m_TemplateTypesWhereAutoModeIsActive =
								m_TemplateTypesWhereAutoModeIsActive.Where(a => !string.Equals(a, templateVariableName, StringComparison.InvariantCultureIgnoreCase)).ToList();
						}
						// Resetting an emptied list to null keeps the rule that null means no
						// active auto mode.
						if (m_TemplateTypesWhereAutoModeIsActive?.Count == 0)
						{
							m_TemplateTypesWhereAutoModeIsActive = null;
						}
					}
				}
			}
		}

		#endregion

		protected delegate void StoreTemplateInfo(string sName, string sVal, System.Xml.XmlElement xe);

		/// <summary>
		/// Lets derived classes replace the gate after construction while keeping the same non-null
		/// rule as the constructor.
		/// </summary>
		protected void SetGate(IFLDGate gate)
		{
			if (gate == null)
			{
				throw new ArgumentNullException("gate");
			}
			m_Gate = gate;
		}
	}
}
