/*
 * Checks the offsets already stored on the lines of one structural part against offsets recomputed
 * here, and writes a summary header into that part's offset storage. A caller feeds every line
 * from Lines to HandleLine in order and then calls FinalizeAndStoreOffsets once. HandleLine merges
 * type flags, tracks the deepest struct nesting and path length, and advances the running standard
 * offset m_StandardOffset. It also reserves each line's optimized offset span in one of four range
 * lists, one per memory area. FinalizeAndStoreOffsets compares the accumulated totals with the
 * part's stored bit sizes. Every mismatch goes through ThrowOffsetException, which either throws
 * or resets the declaration's offsets.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Lang.BlockInterface.Common;
using Siemens.Welrator.Lang.BlockInterface.Core.Storage;
using Siemens.Welrator.Lang.BlockInterface.Core.Storage.Data;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Lang.BlockInterface.DOLInternal;
using Siemens.Welrator.Lang.BlockInterface.DOLInternal.Block;
using Siemens.Welrator.Lang.BlockInterface.DOLInternal.Types;
using Siemens.Welrator.Lang.BlockInterface.ExportImport;
using Siemens.Welrator.Lang.PLInternal.BlockInterface;
using Siemens.Welrator.Lang.PlcLibrary.DOLExternal;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;

namespace Siemens.Welrator.Lang.BlockInterface.Compile.Offsets
{
	/// <summary>
	/// One instance serves one part and keeps state across calls, so it must not be reused for a
	/// second pass over the same lines.
	/// </summary>
	internal class LibraryStructuralOffsetCalculator : OffsetCalculatorBase
	{
		protected IDeclaration Declaration
		{
			get
			{
				return this.m_Declaration;
			}
		}

		protected OffsetStorage OffsetStorage
		{
			get
			{
				return this.m_OffsetStorage;
			}
		}

		protected IXmlStructuralPartBase Part
		{
			get
			{
				return this.m_OffsetStorage.Part;
			}
		}

		protected TypeFlags TypeFlags
		{
			get
			{
				return this.m_TypeFlags;
			}
			set
			{
				this.m_TypeFlags = value;
			}
		}

		/// <summary>
		/// Rounds on every read and leaves the field unchanged; CheckOffsets keeps advancing the
		/// unrounded field.
		/// </summary>
		protected int StandardOffset
		{
			get
			{
				return TypeDataUtilities.RoundUpWord(this.m_StandardOffset);
			}
		}

		protected ushort StructDepth
		{
			get
			{
				return this.m_StructDepth;
			}
		}

		protected ushort PathLength
		{
			get
			{
				return this.m_PathLength;
			}
		}

		protected SortedList<int, int> ClassicRanges
		{
			get
			{
				return this.m_ClassicRanges;
			}
		}

		protected SortedList<int, int> RetainRanges
		{
			get
			{
				return this.m_RetainRanges;
			}
		}

		protected SortedList<int, int> VolatileRanges
		{
			get
			{
				return this.m_VolatileRanges;
			}
		}

		/// <summary>
		/// Guid.Empty marks "not yet read", so a declaration without LibBlockRef looks the value up
		/// again on every access.
		/// </summary>
		internal Guid VersionGuid
		{
			get
			{
				if (this.m_VersionGuid == Guid.Empty)
				{
					this.m_VersionGuid = ((this.m_Declaration.TypeData.LibBlockRef != null) ? (Guid)this.m_Declaration.TypeData.LibBlockRef.VersionGuid : Guid.Empty);
				}
				return this.m_VersionGuid;
			}
		}

		/// <summary>
		/// The nullable field caches the first result, so LibraryImportHelper is asked at most once
		/// per instance.
		/// </summary>
		internal bool IsBMCBlock
		{
			get
			{
				if (this.m_BmcBlock == null)
				{
					this.m_BmcBlock = new bool?(LibraryImportHelper.IsBmcBlock(this.m_Declaration.CoreObject));
				}
				return this.m_BmcBlock.Value;
			}
		}

		public LibraryStructuralOffsetCalculator(IDeclaration decl) : this((IXmlStructuralPartBase)decl.RootPart)
		{
		}

		/// <summary>
		/// Both constructors end here; the IDeclaration overload simply passes in the declaration's
		/// root part.
		/// </summary>
		public LibraryStructuralOffsetCalculator(IXmlStructuralPartBase part)
		{
			this.m_OffsetStorage = part.OffsetStorage;
			this.m_Declaration = part.StorageManager.Declaration;
			this.m_TypeFlags = TypeFlags.HasUserChanges;
			this.m_StructDepth = 1;
			this.m_PathLength = 1;
			// Every range list starts with two sentinel entries, (-1,-1) and (int.MaxValue,0),
			// mapping range start to range end. CheckPlusOffset2 therefore always finds a lower
			// and an upper neighbour. While no real range exists, Values[Count-2] yields the lower
			// sentinel's -1.
			this.m_ClassicRanges = new SortedList<int, int>
			{
				{
					-1,
					-1
				},
				{
					int.MaxValue,
					0
				}
			};
			// The copy constructor gives each area its own list, so a reservation in one area
			// never shows up in another.
			this.m_RetainRanges = new SortedList<int, int>(this.m_ClassicRanges);
			this.m_VolatileRanges = new SortedList<int, int>(this.m_ClassicRanges);
			this.m_LocalStackRanges = new SortedList<int, int>(this.m_ClassicRanges);
			// For a root part with a base member, the running standard offset starts at the base
			// type's TComSize, so the part's own members are expected to follow the inherited
			// ones.
			if (part.IsRootPart && part.BaseMember != null)
			{
				IExternalType externalTypeRef = ((IExternalTypeManager)part.ExternalTypeInstanceManager).GetExternalTypeRef(part.BaseMember);
				this.m_StandardOffset = externalTypeRef.TComSize;
			}
		}

		public override IEnumerable<ILine> Lines
		{
			get
			{
				return this.OffsetStorage.Part.LineCollection;
			}
		}

		public override void HandleLine(ILine line)
		{
			ITypeDataPrivate typeData = line.TypeData;
			TypeFlags typeFlags = typeData.TypeFlags;
			int elementBitSize = (int)typeData.ElementBitSize;
			int plusBitSize = 0;
			// An element size of zero marks a structured type. Its classic size comes from
			// CalcUtils.GetStructInfo, rounded to a word, and its optimized size is padded by
			// CalcUtils.PadOptimizedSize.
			if (typeData.ElementBitSize == 0U)
			{
				typeFlags = CalcUtils.GetStructInfo(line, out elementBitSize, out plusBitSize);
				elementBitSize = TypeDataUtilities.RoundUpWord(elementBitSize);
				plusBitSize = CalcUtils.PadOptimizedSize(plusBitSize, typeFlags, typeData);
			}
			else if (typeData.IsByteBool())
			{
				typeFlags |= (TypeFlags)129;
				elementBitSize = 1;
				plusBitSize = 8;
			}
			// Only the bits in the 4095 mask are merged into the part's flags, which
			// FinalizeAndStoreOffsets later stores in the header.
			this.m_TypeFlags |= (typeFlags & (TypeFlags)4095);
			// A line whose type has methods still adds its flags, but it skips the depth and
			// offset checks.
			if (Utilities.Has(typeFlags, TypeFlags.HasMethods))
			{
				return;
			}
			this.CalcStructDepth(line);
			// int.MinValue means an offset was never assigned. This is tolerated only for lines
			// directly under a section. Otherwise the exception is thrown directly, regardless of
			// BlockInterfaceContext.
			if (line.StandardOffset == -2147483648 || line.OptimizedOffset == -2147483648)
			{
				if (line.Parent.IsSection)
				{
					return;
				}
				throw new OffsetValidationException(string.Concat(new string[]
				{
					line.ToString(),
					": offsets missing: std/opt=",
					line.StandardOffset.ToString(),
					"/",
					line.OptimizedOffset.ToString()
				}));
			}
			else
			{
				// CheckOffsets advances m_StandardOffset, so lines must arrive in layout order and
				// each one exactly once.
				this.CheckClassicAlignment(line, elementBitSize, typeData);
				this.CheckOffsets(line, elementBitSize, plusBitSize);
				this.CheckPlusAlignment(line, typeFlags);
				return;
			}
		}

		/// <summary>
		/// The default alignment is 16 bits. Scalars narrower than 16 bits align to their own size,
		/// and sizes above 8 are first rounded up to a word. An 8-bit element needs a multiple of
		/// 8, and a 1-bit element accepts any offset.
		/// </summary>
		protected virtual void CheckClassicAlignment(ILine line, int elementBitSize, ITypeDataPrivate td)
		{
			int alignment = 16;
			if (elementBitSize < 16 && !td.IsArray && !td.IsExternalType)
			{
				alignment = elementBitSize;
				if (alignment > 8)
				{
					alignment = TypeDataUtilities.RoundUpWord(alignment);
				}
			}
			// An ANY_POINTER in the Temp section is not alignment-checked; a slot is reserved for
			// it in the offset storage instead.
			if (td.IsType(TypeClass.ANY_POINTER) && line.Section == Section.Temp)
			{
				this.OffsetStorage.ReserveSlotPointer(line);
				return;
			}
			// Offsets of zero or below are not checked. The alignment == 0 test keeps the modulo
			// from dividing by zero.
			if (line.StandardOffset <= 0 || alignment == 0 || line.StandardOffset % alignment == 0)
			{
				return;
			}
			// A declaration named "CONDITIONS" is exempt from the classic alignment check.
			if (this.Declaration.Name == "CONDITIONS")
			{
				return;
			}
			this.ThrowOffsetException("{0}: TCom offset is not correctly aligned: {1}", new object[]
			{
				line,
				line.StandardOffset
			});
		}

		/// <summary>
		/// Applies only when the type flags carry one of the four byte or word alignment flags. The
		/// optimized offset must then be a multiple of the widest member size derived from those
		/// flags.
		/// </summary>
		protected virtual void CheckPlusAlignment(ILine line, TypeFlags typeFlags)
		{
			if (!Utilities.HasAny(typeFlags, TypeFlags.ByteAlignmentA | TypeFlags.ByteAlignmentB | TypeFlags.WordAlignmentA | TypeFlags.WordAlignmentB))
			{
				return;
			}
			int widestMemberBitSize = CalcUtils.GetWidestMemberBitSize(typeFlags);
			if (line.OptimizedOffset <= 0 || line.OptimizedOffset % widestMemberBitSize == 0)
			{
				return;
			}
			// Lines in the classic area are only checked when the block type value is 258.
			if (line.Remanence == ParameterArea.Classic && (int)this.Declaration.BlockType != 258)
			{
				return;
			}
			// A fixed set of member-name and declaration-name pairs is exempt. The nested
			// negations reach the exception only when none of the pairs match.
			if (line.Name == "T" && this.Declaration.Name == "GraphStepMin")
			{
				return;
			}
			if (!(line.Name == "OB_DATE_TIME") || !(this.Declaration.Name == "TI_classic"))
			{
				if (!(line.Name == "AckTimeStamp") || !(this.Declaration.Name == "HA_DAIComingGoing"))
				{
					if (!(line.Name == "LastConnErrTimeStamp") || !(this.Declaration.Name == "TDiag_StatusExt"))
					{
						if (!(line.Name == "BAUD") || !(this.Declaration.Name == "MB_COMM_LOAD"))
						{
							if ((!(line.Name == "PF_FREQUENCY") && !(line.Name == "BLOCKED_PROC_TIMEOUT") && !(line.Name == "CURRENT_TIME_VALUE") && !(line.Name == "SAVED_TIME_VALUE") && !(line.Name == "SAVED_DATA_ADDR")) || !(this.Declaration.Name == "MB_MASTER"))
							{
								this.ThrowOffsetException("{0}: optimized offset is not correctly aligned: {1}", new object[]
								{
									line,
									line.OptimizedOffset
								});
								return;
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Keeps the maximum struct depth and path length seen over all lines. A leaf array line
		/// raises the path length to at least 3.
		/// </summary>
		protected void CalcStructDepth(ILine line)
		{
			IXmlStructuralPartBase childrenPart = line.ChildrenPart;
			if (childrenPart == null)
			{
				if (line.TypeData.IsArray)
				{
					this.m_PathLength = Math.Max(this.m_PathLength, (ushort)3);
				}
				return;
			}
			// Starts from the child part's own depth and path length, which that part's calculator
			// is expected to have stored already.
			ushort structDepth = childrenPart.StructDepth;
			ushort pathLength = childrenPart.PathLength;
			if (!line.IsSection)
			{
				// A top-level VarInput member of complex type adds nothing to depth or path
				// length.
				if (line.Section == Section.VarInput && line.MemberID.Depth == 1 && TypeDataUtilities.IsComplexType(line.TypeData))
				{
					return;
				}
				// Each non-section level adds one to the depth, plus 3 to the path length for an
				// array or 1 otherwise. A section line passes its children's values through
				// unchanged. For example, child depth 2 and path 4 under an array line give 3 and
				// 7.
				structDepth += 1;
				if (line.TypeData.IsArray)
				{
					pathLength += 3;
				}
				else
				{
					pathLength += 1;
				}
			}
			this.m_StructDepth = Math.Max(this.m_StructDepth, structDepth);
			this.m_PathLength = Math.Max(this.m_PathLength, pathLength);
		}

		public override void FinalizeAndStoreOffsets()
		{
			string name = this.m_Declaration.Name;
			IXmlStructuralPartBase part = this.Part;
			// The CRC is computed before the header is written, so the stored header and the CRC
			// describe the same offsets.
			this.OffsetStorage.CalcOffsetCRC();
			this.m_TypeFlags |= part.TypeFlags;
			XmlStructurePart xmlPart = part as XmlStructurePart;
			// In a classic PLC declaration, an XmlStructurePart carries no optimized size.
			if (xmlPart != null && this.Declaration.IsClassicPLC)
			{
				part.OptimizedBitSize = 0;
			}
			// The header gets the word-rounded running offset only for an XmlStructurePart outside
			// "CONDITIONS", outside a temp-section context and without fixed memory layout. In
			// every other case it keeps the part's stored StandardBitSize.
			int tcomSize = ((xmlPart != null) && (name != "CONDITIONS") && !this.OffsetStorage.Context.Has(OffsetContext.TempSection) && !this.Declaration.IsFixedMemoryLayout) ? TypeDataUtilities.RoundUpWord(this.m_StandardOffset) : part.StandardBitSize;
			this.OffsetStorage.StoreHeader(this.TypeFlags, tcomSize, this.StructDepth, this.PathLength, true);
			// Fixed-layout, bootloader and block-type-258 declarations get only the header, with
			// no size comparison.
			if (this.Declaration.IsFixedMemoryLayout || this.Declaration.BlockTypeFamily == BlockTypeFamily.PLCBOOTLOADER || (int)this.Declaration.BlockType == 258)
			{
				return;
			}
			IXmlPartLine xmlPartLine = (xmlPart != null) ? xmlPart.ParentLine : null;
			string memberName = ((xmlPartLine != null) ? xmlPartLine.Name : null) ?? name;
			// A size mismatch counts only if the two sizes differ both under the flag-based
			// rounding and under word rounding.
			if (Utilities.RoundUp(this.m_StandardOffset, this.m_TypeFlags) != Utilities.RoundUp(part.StandardBitSize, this.m_TypeFlags) && TypeDataUtilities.RoundUpWord(this.m_StandardOffset) != TypeDataUtilities.RoundUpWord(part.StandardBitSize))
			{
				bool isTempSection = xmlPartLine != null && xmlPartLine.IsSection && xmlPartLine.Section == Section.Temp;
				// A temp section in a symbolic-only declaration is not checked, nor is any library
				// version or BMC block on the ignored-TCom-size list.
				if (!LibraryExceptionLists.IgnoredTComSize(this.VersionGuid, this.IsBMCBlock) && (!isTempSection || !this.Declaration.SymbolicAccessOnly))
				{
					if (isTempSection)
					{
						this.ThrowOffsetException("Decl:{0} - expected LStackBitSize={1}  current={2}", new object[]
						{
							name,
							TypeDataUtilities.RoundUpWord(this.m_StandardOffset),
							TypeDataUtilities.RoundUpWord(part.StandardBitSize)
						});
					}
					else
					{
						this.ThrowOffsetException("Decl:{0} - Member:{1}: expected value: TComBitSize={2}", new object[]
						{
							name,
							memberName,
							TypeDataUtilities.RoundUpWord(this.m_StandardOffset)
						});
					}
				}
			}
			// Optimized sizes are compared only for non-classic PLCs whose library version is not
			// on the ignored-plus-size list.
			if (this.Declaration.IsClassicPLC || LibraryExceptionLists.IgnoredPlusSize(this.VersionGuid, this.IsBMCBlock))
			{
				return;
			}
			int plusSize = 0;
			// Only program blocks may have a part without a parent line; their optimized extent is
			// taken from the classic list.
			if (xmlPartLine == null)
			{
				if (this.Declaration.BlockTypeFamily != BlockTypeFamily.PLCPROGRAM)
				{
					throw new BlockInterfaceException(string.Format("[{0}]-{1} without parent", this.OffsetStorage.Part.ID, this.OffsetStorage.Part.Kind));
				}
				// Values[Count-2] is the end of the range with the highest start, just below the
				// upper sentinel. Because adjacent ranges are merged, this is the extent used in
				// that area.
				plusSize = this.m_ClassicRanges.Values[this.m_ClassicRanges.Count - 2];
			}
			else
			{
				// The parent line's remanence selects which area's extent to compare. Any other
				// area leaves plusSize at 0.
				ParameterArea remanence = xmlPartLine.Remanence;
				if (remanence != ParameterArea.Classic)
				{
					if (remanence != ParameterArea.Retain)
					{
						if (remanence != ParameterArea.Volatile)
						{
							if (remanence == ParameterArea.LocalStack)
							{
								plusSize = this.m_LocalStackRanges.Values[this.m_LocalStackRanges.Count - 2];
							}
						}
						else
						{
							plusSize = this.m_VolatileRanges.Values[this.m_VolatileRanges.Count - 2];
						}
					}
					else
					{
						plusSize = this.m_RetainRanges.Values[this.m_RetainRanges.Count - 2];
					}
				}
				else
				{
					plusSize = this.m_ClassicRanges.Values[this.m_ClassicRanges.Count - 2];
				}
			}
			if (Utilities.RoundUp(plusSize, this.m_TypeFlags) != Utilities.RoundUp(part.OptimizedBitSize, this.m_TypeFlags) && TypeDataUtilities.RoundUpWord(plusSize) != TypeDataUtilities.RoundUpWord(part.OptimizedBitSize))
			{
				this.ThrowOffsetException("Decl:{0} - Member:{1}: plus size {2} differs to expected value: PaddedBitSize={3}", new object[]
				{
					name,
					memberName,
					part.OptimizedBitSize,
					TypeDataUtilities.RoundUpWord(plusSize)
				});
			}
		}

		/// <summary>
		/// Throws only while system-library creation is active. Otherwise it resets the
		/// declaration's offsets and returns, so every caller keeps running past this call.
		/// </summary>
		protected void ThrowOffsetException(string format, params object[] args)
		{
			if (BlockInterfaceContext.IsCreateSysLibActive)
			{
				throw new OffsetValidationException(string.Format(format, args));
			}
			((IBLBlockInterfaceInternal)this.Declaration).ResetOffsets();
		}

		/// <summary>
		/// Rounds the field itself in place, unlike the StandardOffset getter.
		/// </summary>
		protected void AlignForSection()
		{
			this.m_StandardOffset = TypeDataUtilities.RoundUpWord(this.m_StandardOffset);
		}

		protected virtual void CheckOffsets(ILine line, int elementBitSize, int plusBitSize)
		{
			if ((int)this.Declaration.BlockType == 258 || this.Declaration.IsFixedMemoryLayout)
			{
				return;
			}
			// For a byte-bool, the standard layout uses the 8-bit optimized size instead of the
			// 1-bit classic size.
			if (line.TypeData.IsByteBool())
			{
				elementBitSize = plusBitSize;
			}
			ParameterAccess parameterAccess = ((XmlPartLine)line).ParameterAccess;
			int standardOffset = line.StandardOffset;
			bool isOutputOrInOut = parameterAccess == ParameterAccess.InOut || parameterAccess == ParameterAccess.Output;
			int expectedOffset;
			// Outputs and InOuts at depth 1, or in libraries without fixed MRef handling, each
			// take a word-aligned 48-bit slot, whatever their type.
			if (isOutputOrInOut && (line.MemberID.Depth == 1 || !this.Declaration.RootPart.Data.LibraryInfo.UseFixedMRefHandling))
			{
				this.m_StandardOffset = TypeDataUtilities.RoundUpWord(this.m_StandardOffset);
				expectedOffset = this.m_StandardOffset;
				this.m_StandardOffset += 48;
			}
			else if (Utilities.IsOverlay(line))
			{
				ILineCollection lines = line.Parent.Lines;
				int lineIndex = lines.IndexOf(line);
				expectedOffset = lines[lineIndex - 1].StandardOffset;
			}
			else
			{
				// ForEach members get no offset checks at all.
				if (parameterAccess == ParameterAccess.ForEach)
				{
					return;
				}
				// Advances m_StandardOffset past this member and may adjust plusBitSize, which the
				// optimized check below uses.
				expectedOffset = NewOffsetCalculator.CalcStandardOffset(ref this.m_StandardOffset, line.TypeData, elementBitSize, ref plusBitSize);
			}
			if (this.Declaration.BlockTypeFamily == BlockTypeFamily.PLCBOOTLOADER)
			{
				return;
			}
			// Temp lines in symbolic-only declarations skip the standard comparison and go
			// straight to the optimized check.
			if (line.Section != Section.Temp || !this.Declaration.SymbolicAccessOnly)
			{
				// In these two cases the expected value is compared with the optimized offset
				// rather than the stored standard offset.
				if (parameterAccess == ParameterAccess.ReturnValue && this.Declaration.SymbolicAccessOnly)
				{
					standardOffset = line.OptimizedOffset;
				}
				else if (this.Declaration.IsPlusPLC && line.Remanence == ParameterArea.Classic && line.Section != Section.Temp && this.Declaration.BlockType != BlockClass.DataBlock)
				{
					standardOffset = line.OptimizedOffset;
				}
				if (expectedOffset != standardOffset && !LibraryExceptionLists.IgnoredTComOffset(this.VersionGuid, this.IsBMCBlock))
				{
					this.ThrowOffsetException("Decl:{0} - Member:{1}: TCom offset {2} differs to expected value: {3}", new object[]
					{
						this.Declaration.Name,
						line.Name,
						standardOffset,
						expectedOffset
					});
				}
				// Classic PLCs have no optimized layout, so checking ends after the standard
				// comparison.
				if (this.Declaration.IsClassicPLC)
				{
					return;
				}
			}
			else if (line.Section == Section.Temp && !this.Declaration.SymbolicAccessOnly)
			{
				return;
			}
			// InOut members, ParameterAccess value 4 and ForEach do not reserve optimized ranges.
			if (parameterAccess == ParameterAccess.InOut || parameterAccess == (ParameterAccess)4 || parameterAccess == ParameterAccess.ForEach)
			{
				return;
			}
			this.CheckPlusOffset(line, plusBitSize);
		}

		private void CheckPlusOffset(ILine line, int plusBitSize)
		{
			// A multi-instance reserves a separate span in each of the classic, retain and
			// volatile areas. This happens only where the LibPassing token has a relative offset
			// and the instance type's size in that area is positive.
			if (line.TypeData.IsMultiInstance)
			{
				ParameterPassingT libraryParameterPassing = LibraryStructuralOffsetCalculator.GetLibraryParameterPassing(line);
				Usage usage = this.OffsetStorage.Part.ExternalTypeInstanceManager.GetUsage(line);
				OffsetRealmSizes multiFBSize = usage.ExternalType.MultiFBSize;
				if (libraryParameterPassing.MIClassicRelativeBitOffset != null && multiFBSize.m_ClassicRealmBitSize > 0)
				{
					int plusBitSize2 = this.RecalculateBitSizeForArrayAsMultiInstance(line, multiFBSize.m_ClassicRealmBitSize);
					this.CheckPlusOffset2(line, (int)libraryParameterPassing.MIClassicRelativeBitOffset.Value, plusBitSize2, this.m_ClassicRanges);
				}
				if (libraryParameterPassing.MIRetainRelativeBitOffset != null && multiFBSize.m_RetainRealmBitSize > 0)
				{
					int plusBitSize3 = this.RecalculateBitSizeForArrayAsMultiInstance(line, multiFBSize.m_RetainRealmBitSize);
					this.CheckPlusOffset2(line, (int)libraryParameterPassing.MIRetainRelativeBitOffset.Value, plusBitSize3, this.m_RetainRanges);
				}
				if (libraryParameterPassing.MIVolatileRelativeBitOffset != null && multiFBSize.m_VolatileRealmBitSize > 0)
				{
					int plusBitSize4 = this.RecalculateBitSizeForArrayAsMultiInstance(line, multiFBSize.m_VolatileRealmBitSize);
					this.CheckPlusOffset2(line, (int)libraryParameterPassing.MIVolatileRelativeBitOffset.Value, plusBitSize4, this.m_VolatileRanges);
				}
				return;
			}
			// Other lines reserve one span in the list of their remanence area; an unknown area is
			// skipped.
			int plusOffset = line.OptimizedOffset;
			SortedList<int, int> sortedList;
			switch (line.Remanence)
			{
			case ParameterArea.Classic:
				// Outside data blocks, the classic area is laid out by the standard offset.
				if (this.Declaration.BlockType != BlockClass.DataBlock)
				{
					plusOffset = line.StandardOffset;
				}
				sortedList = this.m_ClassicRanges;
				break;
			case ParameterArea.Retain:
				sortedList = this.m_RetainRanges;
				break;
			case ParameterArea.Volatile:
				sortedList = this.m_VolatileRanges;
				break;
			case ParameterArea.LocalStack:
				sortedList = this.m_LocalStackRanges;
				break;
			default:
				return;
			}
			// An overlay member reserves nothing; it only has to share its previous sibling's
			// offset. If the check fails without throwing, the reservation below still runs.
			if (Utilities.IsOverlay(line))
			{
				ILineCollection lines = line.Parent.Lines;
				ILine line2 = lines[lines.IndexOf(line) - 1];
				int previousOffset = (line.Remanence == ParameterArea.Classic) ? line2.StandardOffset : line2.OptimizedOffset;
				if (plusOffset == previousOffset)
				{
					return;
				}
				this.ThrowOffsetException("Decl:{0} - Member:{1}: different plus offset at overlay member: {2} to {3}", new object[]
				{
					this.Declaration.Name,
					line.Name,
					plusOffset,
					previousOffset
				});
			}
			// A negative offset falls back to the LibPassing relative bit offset. This happens
			// only when the token has a nonzero slot number and a relative offset.
			if (plusOffset < 0)
			{
				ParameterPassingT libraryParameterPassing2 = LibraryStructuralOffsetCalculator.GetLibraryParameterPassing(line);
				if (libraryParameterPassing2.SlotNumber != null)
				{
					uint? slotNumber = libraryParameterPassing2.SlotNumber;
					uint num3 = 0U;
					if (!(slotNumber.GetValueOrDefault() == num3 && slotNumber != null) && libraryParameterPassing2.RelativeBitoffset != null)
					{
						plusOffset = (int)libraryParameterPassing2.RelativeBitoffset.Value;
					}
				}
			}
			this.CheckPlusOffset2(line, plusOffset, plusBitSize, sortedList);
		}

		/// <summary>
		/// Keeps the ranges disjoint and merges spans that touch. The loop finds the last range
		/// starting at or before minOffset, falling back to the lower sentinel at index 0. The span
		/// is then compared with that range and the next one.
		/// </summary>
		private void CheckPlusOffset2(ILine line, int minOffset, int plusBitSize, SortedList<int, int> rangeList)
		{
			int endOffset = minOffset + plusBitSize;
			int i;
			for (i = rangeList.Count - 2; i > 0; i--)
			{
				if (rangeList.ElementAt(i).Key <= minOffset)
				{
					break;
				}
			}
			KeyValuePair<int, int> arg = rangeList.ElementAt(i);
			KeyValuePair<int, int> arg2 = rangeList.ElementAt(i + 1);
			// The four cases are: a gap on both sides adds a new range, touching the previous
			// range extends it, touching the next range merges into it, and an exact fit joins all
			// three. For example, with (0,16) and (32,48), a span from 16 to 32 becomes one range
			// (0,48).
			if (arg.Value < minOffset && arg2.Key > endOffset)
			{
				rangeList.Add(minOffset, endOffset);
				return;
			}
			if (arg.Value == minOffset && arg2.Key > endOffset)
			{
				rangeList[arg.Key] = endOffset;
				return;
			}
			if (arg.Value < minOffset && arg2.Key == endOffset)
			{
				endOffset = rangeList[endOffset];
				rangeList.Remove(arg2.Key);
				rangeList.Add(minOffset, endOffset);
				return;
			}
			if (arg.Value == minOffset && arg2.Key == endOffset)
			{
				minOffset = arg.Key;
				endOffset = arg2.Value;
				rangeList.Remove(arg.Key);
				rangeList.Remove(arg2.Key);
				rangeList.Add(minOffset, endOffset);
				return;
			}
			// Anything else overlaps an existing span. It is tolerated for library versions on the
			// ignored-plus-offset list.
			if (LibraryExceptionLists.IgnoredPlusOffset(this.VersionGuid, this.IsBMCBlock))
			{
				return;
			}
			this.ThrowOffsetException("Decl:{0} - Member:{1}: plus offset overlaps with existing offset: {2} to {3}", new object[]
			{
				this.Declaration.Name,
				line.Name,
				minOffset,
				endOffset
			});
		}

		/// <summary>
		/// For an array of multi-instances, the size of one element in an area is rounded with
		/// RoundUp64 and multiplied by the element count.
		/// </summary>
		private int RecalculateBitSizeForArrayAsMultiInstance(ILine line, int plusBitSize)
		{
			ITypeDataPrivate typeData = line.TypeData;
			if (typeData.OperandType == TypeClass.MULTI_INSTANCE && typeData.IsArray)
			{
				int elementCount = (int)TypeDataUtilities.ElementCount(typeData.ArrayDimensions, true);
				plusBitSize = TypeDataUtilities.RoundUp64(plusBitSize) * elementCount;
			}
			return plusBitSize;
		}

		/// <summary>
		/// Reads the line's "LibPassing" token, which carries slot numbers and relative offsets for
		/// library parameters.
		/// </summary>
		protected static ParameterPassingT GetLibraryParameterPassing(ILine line)
		{
			return line.GetToken<ParameterPassingT>("LibPassing", false, false);
		}

		private readonly IDeclaration m_Declaration;

		private readonly OffsetStorage m_OffsetStorage;

		private TypeFlags m_TypeFlags;

		/// <summary>
		/// The running classic (TCom) bit offset; CheckOffsets advances it and
		/// FinalizeAndStoreOffsets compares it with the part's size.
		/// </summary>
		private int m_StandardOffset;

		private ushort m_StructDepth;

		private ushort m_PathLength;

		private bool? m_BmcBlock;

		private Guid m_VersionGuid;

		/// <summary>
		/// Maps the start of each occupied optimized span in the classic area to its end.
		/// </summary>
		private readonly SortedList<int, int> m_ClassicRanges;

		private readonly SortedList<int, int> m_RetainRanges;

		private readonly SortedList<int, int> m_VolatileRanges;

		private readonly SortedList<int, int> m_LocalStackRanges;
	}
}
