namespace Siemens.Welrator.Lang.FLDiagram.DOL.Consistency.AllTemplateValuesDefined
{
	using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;

	/// <summary>
	/// This is the basic data structure used to describe a template variable.
	///
	/// Whether it is declared. State.
	///
	/// TemplateName should contain the IValue.Name value of the template variable.
	/// State states if the template value is declared. Undeclared usage are found if template value
	/// is not declared, because it is primarily in this case the state is important.
	/// </summary>
	internal class TemplateVariableInfo
	{
		public TemplateVariableInfo()
		{
		}

		/// <summary>
		/// Convenience constructor; the parameterless one is kept for property initialisation.
		/// </summary>
		public TemplateVariableInfo(TemplateValueState state, TemplateType templateType, string templateName)
		{
			this.State = state;
			this.TemplateType = templateType;
			this.TemplateName = templateName;
		}

		/// <summary>
		/// Matters mostly when the value is not declared, since those are the undeclared usages.
		/// </summary>
		public TemplateValueState State { get; set; }

		public TemplateType TemplateType { get; set; }

		public string TemplateName { get; set; }
	}
}
