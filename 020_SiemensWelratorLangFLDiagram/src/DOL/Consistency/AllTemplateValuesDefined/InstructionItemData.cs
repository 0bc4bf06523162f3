namespace Siemens.Welrator.Lang.FLDiagram.DOL.Consistency.AllTemplateValuesDefined
{
	using System.Collections.Generic;

	using Siemens.Welrator.Lang.CrossReference.DOLExternal;
	using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;

	/// <summary>
	/// This is the basic data structure of the FLDCheckAllTemplateValuesDefined.
	/// It contains an InstructionInCU which is the FLDCheckAllTemplateValuesDefined is performed on. The
	/// TemplateValues and TemplateVariables are values that the InstructionInCU has. It also contains an XRefInCU
	/// which is the XRef of the IInstruction. The detailedResult contains the detailed resul of the check.
	/// </summary>
	internal class InstructionItemData
	{
		/// <summary>
		/// The instruction whose template placeholders are checked.
		/// </summary>
		public IInstruction InstructionInCU { get; set; }

		public CrossRefLocation XRefInCU { get; set; }

		/// <summary>
		/// One entry per template variable, giving its declared state.
		/// </summary>
		public IList<TemplateVariableInfo> DetailedResult { get; set; }

		/// <summary>
		/// Values found on the instruction, grouped by template type; compared with
		/// TemplateVariables.
		/// </summary>
		public IDictionary<TemplateType, IList<string>> TemplateValues { get; set; }

		public IDictionary<TemplateType, IList<string>> TemplateVariables { get; set; }
	}
}
