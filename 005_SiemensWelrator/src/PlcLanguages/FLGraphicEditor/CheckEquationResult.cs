/*
 * Read-only result of checking an equation. It bundles validity, a new equation, a cardinality, a
 * character range to highlight and a message cell, all set only through the constructor. Being a
 * struct, default(CheckEquationResult) has IsValid false, null equation and message cell, and
 * cardinality 0.
 */
using System.Drawing;
using Siemens.Automation.CommonServices;

namespace Siemens.Welrator.PlcLanguages.FLGraphicEditor
{
	public struct CheckEquationResult
	{
		private bool m_IsValid;
		private string m_NewEquation;
		private int m_NewCardinality;
		private CharacterRange m_Highlight;
		private IMessageCell m_MessageCell;

		public bool IsValid
		{
			get { return m_IsValid; }
		}

		public string NewEquation
		{
			get { return m_NewEquation; }
		}

		public int NewCardinality
		{
			get { return m_NewCardinality; }
		}

		public CharacterRange Highlight
		{
			get { return m_Highlight; }
		}

		public IMessageCell MessageCell
		{
			get { return m_MessageCell; }
		}

		public CheckEquationResult(bool isValid, string newEquation, int newCardinality, CharacterRange highlight, IMessageCell messageCell)
		{
			this.m_IsValid = isValid;
			this.m_NewEquation = newEquation;
			this.m_NewCardinality = newCardinality;
			this.m_Highlight = highlight;
			this.m_MessageCell = messageCell;
		}
	}
}
