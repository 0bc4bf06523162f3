using Siemens.Automation.CommonServices;

namespace Siemens.Welrator.Safety.Editors.KopFup.SyntaxCheck.Rules.Result
{
	/// <summary>
	/// Represents the result of a validation by an ISyntaxCheckRule
	/// </summary>
	internal class SyntaxCheckRuleResult
	{
		/// <summary>
		/// When IsSuccessful is false, then the message from this property shall be used, which describes why this rule validation failed
		/// </summary>
		internal IMessageCell? MessageCell { get { return m_MessageCell; } set { this.IsSuccessful = false; this.m_MessageCell = value; } }
		private IMessageCell? m_MessageCell;

		/// <summary>
		/// Indicates if this rule was successful
		/// </summary>
		internal bool IsSuccessful { get; private set; } = true;

        public SyntaxCheckRuleResult()
        { }
	}
}
