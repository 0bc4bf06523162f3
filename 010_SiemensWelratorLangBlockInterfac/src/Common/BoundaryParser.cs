/*
 * Takes a type string that contains '[', splits off array dimensions and a string length, and
 * turns each boundary into either a numeric boundary or a constant boundary bound to the
 * containing part's structural constants. The constructor does all parsing: array dimensions
 * first, which also sets the element type, then the string length on that element type. The
 * Normalized getters rebuild the type text from the parsed boundaries, hiding local constants when
 * the part is in an inherited context. Constant boundaries need a line with a containing part;
 * without one, a non-numeric boundary throws.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using _TypeDataImpl = Siemens.Welrator.Lang.BlockInterface.Common._TypeDataImpl;
using TypeSystem = Siemens.Welrator.Lang.Types.DOLInternal.TypeSystem;
namespace Siemens.Welrator.Lang.BlockInterface.Common
{
	/// <summary>
	/// Goes through a type string. On array types returns the element type and the parsed boundaries.
	/// On string types returns the element type and the parsed string length.
	/// Just replaces constants in the boundaries with representations using the instance specific constants.
	/// </summary>
	internal sealed class BoundaryParser
	{
		#region *** Public Properties ********
		/// <summary>
		/// Null when the type has no array part; a dynamic dimension takes the shared
		/// DynamicDimension entry.
		/// </summary>
		public _TypeDataImpl.Dimension[] Dimensions { get; private set; }
		/// <summary>
		/// Null when the element type has no string length.
		/// </summary>
		public _TypeDataImpl.Boundary StringLength { get; private set; }
		#endregion  *** Public Properties ********
		#region *** Private Fields ********
		private readonly bool m_CreateUsages;
		private readonly Core.Storage.IXmlStructuralPartBase m_ContainingPart;
		private readonly string m_MemberPath;
		private string m_ElementType;
		private string m_Input;
		/// <summary>
		/// Filled lazily by ConstantManager from the storage root of the containing part.
		/// </summary>
		private Core.Storage.StructuralConstants.StructuralConstantManager m_ConstantManager;
		#endregion  *** Private Fields ********
		#region *** Properties ********
		/// <summary>
		/// Reads m_ContainingPart without a null check, so callers must first make sure a
		/// containing part is set, as CreateBoundary does.
		/// </summary>
		private Core.Storage.StructuralConstants.StructuralConstantManager ConstantManager { get { return m_ConstantManager ?? (m_ConstantManager = m_ContainingPart.StorageRootPart.StructuralConstantManager); } }
		private bool IsInheritedContext { get { return m_ContainingPart != null && !m_ContainingPart.MemberContext.IsRootContext; } }
		/// <summary>
		/// Tests m_Input after ParseArray has overwritten it through its out parameter, not the
		/// text passed to the constructor.
		/// </summary>
		private bool IsReference { get { return m_Input.StartsWith("REF_TO ", StringComparison.OrdinalIgnoreCase); } }
		#endregion  *** Properties ********
		#region *** Methods and Functions *********
		/// <summary>
		/// Local constants are hidden in an inherited context, and global constants are never
		/// hidden here.
		/// </summary>
		public string GetNormalizedArrayPart()
		{
			return BuildArrayPart(Dimensions, IsInheritedContext, false, IsReference);
		}
		public string GetNormalizedBaseType()
		{
			return UpdateStringLengthFromBoundary(m_ElementType, StringLength, IsInheritedContext, false);
		}
		public string GetNormalizedTypeName()
		{
			return GetNormalizedArrayPart() + GetNormalizedBaseType();
		}
		#endregion  *** Methods and Functions *********
		#region *** Constructors ********
		/// <summary>
		/// A null line leaves the member path and containing part unset, which is fine for purely
		/// numeric boundaries.
		/// </summary>
		private BoundaryParser(ILine line, string input, bool createUsages, IDictionary<string, string> pastedConstants)
		{
			m_Input = input;
			m_CreateUsages = createUsages;
			if (line != null)
			{
				m_MemberPath = line.MemberID.ToString();
				m_ContainingPart = line.ContainingPart;
			}
			// ParseArray must run first because it narrows m_ElementType, which
			// ParseStringWithLength then reads.
			ParseArray(pastedConstants);
			ParseStringWithLength(pastedConstants);
		}
		private const int c_StringIndex = 20;
		/// <summary>
		/// Each fixed dimension takes two boundary indices, lower then upper, and dynamic
		/// dimensions take none; for [0..5, *, 1..N] the indices are 0,1 and then 2,3.
		/// </summary>
		private void ParseArray(IDictionary<string, string> pastedConstants)
		{
			m_ElementType = m_Input;
			var dimensions = Lang.Types.DOLInternal.TypeSystem.TypeParser.ParseArray(ref m_ElementType, out m_Input);
			// With no array part, Dimensions stays null and m_ElementType keeps whatever
			// ParseArray left in it.
			if (dimensions == null) { return; }
			var boundaries = new _TypeDataImpl.Dimension[dimensions.Length];
			int i = 0;
			for (var index = 0; index < dimensions.Length; index++)
			{
				if (dimensions[index] == Lang.Types.DOLInternal.TypeSystem.ArrayDimension.DynamicArrayDimension)
				{
					boundaries[index] = _TypeDataImpl.Dimension.DynamicDimension;
					continue;
				}
				var dim = dimensions[index];
				var lowerBoundary = CreateBoundary(i, dim.LowerBoundValue, pastedConstants); i++;
				var upperBoundary = CreateBoundary(i, dim.UpperBoundValue, pastedConstants); i++;
				boundaries[index] = new _TypeDataImpl.Dimension(lowerBoundary, upperBoundary);
			}
			Dimensions = boundaries;
		}
		private void ParseStringWithLength(IDictionary<string, string> pastedConstants)
		{
			var length = DOLInternal.Types.StringParser.ParseStringLength(m_ElementType);
			if (length != null)
			{
				// The string length uses the fixed index c_StringIndex rather than the array
				// counter.
				StringLength = CreateBoundary(c_StringIndex, length, pastedConstants);
			}
		}
		/// <summary>
		/// Numeric text gives a NumericBoundary right away; any other text is treated as a
		/// constant. The constant is registered and looked up under the path
		/// "&lt;member&gt;:&lt;index&gt;", so the same member and index always map to one constant
		/// entry.
		/// </summary>
		private _TypeDataImpl.Boundary CreateBoundary(int index, string input, IDictionary<string, string> pastedConstants)
		{
			var numBoundary = _TypeDataImpl.NumericBoundary.TryCreate(input);
			if (numBoundary != null) { return numBoundary; }
			// m_ContainingPart is checked before ConstantManager so that the lazy getter never
			// dereferences a null part.
			if (m_MemberPath == null || m_ContainingPart == null || ConstantManager == null)
			{
				throw new BlockInterfaceException("Context information must be available when parsing and array or string with constants.");
			}
			var boundaryMemberPath = m_MemberPath + ":" + index;
			// When createUsages is set, the usage is registered under the same path before
			// GetConstant reads it back; pastedConstants is passed only to that registration.
			if (m_CreateUsages)
			{
				ConstantManager.CreateUsage(boundaryMemberPath, input, index, pastedConstants);
			}
			var structuralConstant = ConstantManager.GetConstant(boundaryMemberPath);
			return new _TypeDataImpl.ConstantBoundary(m_ContainingPart.MemberContext, structuralConstant);
		}
		#endregion  *** Constructors ********
		#region *** Static Helpers ********
		/// <summary>
		/// Builds text such as "REF_TO Array[" + d1 + ", " + d2 + "] of ": the first separator
		/// carries the opening text, and every later one is ", ".
		/// </summary>
		public static string BuildArrayPart(_TypeDataImpl.Dimension[] dims, bool hideLocal, bool hideGlobal, bool isReference)
		{
			if (dims == null) { return string.Empty; }
			var sb = new StringBuilder();
			string openSep = (isReference ? "REF_TO " : null) + "Array[";
			foreach (var dim in dims)
			{
				sb.Append(openSep);
				openSep = ", ";
				sb.Append(dim.GetDisplay(hideLocal, hideGlobal));
			}
			sb.Append("] of ");
			return sb.ToString();
		}
		/// <summary>As the array part of the dimensions of a type data (this part's dimensions behind the interface).</summary>
		public static string BuildArrayPart(Siemens.Welrator.PlcLanguages.Public.BlockInterface.IDimension[] dims, bool hideLocal, bool hideGlobal, bool isReference)
		{
			// Uses the array directly if it already has the implementation type; otherwise it
			// casts each element, which throws if any element has another type.
			return BuildArrayPart(dims == null ? null : (dims as _TypeDataImpl.Dimension[]) ?? dims.Cast<_TypeDataImpl.Dimension>().ToArray(), hideLocal, hideGlobal, isReference);
		}
		/// <summary>
		/// Rewrites only a constant length. A type name like "String[LEN]" becomes "String[" plus
		/// the constant's display plus "]", dropping everything after the first '['. Names with no
		/// '[' or with '[' at position 0 are returned unchanged.
		/// </summary>
		public static string UpdateStringLengthFromBoundary(string baseTypeName, _TypeDataImpl.Boundary stringLength, bool hideLocal, bool hideGlobal)
		{
			if (stringLength == null || stringLength.IsNumeric) { return baseTypeName; }
			int openBracketIdx = baseTypeName.IndexOf('[');
			if (openBracketIdx <= 0) { return baseTypeName; }
			var preBracket = baseTypeName.Substring(0, openBracketIdx + 1);
			// The cast holds for boundaries from CreateBoundary, which makes only numeric or
			// constant boundaries.
			var result = (preBracket + ((_TypeDataImpl.ConstantBoundary)stringLength).GetDisplay(hideLocal, hideGlobal) + "]");
			return result;
		}
		/// <summary>
		/// Returns null for empty input, input without '[', or input where neither an array part
		/// nor a string length was found.
		/// </summary>
		public static BoundaryParser Parse(string input, ILine line, bool createUsages = false, IDictionary<string, string> pastedConstants = null)
		{
			if (string.IsNullOrEmpty(input) || !input.Contains('[')) { return null; }
			var parser = new BoundaryParser(line, input, createUsages, pastedConstants);
			if (parser.Dimensions == null && parser.StringLength == null) { return null; }
			return parser;
		}
		#endregion  *** Static Helpers ********
	}
}
