/*
 * Splits a list of template values into parallel name and value lists per kind: operation strings,
 * data types and cardinalities. Each pair of lists shares indices, so the n-th name belongs to the
 * n-th value, and the cardinality evaluator pairs them that way. Data type values are resolved
 * into types for the given PLC, and cardinality values are parsed as integers.
 */
using System;
using System.Collections.Generic;
using Siemens.Welrator.Lang.IdentManager.DOL.IdentBl.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOL.TypeSystem;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.IdentManager;

namespace Siemens.Welrator.Lang.IdentManager.DOL.IdentBl
{
	internal class TemplateParameterLists : ITemplateParameterLists
	{
		public IList<string> DataTypeNames { get; private set; }
		public IList<ISplSwType> DataTypeValues { get; private set; }
		public IList<string> OperationNames { get; private set; }
		public IList<string> OperationValues { get; private set; }
		public IList<string> CardinalityNames { get; private set; }
		public IList<int> CardinalityValues { get; private set; }

		/// <summary>
		/// PLC info used only to resolve data type values into types.
		/// </summary>
		private readonly VELVOTROInfo m_PLC;

		internal TemplateParameterLists(IList<TemplateValue> templateValues, VELVOTROInfo plc)
		{
			m_PLC = plc;
			InitializeLists(templateValues);
		}

		private void InitializeLists(IList<TemplateValue> templateValues)
		{
			CreateLists();
			FillLists(templateValues);
		}

		private void FillLists(IList<TemplateValue> templateValues)
		{
			foreach (var templateValue in templateValues)
			{
				AddTemplateValueToLists(templateValue);
			}
		}

		private void CreateLists()
		{
			DataTypeNames = new List<string>();
			DataTypeValues = new List<ISplSwType>();
			OperationNames = new List<string>();
			OperationValues = new List<string>();
			CardinalityNames = new List<string>();
			CardinalityValues = new List<int>();
		}

		private void AddTemplateValueToLists(TemplateValue templateValue)
		{
			// Values whose type is none of String, Type or Cardinality are dropped without notice.
			switch (templateValue.Type)
			{
				default:
					return;
				case TemplateType.String:
					AddOperation(templateValue);
					return;
				case TemplateType.Type:
					AddDataType(templateValue);
					return;
				case TemplateType.Cardinality:
					AddCardinality(templateValue);
					return;
			}
		}

		/// <summary>
		/// The name is added before the value is parsed; a parse failure throws
		/// IdentManagerException and ends construction, so no instance with unequal lists is handed
		/// out.
		/// </summary>
		private void AddCardinality(TemplateValue templateValue)
		{
			CardinalityNames.Add(templateValue.Name);
			int valueAsInt;
			// E.g. "3" gives 3, while "abc", an empty or a null value fails and throws.
			if (!int.TryParse(templateValue.Value, out valueAsInt))
				throw new IdentManagerException("Invalid cardinality of Templateparameter");

			CardinalityValues.Add(valueAsInt);
		}

		private void AddDataType(TemplateValue templateValue)
		{
			DataTypeNames.Add(templateValue.Name);
			// The value string is read as an operand type string for m_PLC, and only the resulting
			// SplSwType is kept.
			DataTypeValues.Add(ImTypeFactory.CreateImTypeFromOperandTypeString(templateValue.Value,m_PLC).SplSwType);
		}

		private void AddOperation(TemplateValue templateValue)
		{
			// Operation values are kept as raw strings.
			OperationNames.Add(templateValue.Name);
			OperationValues.Add(templateValue.Value);
		}
	}
}
