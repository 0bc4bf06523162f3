/*
 * Checks that the cardinality template values supplied for an instruction agree with what its
 * library element expects. Only the instruction's template parameters of type Cardinality are
 * considered, and their count must equal the number of supplied cardinality values. Each of them
 * then gets an expected cardinality from the library element services, computed from the supplied
 * data types, operations and the compiler string, and the supplied value with the same name must
 * equal it and lie within the parameter's Min and Max.
 */
using System;
using System.Collections.Generic;
using Siemens.Welrator.Lang.IdentManager.DOL.IdentBl.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOL.TypeSystem;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;

namespace Siemens.Welrator.Lang.IdentManager.DOL.IdentBl
{
	internal class TemplateCardinalityEvaluator : ITemplateCardinalityEvaluator
	{
		/// <summary>
		/// Template parameter definitions of the instruction; filtered for cardinality entries anew
		/// on every check.
		/// </summary>
		private readonly TemplateParameter[] m_TemplateParameterInfoOfInstruction;
		private readonly ILibraryElementServicesPrivate m_LibraryElementServices;

		internal TemplateCardinalityEvaluator(TemplateParameter[] templateParameterInfo, ILibraryElementServicesPrivate libraryElementServices)
		{
			m_TemplateParameterInfoOfInstruction = templateParameterInfo;
			m_LibraryElementServices = libraryElementServices;
		}

		/// <summary>
		/// Checks for each template parameter info of a libraryelement whether the templates parameters values
		/// cardinalities match to its defined expected cardinality
		/// </summary>
		/// <param name="templateParameter">Set of template values</param>
		/// <param name="typeOfCompiler">Compiler string of library element</param>
		/// <returns>True if cardinalities match, false it they don't</returns>
		public bool DoesTemplateValueCardinalityMatchInstruction(ITemplateParameterLists templateParameter, string typeOfCompiler)
		{
			var templateCardinalitiesOfTemplateParameterInfos = GetTemplateCardinalitiesOfTemplateParameterInfos();

			// The count check is only a first filter; a lookup by name follows, so equal counts
			// with different names still fail.
			if (AmountOfCardinaltiyInformationOfTemplateValuesAndTemplateParameterInfoDoesNotMatch(templateParameter, templateCardinalitiesOfTemplateParameterInfos))
				return false;

			var templateValueCardinalities = GetTemplateValueCardinalities(templateParameter);

			return DoesTemplateValueCardinalityMatchInstruction(typeOfCompiler, templateCardinalitiesOfTemplateParameterInfos, templateValueCardinalities, templateParameter);
		}

		private bool DoesTemplateValueCardinalityMatchInstruction(string typeOfCompiler,
			IList<TemplateParameter> templateCardinalitiesOfTemplateParameterInfos, Dictionary<string, int> templateValueCardinalities, ITemplateParameterLists templateParameter)
		{
			foreach (var templateCardinalityOfTemplateParameterInfo in templateCardinalitiesOfTemplateParameterInfos)
			{
				// The expectation is requested with all supplied data type and operation values
				// and the compiler string, not just the cardinality being checked.
				var expectedCardinality = m_LibraryElementServices.GetTemplateCardinality(templateCardinalityOfTemplateParameterInfo.Name, templateParameter.DataTypeNames,
					templateParameter.DataTypeValues, templateParameter.OperationNames, templateParameter.OperationValues,typeOfCompiler);

				// -1 means no cardinality is expected; the parameter is skipped even if a value
				// was supplied for it.
				if (NoCardinalityExpected(expectedCardinality))
					continue;

				int currentCardinality;
				// An expected parameter without a supplied value of the same name fails the whole
				// check.
				if (RequiredTemplateCardinalityValueIsNotDefined(templateValueCardinalities,
					templateCardinalityOfTemplateParameterInfo, out currentCardinality))
					return false;

				if (!CurrentCardinalityMatchesExpectation(currentCardinality, expectedCardinality, templateCardinalityOfTemplateParameterInfo))
					return false;
			}

			return true;
		}

		private static bool CurrentCardinalityMatchesExpectation(int currentCardinality, int expectedCardinality, TemplateParameter templateCardinalityOfTemplateParameterInfo)
		{
			// The supplied value must equal the expectation and also lie within the inclusive
			// Min..Max; e.g. with Min 2, Max 8 and expected 4, a value of 4 passes while 3 fails,
			// and an expected 10 can never be met.
			return currentCardinality==expectedCardinality && currentCardinality >= templateCardinalityOfTemplateParameterInfo.Min && currentCardinality <= templateCardinalityOfTemplateParameterInfo.Max;
		}

		private static bool NoCardinalityExpected(int expectedCardinality)
		{
			return expectedCardinality == -1;
		}

		private static bool RequiredTemplateCardinalityValueIsNotDefined(Dictionary<string, int> templateValueCardinalities, TemplateParameter templateCardinalityOfTemplateParameterInfo, out int currentCardinality)
		{
			return !templateValueCardinalities.TryGetValue(templateCardinalityOfTemplateParameterInfo.Name, out currentCardinality);
		}

		private static Dictionary<string, int> GetTemplateValueCardinalities(ITemplateParameterLists templateParameter)
		{
			var templateValueCardinalities = new Dictionary<string, int>();
			// Names and values are paired by index; Dictionary.Add throws ArgumentException if the
			// same cardinality name appears twice.
			for (var i = 0; i < templateParameter.CardinalityNames.Count; i++)
			{
				templateValueCardinalities.Add(templateParameter.CardinalityNames[i], templateParameter.CardinalityValues[i]);
			}
			return templateValueCardinalities;
		}

		private static bool AmountOfCardinaltiyInformationOfTemplateValuesAndTemplateParameterInfoDoesNotMatch(ITemplateParameterLists templateParameter, IList<TemplateParameter> templateCardinalitiesOfTemplateParameterInfos)
		{
			return templateCardinalitiesOfTemplateParameterInfos.Count != templateParameter.CardinalityNames.Count;
		}

		/// <summary>
		/// Keeps definition order; type and string template parameters are ignored here.
		/// </summary>
		private IList<TemplateParameter> GetTemplateCardinalitiesOfTemplateParameterInfos()
		{
			IList<TemplateParameter> templateCardinalitiesOfTemplateParameterInfos = new List<TemplateParameter>();
			foreach (var tempPara in m_TemplateParameterInfoOfInstruction)
			{
				if (tempPara.Type == TemplateType.Cardinality)
				{
					templateCardinalitiesOfTemplateParameterInfos.Add(tempPara);
				}
			}
			return templateCardinalitiesOfTemplateParameterInfos;
		}
	}
}
