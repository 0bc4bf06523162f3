/*
 * Holds one parsed piece of an operand: its kind, display name, range of captured token indices,
 * optional DB and bit numbers, and index expressions. The Descendant link chains further parts.
 */
using System.Collections.Generic;
using System.Diagnostics;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
	[DebuggerDisplay("{Kind}({DispName}), CapturedTokens = {FirstIndex}..{LastIndex}{Descendant!=null?\", HasDescendant\":\"\"}")]
	internal class OperandPart
	{
		internal enum OperandKind
		{
			StructuredAccess,
			Constant,
			SimpleAccess,
			Identifier,
			ParaPointer,
			ModifiedSimple
		}

		private List<string> m_Indices;

		public SimpleAccessModifier AccessModifier { get; set; }

		public byte BitNumber { get; set; }

		public ushort DBNumber { get; set; }

		internal int FirstIndex { get; set; }

		internal int LastIndex { get; set; }

		internal OperandPart Descendant { get; set; }

		internal OperandKind Kind { get; set; }

		/// <summary>
		/// The value stays null until an index is added; after that, each read returns a new array,
		/// so changes to it do not reach the stored list.
		/// </summary>
		internal string[] Indices
		{
			get
			{
				if (m_Indices == null)
				{
					return null;
				}
				return m_Indices.ToArray();
			}
		}

		internal string DispName { get; set; } = "";

		internal bool IsDBComplexAccess { get; set; }

		internal bool IsComplexAccess { get; set; }

		internal void AddIndex(string index)
		{
			if (m_Indices == null)
			{
				m_Indices = new List<string>();
			}
			m_Indices.Add(index);
		}

		/// <summary>
		/// indices must not be null, and the capacity preset applies only when the list does not
		/// yet exist.
		/// </summary>
		internal void AddIndices(string[] indices)
		{
			if (m_Indices == null)
			{
				m_Indices = new List<string>(indices.Length);
			}
			m_Indices.AddRange(indices);
		}
	}
}
