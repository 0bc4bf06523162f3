/*
 * Collects the messages the FLD check-and-repair pass can log, one method per finding and outcome
 * (error, warning or repair). The findings cover template cardinality, floating comments, location
 * details, constant types, connection wiring, ZI order, template values, OR wires, uid comments
 * and TABs between OR and powerline. ReportSuccess is the one method with no arguments.
 */
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Consistency.Logger
{
	internal interface IFLDCheckAndRepairLogger
	{
		void LogInvalidTemplateCardinality(string netTitle, int netId, ICompileUnit compileUnit);
		void LogRepairTemplateCardinality(string netTitle, int netId, ICompileUnit compileUnit);
		void LogDiffentDisplayStates(string netTitle, ICompileUnit compileUnit);
		void LogRepairTemplateCardinalityError(string netTitle, int netId, ICompileUnit compileUnit);
		/// <summary>
		/// Takes only the compile unit, with no net title or details string.
		/// </summary>
		void LogInvalidFloatingComment(ICompileUnit compileUnit);
		void LogUnexpectedFlgNetVersion(ICompileUnit compileUnit);
		/// <summary>
		/// Takes the invalid XML version as a string; LogUnexpectedFlgXmlVersionWarning has the
		/// same parameters, so the caller picks error or warning by the method it calls.
		/// </summary>
		void LogUnexpectedFlgXmlVersion(int netId, string invalidFLDXmlVersion, ICompileUnit compileUnit);
		void LogUnexpectedFlgXmlVersionWarning(int netId, string invalidFLDXmlVersion, ICompileUnit compileUnit);
		void LogRepairFloatingComment(ICompileUnit compileUnit);

		void LogDetailLocationCompareError(string details, ICompileUnit compileUnit);
		void LogDetailLocationCompareRepair(string details, ICompileUnit compileUnit);

		/// <summary>
		/// Methods with an elementUId parameter can point at one element of the net; the others
		/// pass only details and compile unit, or a net title and id.
		/// </summary>
		void LogCheckFLDTypeOfConstantsError(string details, ICompileUnit compileUnit, int elementUId);

		void LogDetailLocationCompareWarning(string details, ICompileUnit compileUnit);

		void LogCheckFLDTypeOfConstantsRepair(string details, ICompileUnit compileUnit, int elementUId);

		void LogCheckConnectionWiringWarning(string details, ICompileUnit compileUnit, int elementUId);
		void LogCheckConnectionWiringError(string details, ICompileUnit compileUnit, int elementUId);
		void LogCheckConnectionWiringRepair(string details, ICompileUnit compileUnit, int elementUId);

		void LogCheckFLDZIOrderCheckRepair(string details, ICompileUnit compileUnit, int elementUId);
		void LogCheckFLDZIOrderCheckError(string details, ICompileUnit compileUnit, int elementUId);
		void LogCheckFLDZIOrderCheckWarning(string details, ICompileUnit compileUnit, int elementUId);

		void LogCheckAllTemplateValuesDefinedError(string details, ICompileUnit compileUnit, int elementUId);
		void LogCheckAllTemplateValuesDefinedRepair(string details, ICompileUnit compileUnit, int elementUId);

		/// <summary>
		/// Takes no arguments, so it carries no compile unit or details.
		/// </summary>
		void ReportSuccess();

		void LogCheckFLDOrWireCheckError(string details, ICompileUnit compileUnit);
		void LogCheckFLDOrWireCheckRepair(string details, ICompileUnit compileUnit);
		void LogRepairUIdComment(string details, ICompileUnit compileUnit);
		void LogInvalidUIdComment(string details, ICompileUnit compileUnit);
		void LogCheckFLDTabBetweenOrAndPowerlineError(string details, ICompileUnit compileUnit);
		void LogCheckTabBetweenOrAndPowerlineRepair(string details, ICompileUnit compileUnit);
		void LogFingerprintAlgoError(string details, ICompileUnit compileUnit);
		void LogCheckTemplateVariablesOfPartsError(string details, ICompileUnit compileUnit);
		void LogCheckTemplateVariablesOfPartsRepair(string details, ICompileUnit compileUnit);
	}
}
