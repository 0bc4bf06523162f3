/*
 * Carries the input for an equation: EquationContext fixes the equation text, cardinality and
 * operand type at construction. Its UIInfo, which holds a cursor position, is a settable property
 * that stays null until it is assigned.
 */
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;

namespace Siemens.Welrator.PlcLanguages.FLGraphicEditor
{
	public class UIInfo
	{
		private int m_CursorPosition;

		public int CursorPosition
		{
			get { return this.m_CursorPosition; }
			set { this.m_CursorPosition = value; }
		}
	}

	public class EquationContext
	{
		private string m_Equation;
		private int m_Cardinality;
		private TypeClass m_OperandType;
		private UIInfo m_UIInfo;

		public UIInfo UIInfo
		{
			get { return this.m_UIInfo; }
			set { this.m_UIInfo = value; }
		}

		public string Equation
		{
			get { return m_Equation; }
		}

		public int Cardinality
		{
			get { return m_Cardinality; }
		}

		public TypeClass OperandType
		{
			get { return m_OperandType; }
		}

		public EquationContext(string equation, int cardinality, TypeClass type)
		{
			this.m_Equation = equation;
			this.m_Cardinality = cardinality;
			this.m_OperandType = type;
		}
	}
}
