/*
 * Computes the classic, word-aligned standard bit offset of each line of a structural part, and
 * collects per-line plus data for subclasses to turn into plus offsets when the offset storage
 * provides realms data. Prepare must run first, because it sets up the storage, realms data, depth
 * and path counters. Each line from Lines then goes through HandleLine, which sizes it in GetSizes
 * and lays it out with the static CalcStandardOffset against a shared running position.
 * FinalizeAndStoreOffsets then writes the header with the accumulated flags, total standard size,
 * struct depth and path length. A static field keeps the first prepared calculator as root until
 * ResetRootCalculator or VerifyNoRootCalculatorActive clears it.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using Siemens.Welrator.Lang.BlockHandling.Interfaces;
using Siemens.Welrator.Lang.BlockInterface.Common;
using Siemens.Welrator.Lang.BlockInterface.Core.Storage;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Lang.BlockInterface.DOLInternal.Types;
using Siemens.Welrator.Lang.BlockInterface.Interfaces;
using Siemens.Welrator.Lang.Common.Interfaces;
using Siemens.Welrator.Lang.SwTarget.Interfaces;
using Siemens.Welrator.Lang.Types.DOLExternal;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using ToolboxDiagnostics = Siemens.Welrator.Lang.Toolbox.Diagnostics;
using RuntimeId = Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;

namespace Siemens.Welrator.Lang.BlockInterface.Compile.Offsets
{
	[DebuggerDisplay("OffsetCalc: flags={TypeFlags.AsString()}  std={StandardOffset}")]
	abstract class NewOffsetCalculator : INewOffsetCalculation
	{
		/// <summary>
		/// Alignment unit in bits: offsets inside a word are rounded to a byte or word boundary,
		/// and arrays and zero-size types round up to it.
		/// </summary>
		private const int ClassicPlcWordSize = 16;

		/// <summary>
		/// Static and shared by all instances; Prepare sets it only while it is null, so
		/// calculators prepared later do not replace the first one.
		/// </summary>
		private static INewOffsetCalculation s_RootCalculator;

		private readonly bool m_PrepareForExtMem;
		private readonly IXmlStructuralPartBase m_Part;
		private readonly OffsetStorage m_OffsetStorage;
		private RealmsData m_RealmsData;
		private IMDDCache m_MDD;
		private TypeFlags m_TypeFlags;
		/// <summary>
		/// Running bit position of the next line; once all lines are handled it is the total
		/// standard size written into the header.
		/// </summary>
		private int m_NextStandardPos;
		/// <summary>
		/// Index passed to RealmsData.Add; it is reset to 0 only when preparing for extension
		/// memory.
		/// </summary>
		private int m_LineIndex;
		private ushort m_StructDepth;
		private ushort m_PathLength;
		/// <summary>
		/// When true, HandleLine writes int.MinValue into the optimized offset of each line it lays
		/// out successfully.
		/// </summary>
		private bool m_CanInitOptimizedOffset;

		protected abstract void CalcAndStorePlusOffsets();

		public IXmlStructuralPartBase Part
		{
			[DebuggerStepThrough]
			get { return m_Part; }
		}

		public OffsetStorage OffsetStorage
		{
			[DebuggerStepThrough]
			get { return m_OffsetStorage; }
		}

		public RealmsData RealmsData
		{
			[DebuggerStepThrough]
			get { return m_RealmsData; }
		}

		public IDeclaration Declaration
		{
			[DebuggerStepThrough]
			get { return m_Part.StorageManager.Declaration; }
		}

		protected TypeFlags TypeFlags
		{
			get { return m_TypeFlags; }
			set { m_TypeFlags = value; }
		}

		protected bool IsRootCalculator
		{
			get { return this == s_RootCalculator; }
		}

		protected int StandardOffset
		{
			[DebuggerStepThrough]
			get { return m_NextStandardPos; }
			set { m_NextStandardPos = value; }
		}

		protected ushort StructDepth
		{
			get { return m_StructDepth; }
			set { m_StructDepth = value; }
		}

		protected ushort PathLength
		{
			get { return m_PathLength; }
			set { m_PathLength = value; }
		}

		protected IMDDCache MDD
		{
			// Fetched from the declaration on first use and cached afterwards.
			get { return m_MDD ?? (m_MDD = Declaration.GetMDD()); }
		}

		protected int LineHandled()
		{
			// Post-increment, so the first handled line gets index 0.
			return m_LineIndex++;
		}

		protected void DisableInitOptimizedOffset()
		{
			m_CanInitOptimizedOffset = false;
		}

		protected NewOffsetCalculator(IXmlStructuralPartBase part)
		{
			if (part == null)
				throw new ArgumentNullException("part");

			m_Part = part;
			m_OffsetStorage = part.OffsetStorage;
			m_TypeFlags = TypeFlags.Standard;
		}

		protected NewOffsetCalculator(bool toActivateExtensionMemory, IXmlStructuralPartBase part)
			: this(part)
		{
			m_PrepareForExtMem = toActivateExtensionMemory;
		}

		public virtual void Prepare()
		{
			if (s_RootCalculator == null)
				s_RootCalculator = this;

			if (m_PrepareForExtMem)
			{
				// For extension memory the part's existing flags are the starting point instead of
				// the Standard value set by the constructor, and line numbering restarts.
				m_TypeFlags = m_Part.TypeFlags;
				m_LineIndex = 0;
			}

			if (m_PrepareForExtMem)
				m_OffsetStorage.PrepareRewrite();
			else
				m_OffsetStorage.PrepareCalculation();

			m_RealmsData = m_OffsetStorage.RealmsData;
			m_StructDepth = 1;
			m_PathLength = 1;
			// Optimized offsets are reset only when no realms data is used and the part is not a
			// block part.
			m_CanInitOptimizedOffset = m_RealmsData == null && !(Part is XmlBlockPart);
		}

		public virtual IEnumerable<ILine> Lines
		{
			get { return Part.LineCollection; }
		}

		public virtual void HandleLine(ILine line)
		{
			int elementBitSize, plusBitSize;
			TypeFlags lineFlags = GetSizes(line, out elementBitSize, out plusBitSize);
			// Zero flags mean GetSizes already treated the line as invalid or special, so it is
			// not laid out.
			if (lineFlags == 0)
				return;

			m_TypeFlags |= lineFlags;
			try
			{
				CalcStandardOffset(line, elementBitSize, ref plusBitSize);
			}
			catch (OverflowException)
			{
				CompilerMessage message = GetOverflowErrorMessage(line, elementBitSize);
				Declaration.SetError(line.MemberID, MemberProperty.Type, message);
				HandleSpecialLine(line);
				return;
			}

			// With realms data the line's plus data is recorded, and its optimized offset is left
			// untouched.
			if (m_RealmsData != null)
			{
				StorePlusData(line, lineFlags, plusBitSize);
				return;
			}

			if (m_CanInitOptimizedOffset)
				line.OptimizedOffset = int.MinValue;
		}

		/// <summary>
		/// Picks the message by recomputing the array size alone: if that fits in an int, the
		/// overflow came from the running offset; otherwise the array has too many elements.
		/// </summary>
		private static CompilerMessage GetOverflowErrorMessage(ILine line, int elementBitSize)
		{
			ITypeDataPrivate td = line.TypeData;
			try
			{
				// only checks whether the array size itself overflows
				_ = checked((int)TypeDataUtilities.CalcArrayBitSize(td.ArrayDimensions, (uint)elementBitSize, false));
				return CompilerErrorFactory.CreateTypeError("MsgOffsetOverflow");
			}
			catch (OverflowException)
			{
				return td.GenerateTooManyArrayElementsError(line.Remanence, -1);
			}
		}

		/// <summary>
		/// Returns the line's flags with its element and plus sizes, or 0 after handling the line
		/// as invalid or special; structs, UDTs and references take their sizes from their struct
		/// info.
		/// </summary>
		private TypeFlags GetSizes(ILine line, out int elementBitSize, out int plusBitSize)
		{
			ITypeDataPrivate td = line.TypeData;
			plusBitSize = 0;
			elementBitSize = (int)td.ElementBitSize;
			TypeFlags typeFlags = td.TypeFlags;

			if (!td.IsReference)
			{
				if (!Utilities.HasAny(typeFlags, TypeFlags.Invalid | TypeFlags.Struct) && !IsInvalidArray(td))
				{
					// On byte-bool targets a 1-bit BOOL counts as 8 bits with Bool|ByteBool;
					// CalcStandardOffset then turns this back into 1 standard bit with an 8-bit
					// plus size.
					if (elementBitSize == 1 && Declaration.Features.SupportsByteBool)
					{
						elementBitSize = 8;
						typeFlags |= TypeFlags.Bool | TypeFlags.ByteBool;
					}
					if (Utilities.Has(typeFlags, TypeFlags.Array))
					{
						CalcStructDepth(line);
					}
					return typeFlags;
				}

				// Sized or Invalid-flagged types that are not UDTs or structs, and any array whose
				// lower bound exceeds its upper bound, become invalid; a dirty child part is
				// flushed first so its depth values are current.
				if ((elementBitSize != 0 || Utilities.Has(typeFlags, TypeFlags.Invalid))
					&& !Utilities.Has(typeFlags, TypeFlags.Udt | TypeFlags.Struct)
					|| IsInvalidArray(td))
				{
					IXmlStructuralPartBase childrenPart = line.ChildrenPart;
					if (childrenPart != null && childrenPart.IsDirty)
						childrenPart.Flush();

					CalcStructDepth(line);
					HandleSpecialLineForInvalidType(line);
					return 0;
				}
			}

			typeFlags = CalcUtils.GetStructInfo(line, out elementBitSize, out plusBitSize);
			CalcStructDepth(line);
			if (typeFlags == 0)
			{
				HandleSpecialLine(line);
				return 0;
			}

			// Library types lose ByteBool when the target does not support byte bools.
			if (td.IsLibraryType && !Declaration.Features.SupportsByteBool)
				typeFlags &= ~TypeFlags.ByteBool;

			elementBitSize = TypeDataUtilities.RoundUpWord(elementBitSize);
			plusBitSize = CalcUtils.PadOptimizedSize(plusBitSize, typeFlags, td);
			return typeFlags;
		}

		private bool IsInvalidArray(ITypeDataPrivate td)
		{
			if (td.IsArray)
				return td.ArrayDimensions.Any(dim => dim.LowerBound > dim.UpperBound);

			return false;
		}

		/// <summary>
		/// Raises this part's depth and path length to cover the line's child part: the children
		/// part for direct references or less, the referenced SDT otherwise. For example, an array
		/// member whose child has depth 2 and path 2 yields depth 3 and path 5.
		/// </summary>
		private void CalcStructDepth(ILine line)
		{
			IXmlStructuralPartBase childPart;
			if (line.TypeData.ReferenceKind <= ReferenceKind.Direct)
				childPart = line.ChildrenPart;
			else
				childPart = ((XmlPartLine)line).GetReferenceSdt();

			if (childPart == null)
			{
				// An array without a child part still needs a path length of at least 3.
				if (line.TypeData.IsArray)
					m_PathLength = Math.Max(m_PathLength, (ushort)3);
				return;
			}

			ushort structDepth = childPart.StructDepth;
			ushort pathLength = childPart.PathLength;
			if (!line.IsSection)
			{
				// A non-empty standard child at depth 0 is tolerated only in Temp, where it is set
				// to 1 and 1; elsewhere this throws.
				if (structDepth == 0 && childPart.TotalMemberCount != 0 && Utilities.Has(childPart.TypeFlags, TypeFlags.Standard))
				{
					if (line.Section != Section.Temp)
						throw new OffsetValidationException(string.Format("StructDepth of {0} is 0!", childPart));

					childPart.StructDepth = structDepth = 1;
					childPart.PathLength = pathLength = 1;
				}

				// Top-level InOut members of complex type do not raise depth or path length.
				if (line.Section == Section.InOut && line.MemberID.Depth == 1 && TypeDataUtilities.IsComplexType(line.TypeData))
					return;

				structDepth++;
				if (line.TypeData.IsArray)
					pathLength += 3;
				else
					pathLength++;
			}

			m_StructDepth = Math.Max(m_StructDepth, structDepth);
			m_PathLength = Math.Max(m_PathLength, pathLength);
		}

		protected virtual void StorePlusData(ILine line, TypeFlags typeFlags, int plusBitSize)
		{
			m_RealmsData.Add(LineHandled(), line, typeFlags, plusBitSize, ParameterArea.None, PlusDataFlags.Defined);
		}

		protected virtual void HandleSpecialLine(ILine line)
		{
			HandleSpecialLineForInvalidType(line);
		}

		private void HandleSpecialLineForInvalidType(ILine line)
		{
			// Invalid lines get int.MinValue as standard offset and empty plus data, and the whole
			// part is flagged Invalid.
			line.StandardOffset = int.MinValue;
			if (m_RealmsData != null)
				StorePlusData(line, 0, 0);

			m_TypeFlags |= TypeFlags.Invalid;
		}

		/// <summary>
		/// An overlay member takes the overlaid line's standard offset instead of a new position,
		/// recalculates plain structs through the factory and consumes a line index; without an
		/// overlay it returns false.
		/// </summary>
		protected bool HandleOverlayMember(ILine line)
		{
			ILine overlayLine = ((XmlPartLine)line).OverlayLine;
			if (overlayLine == null)
				return false;

			line.StandardOffset = overlayLine.StandardOffset;
			if (TypeDataUtilities.IsPlainStruct(line.TypeData))
				OffsetCalculatorFactory.Instance.Calculate(line);

			LineHandled();
			return true;
		}

		protected virtual void CalcStandardOffset(ILine line, int elementBitSize, ref int plusBitSize)
		{
			ITypeDataPrivate td = line.TypeData;
			line.StandardOffset = CalcStandardOffset(ref m_NextStandardPos, td, elementBitSize, ref plusBitSize);
		}

		public virtual void FinalizeAndStoreOffsets()
		{
			// Without realms data a CRC is calculated over the offsets; otherwise the subclass
			// computes plus offsets. The header is stored in both cases.
			if (m_RealmsData == null)
				OffsetStorage.CalcOffsetCRC();
			else
				CalcAndStorePlusOffsets();

			OffsetStorage.StoreHeader(m_TypeFlags, StandardOffset, m_StructDepth, m_PathLength, true);
		}

		public void ResetRootCalculator()
		{
			if (IsRootCalculator)
				s_RootCalculator = null;
		}

		/// <summary>
		/// Clears any root left over and reports through Verify if one was still set.
		/// </summary>
		public static void VerifyNoRootCalculatorActive()
		{
			INewOffsetCalculation previousCalculator = s_RootCalculator;
			s_RootCalculator = null;
			ToolboxDiagnostics.Verify(previousCalculator == null, "{0} is still active from previous run. Will be reset now.", new object[] { previousCalculator });
		}

		protected void OverflowChecked(Action action)
		{
			try
			{
				action();
			}
			catch (OverflowException)
			{
				OnOverflowSetError();
			}
		}

		protected void OnOverflowSetError()
		{
			// Replaces all accumulated flags with Invalid rather than adding the flag.
			m_TypeFlags = TypeFlags.Invalid;
		}

		protected IXmlStructuralPartBase ParentPart
		{
			get
			{
				IXmlPartLine parentLine = (Part as XmlStructurePart)?.ParentLine;
				return parentLine != null ? parentLine.ContainingPart : null;
			}
		}

		/// <summary>
		/// Returns the aligned start bit and advances offset past the element. At offset 17, a byte
		/// rounds to 24 and offset becomes 32; a BOOL stays at 17 and offset becomes 18; a 3-byte
		/// array rounds to 32, ends at 56 and offset becomes 64.
		/// </summary>
		public static int CalcStandardOffset(ref int offset, ITypeDataPrivate td, int elementBitSize, ref int plusBitSize)
		{
			// calculate and store standard bit offset
			if (elementBitSize <= 0)
			{
				// Type with ElementBitSize 0 space
				offset = TypeDataUtilities.RoundUpWord(offset);
				// Zero-size types take no space; they only align the offset to a word and start
				// there.
				return offset;
			}

			// A byte-bool element uses 1 standard bit and 8 plus bits.
			var isBoolInByteArray = elementBitSize == 8 && td.OperandType == TypeClass.Bool;
			if (isBoolInByteArray)
			{
				plusBitSize = 8;
				elementBitSize = 1;
			}

			int roundOffset = offset;
			if (roundOffset % ClassicPlcWordSize != 0)
			{
				// we are within a word: round for some types
				if (elementBitSize < ClassicPlcWordSize && !td.IsArray)
				{
					// only single elements require byte alignment
					if (elementBitSize != 1) // BOOLs can use the remaining bits in the last word
						roundOffset = TypeDataUtilities.RoundUpByte(roundOffset);
				}
				else
				{
					// word alignment is required for for this element
					roundOffset = TypeDataUtilities.RoundUpWord(roundOffset);
				}
			}

			// For constant arrays neither branch runs, so the running offset does not move.
			var rOffset = roundOffset;
			int elementSize = elementBitSize;
			if (!td.IsArray)
			{
				// no additional padding required, next element position:
				offset = checked(roundOffset + elementSize);
			}
			else if (td.RefTo != RuntimeId.RefToKind.Constant)
			{
				// Constant ARRAYs do not have plus offsets
				elementSize = checked((int)TypeDataUtilities.CalcArrayBitSize(
					td.ArrayDimensions, (uint)elementBitSize, false));

				// array's next position needs padding to 16-bit, because following members start on word boundary:
				roundOffset = checked(roundOffset + elementSize);
				offset = TypeDataUtilities.RoundUpWord(roundOffset);
			}

			// calc plus bit size
			if (plusBitSize == 0)
			{
				// With no plus size given, the plus size equals the standard size: the whole array
				// size, or one element for single or constant elements.
				plusBitSize = elementSize;
			}
			else if (td.IsArray && td.RefTo != RuntimeId.RefToKind.Constant)
			{
				// A per-element plus size is scaled by the array dimensions, and byte-bool arrays
				// are flagged for the size calculation.
				plusBitSize = checked((int)TypeDataUtilities.CalcArrayBitSize(
					td.ArrayDimensions, (uint)plusBitSize, isBoolInByteArray));
			}

			return rOffset;
		}

		/// <summary>
		/// Compiled only in DEBUG builds, and its body is empty.
		/// </summary>
		[Conditional("DEBUG")]
		[ExcludeFromCodeCoverage]
		protected static void Trace(string format = null, params object[] args) { }
	}
}
