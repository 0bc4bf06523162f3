/*
 * Computes and checks bit offsets for a library block's parameter interface, taking slot numbers
 * and multi-instance offsets from the library's parameter-passing data instead of laying every
 * member out freely. Prepare must run before any line is handled, because it readies the offset
 * storage and sets the slot-usage, OB and symbolic-only fields that HandleLine reads. HandleLine
 * is then driven over the Lines enumeration: it recurses through section lines and sorts member
 * lines by their parameter access kind. FinalizeAndStoreOffsets comes last: it compares the
 * accumulated sizes with the library's recorded block sizes, stores headers for nested parts and
 * the block, and may recalculate the temp section.
 */
using Siemens.Welrator.Lang.BlockInterface.Core.Storage;
using Siemens.Welrator.Lang.BlockInterface.Core.Storage.Data;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Lang.BlockInterface.DOLInternal.Block;
using Siemens.Welrator.Lang.BlockInterface.DOLInternal.Types;
using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using System.Collections.Generic;

namespace Siemens.Welrator.Lang.BlockInterface.Compile.Offsets
{
	internal class LibraryBlockOffsetCalculator : LibraryStructuralOffsetCalculator
	{
		/// <summary>
		/// Section of the last member line handled; when the next member belongs to a different
		/// section, AlignForSection runs first, so each section starts aligned.
		/// </summary>
		private Section OldSection { get; set; }

		public LibraryBlockOffsetCalculator(IDeclaration decl) : this(decl.RootPart)
		{
		}

		public LibraryBlockOffsetCalculator(IXmlPartRoot root) : base(root)
		{
		}

		/// <summary>
		/// Only when the storage has a slot-assignment context are m_SlotUsage and m_IsOB set;
		/// otherwise m_SlotUsage stays null and m_IsOB stays false, which sends Name_L lines to
		/// ReserveSlotPointer.
		/// </summary>
		public override void Prepare()
		{
			OffsetStorage.PrepareCalculation();
			if (OffsetStorage.Has(OffsetContext.SlotAssignment))
			{
				OffsetStorage.InitSlotPointerCountFC();
				this.m_SlotUsage = OffsetStorage.SlotUsage;
				this.m_IsOB = (base.Declaration.BlockType == BlockClass.OB);
			}
			this.m_IsSAO = OffsetStorage.Has(OffsetContext.SymbolicAccessOnly);
		}

		public override IEnumerable<ILine> Lines
		{
			get
			{
				return Utilities.EnumerateParamSectionLines(base.Declaration, true, null);
			}
		}

		public override void HandleLine(ILine line)
		{
			// Temp, Constant and Access section lines are dropped together with all their members.
			// A Return section first handles the separate return-value line, if there is one, and
			// then its own children. Any other section just recurses into its children.
			if (line.IsSection)
			{
				Section section = line.Section;
				if (section != Section.Return)
				{
					if (section == Section.Temp || section == Section.Constant || section == Section.Access)
					{
						return;
					}
				}
				else
				{
					ILine retValLine = Utilities.GetRetValLine(base.Declaration);
					if (retValLine != null)
					{
						this.HandleLine(retValLine);
					}
				}
				foreach (ILine line2 in line.Lines)
				{
					this.HandleLine(line2);
				}
				return;
			}
			if (line.Section != this.OldSection)
			{
				this.OldSection = line.Section;
				this.AlignForSection();
			}
			// An overlay line shares storage with the line before it, so it copies both of that
			// line's offsets. Previous must therefore be non-null for overlay lines.
			if (Utilities.IsOverlay(line))
			{
				ILine previous = line.Previous;
				line.StandardOffset = previous.StandardOffset;
				line.OptimizedOffset = previous.OptimizedOffset;
				return;
			}
			XmlPartLine xmlPartLine = (XmlPartLine)line;
			ParameterPassingT libraryParameterPassing = LibraryStructuralOffsetCalculator.GetLibraryParameterPassing(xmlPartLine);
			ParameterAccess parameterAccess = xmlPartLine.ParameterAccess;
			// SymbolicReference, Const_V2 and Name_L are finished inside the switch. MultiInstance
			// breaks out to the code after it, and any other access kind leaves the line's offsets
			// untouched.
			switch (parameterAccess)
			{
			case ParameterAccess.SymbolicReference:
			{
				// The base layout is used, and a slot pointer is reserved only when the library
				// supplies a slot number.
				base.HandleLine(line);
				uint? slotNumber = libraryParameterPassing.SlotNumber;
				if (slotNumber == null)
				{
					return;
				}
				OffsetStorage.ReserveSlotPointer(line);
				return;
			}
			case ParameterAccess.Const_V2:
				this.CheckOffsets(xmlPartLine, 48, 48);
				return;
			case ParameterAccess.Name_L:
				// The line gets a slot, and the computed slot number is compared first with the
				// library's SlotNumber and then with its ClassicSlot. Only when neither matches
				// and SlotNumber exists are both offsets overwritten from it. For example, a
				// computed slot 3 with SlotNumber 5 and no ClassicSlot gives NormalizeSlot(5, 0);
				// a SlotNumber of 3 keeps the assigned offsets.
				if (this.m_SlotUsage != null && CalcUtils.GetSlotType(line) != Location.L)
				{
					this.m_SlotUsage.AssignSlot(line);
					int slotNo;
					int relative;
					OffsetStorage.NormalizeSlot(CalcUtils.GetOffset(line, this.m_IsSAO), out slotNo, out relative);
					uint? slotNumber = libraryParameterPassing.SlotNumber;
					long? librarySlotNumber = (slotNumber != null) ? new long?((long)((ulong)slotNumber.GetValueOrDefault())) : null;
					long computedSlot = (long)slotNo;
					// Because of the explicit null check, a missing library value never counts as
					// a match.
					if (!((librarySlotNumber.GetValueOrDefault() == computedSlot) & (librarySlotNumber != null)))
					{
						slotNumber = libraryParameterPassing.ClassicSlot;
						long? libraryClassicSlot = (slotNumber != null) ? new long?((long)((ulong)slotNumber.GetValueOrDefault())) : null;
						long computedSlotForClassic = (long)slotNo;
						if (!((libraryClassicSlot.GetValueOrDefault() == computedSlotForClassic) & (libraryClassicSlot != null)))
						{
							slotNumber = libraryParameterPassing.SlotNumber;
							if (slotNumber != null)
							{
								line.OptimizedOffset = (line.StandardOffset = OffsetStorage.NormalizeSlot((int)slotNumber.Value, 0));
							}
						}
					}
				}
				else
				{
					OffsetStorage.ReserveSlotPointer(line);
				}
				if (this.m_IsOB)
				{
					// For an OB, the offset selected by !m_IsSAO is set to int.MinValue. If that
					// makes StandardOffset negative, the check below is skipped.
					CalcUtils.SetOffset(line, !this.m_IsSAO, int.MinValue);
				}
				if (xmlPartLine.StandardOffset >= 0)
				{
					this.CheckOffsets(xmlPartLine, 48, 0);
				}
				return;
			case ParameterAccess.MultiInstance:
				break;
			default:
				return;
			}
			// In a classic-only context, multi-instances use the base layout; otherwise their
			// offsets come straight from the library data.
			if (OffsetStorage.Has(OffsetContext.ClassicOnly))
			{
				base.HandleLine(xmlPartLine);
				return;
			}
			if (line.ChildrenPart.TypeFlags.HasFlag(TypeFlags.Other))
			{
				this.TypeFlags |= TypeFlags.Other;
			}
			// These library values must be present, since .Value on a null nullable throws
			// InvalidOperationException.
			xmlPartLine.StandardOffset = (int)libraryParameterPassing.MIClassicRelativeBitOffset.Value;
			xmlPartLine.OptimizedOffset = (int)libraryParameterPassing.RelativeBitoffset.Value;
			// The classic, retain and volatile realm offsets are passed to the usage of this
			// external type instance.
			IExternalTypeInstanceManager externalTypeInstanceManager = OffsetStorage.Part.ExternalTypeInstanceManager;
			Usage usage = externalTypeInstanceManager.GetUsage(xmlPartLine);
			MultiFBOffsets multiFBOffsets = new MultiFBOffsets
			{
				m_ClassicRealm = xmlPartLine.StandardOffset,
				m_RetainRealm = (int)libraryParameterPassing.MIRetainRelativeBitOffset.Value,
				m_VolatileRealm = (int)libraryParameterPassing.MIVolatileRelativeBitOffset.Value
			};
			usage.UpdateOffsets(multiFBOffsets);
			this.CalcStructDepth(xmlPartLine);
			// Lines with Id 49 skip the size check; their struct depth is also counted again for
			// the Stat section in FinalizeAndStoreOffsets.
			if (xmlPartLine.Id != 49U)
			{
				OffsetRealmSizes multiFBSize = usage.ExternalType.MultiFBSize;
				int size = multiFBSize.GetSize(xmlPartLine.Remanence);
				this.CheckOffsets(xmlPartLine, usage.ExternalType.TComSize, size);
			}
		}

		public override void FinalizeAndStoreOffsets()
		{
			this.CheckBlockBitSizes();
			// Access lines are skipped. Among Stat lines, only those with Id 49 add struct depth.
			// In the other sections, each line whose child part has members gets that part's
			// offsets prepared, its CRC computed and a header stored with fixed values. A virtual
			// child part is first flushed with calculation suppressed and then marked dirty.
			foreach (ILine line in base.Declaration.Lines)
			{
				if (line.Section != Section.Access)
				{
					if (line.Section == Section.Stat)
					{
						if (line.Id == 49U)
						{
							this.CalcStructDepth(line);
						}
					}
					else
					{
						IXmlStructuralPartBase childrenPart = line.ChildrenPart;
						if (childrenPart.TotalMemberCount != 0)
						{
							if (childrenPart.IsVirtual)
							{
								using (OffsetStorage.SaveWithoutCalc())
								{
									childrenPart.Flush();
								}
								childrenPart.SetDirty(true);
							}
							OffsetStorage offsetStorage = childrenPart.OffsetStorage;
							offsetStorage.PrepareCalculation();
							offsetStorage.CalcOffsetCRC();
							offsetStorage.StoreHeader(TypeFlags.Nested3, 0, 65535, 65535, true);
						}
					}
				}
			}
			OffsetStorage.CalcOffsetCRC();
			TypeFlags typeFlags = this.TypeFlags | base.Part.TypeFlags;
			// Without library block info, the header is stored with a classic size of 0 and
			// nothing else is set.
			GeneralBlockAttributesT block = base.Declaration.RootPart.Data.LibraryInfo?.Block;
			if (block == null)
			{
				OffsetStorage.StoreHeader(typeFlags, 0, this.StructDepth, this.PathLength, true);
				return;
			}
			// Otherwise the library's recorded TCom, classic, retain and volatile bit sizes
			// replace the computed ones.
			OffsetStorage.TComSize = block.TComBitsize;
			OffsetStorage.StoreHeader(typeFlags, (int)block.ClassicBitsize, this.StructDepth, this.PathLength, true);
			base.Part.OptimizedBitSize = (int)block.RetainBitsize;
			base.Part.OverallVolatileBitSize = (int)block.VolatileBitsize;
			// A nonzero LStackSize goes into the temp section part: as its optimized size for
			// symbolic-only declarations, otherwise as its standard size.
			if (block.LStackSize != 0)
			{
				IXmlStructuralPartBase part = OffsetStorageUtil.GetTempSectionStorage(base.Declaration).Part;
				if (base.Declaration.SymbolicAccessOnly)
				{
					part.OptimizedBitSize = block.LStackSize;
				}
				else
				{
					part.StandardBitSize = block.LStackSize;
				}
				// For non-OB blocks other than the six named declarations, the temp section is
				// then laid out again by a LibraryStructuralOffsetCalculator run through the
				// factory.
				if (!this.m_IsOB && !(base.Declaration.Name == "S_SEND_FB_98_S71500") && !(base.Declaration.Name == "S_RCV_FB_97_S71500") && !(base.Declaration.Name == "S_MODB_FB_104_S71500") && !(base.Declaration.Name == "S_RTS_FB_102_S71500") && !(base.Declaration.Name == "S_V24_FB_103_S71500") && !(base.Declaration.Name == "S_VSET_FB_100_S71500"))
				{
					LibraryStructuralOffsetCalculator calculator = new LibraryStructuralOffsetCalculator(part);
					OffsetCalculatorFactory.Instance.Calculate(calculator);
				}
			}
		}

		/// <summary>
		/// IFB-family blocks, SFBs and fixed-memory-layout declarations are never checked.
		/// </summary>
		protected virtual void CheckBlockBitSizes()
		{
			if (base.Declaration.BlockTypeFamily == BlockTypeFamily.IFB)
			{
				return;
			}
			if (base.Declaration.BlockType == BlockClass.SFB)
			{
				return;
			}
			if (base.Declaration.IsFixedMemoryLayout)
			{
				return;
			}
			GeneralBlockAttributesT block = base.Declaration.RootPart.Data.LibraryInfo.Block;
			// A mismatch is reported only when both the word rounding and the flag-based RoundUp
			// differ. Classic PLCs compare StandardOffset with ClassicBitsize. Other blocks
			// compare it with TComBitsize and then test the classic, retain and volatile ranges;
			// the version exception lists can excuse the TCom, classic and volatile mismatches but
			// not retain.
			if (base.Declaration.IsClassicPLC)
			{
				if (TypeDataUtilities.RoundUpWord(this.StandardOffset) != TypeDataUtilities.RoundUpWord((int)block.ClassicBitsize) && Utilities.RoundUp(this.StandardOffset, TypeFlags.TypeDepends | TypeFlags.Nested1 | TypeFlags.Nested2) != Utilities.RoundUp((int)block.ClassicBitsize, TypeFlags.TypeDepends | TypeFlags.Nested1 | TypeFlags.Nested2))
				{
					base.ThrowOffsetException("{0} - ClassicBitSize {1} differs to expected value: {2}", new object[]
					{
						base.Declaration.Name,
						block.ClassicBitsize,
						this.StandardOffset
					});
					return;
				}
			}
			else
			{
				if (TypeDataUtilities.RoundUpWord(this.StandardOffset) != TypeDataUtilities.RoundUpWord(block.TComBitsize) && Utilities.RoundUp(this.StandardOffset, TypeFlags.TypeDepends | TypeFlags.Nested1 | TypeFlags.Nested2) != Utilities.RoundUp(block.TComBitsize, TypeFlags.TypeDepends | TypeFlags.Nested1 | TypeFlags.Nested2) && !LibraryExceptionLists.IgnoredTComBitSize(base.VersionGuid, base.IsBMCBlock))
				{
					base.ThrowOffsetException("{2} - TComBitSize {0} differs to expected value: {1}", new object[]
					{
						TypeDataUtilities.RoundUpWord(block.TComBitsize),
						TypeDataUtilities.RoundUpWord(this.StandardOffset),
						base.Declaration.Name
					});
				}
				if (LibraryBlockOffsetCalculator.IsInvalidSize(this.ClassicRanges, (int)block.ClassicBitsize) && !LibraryExceptionLists.IgnoredClassicBitSize(base.VersionGuid, base.IsBMCBlock))
				{
					base.ThrowOffsetException("{2} - ClassicBitSize {0} differs to expected value: {1}", new object[]
					{
						block.ClassicBitsize,
						TypeDataUtilities.RoundUpWord(this.ClassicRanges.Values[this.ClassicRanges.Count - 2]),
						base.Declaration.Name
					});
				}
				if (LibraryBlockOffsetCalculator.IsInvalidSize(this.RetainRanges, (int)block.RetainBitsize))
				{
					base.ThrowOffsetException("{2} - RetainBitSize {0} differs to expected value: {1}", new object[]
					{
						block.RetainBitsize,
						TypeDataUtilities.RoundUpWord(this.RetainRanges.Values[this.RetainRanges.Count - 2]),
						base.Declaration.Name
					});
				}
				if (LibraryBlockOffsetCalculator.IsInvalidSize(this.VolatileRanges, (int)block.VolatileBitsize) && !LibraryExceptionLists.IgnoredVolatileBitSize(base.VersionGuid, base.IsBMCBlock))
				{
					base.ThrowOffsetException("{2} - VolatileBitSize {0} differs to expected value: {1}", new object[]
					{
						block.VolatileBitsize,
						TypeDataUtilities.RoundUpWord(this.VolatileRanges.Values[this.VolatileRanges.Count - 2]),
						base.Declaration.Name
					});
				}
			}
		}

		/// <summary>
		/// A range list with two or fewer entries is never invalid. Otherwise its second-to-last
		/// value is compared with size: for values [0, 80, 96], 80 is compared, and a size of 80
		/// passes.
		/// </summary>
		private static bool IsInvalidSize(SortedList<int, int> offsetRange, int size)
		{
			return offsetRange.Count > 2 && TypeDataUtilities.RoundUpWord(offsetRange.Values[offsetRange.Count - 2]) != TypeDataUtilities.RoundUpWord(size) && (Utilities.RoundUp(offsetRange.Values[offsetRange.Count - 2], TypeFlags.TypeDepends | TypeFlags.Nested1 | TypeFlags.Nested2) != Utilities.RoundUp(size, TypeFlags.TypeDepends | TypeFlags.Nested1 | TypeFlags.Nested2));
		}

		/// <summary>
		/// Stays null unless the slot-assignment context exists.
		/// </summary>
		private ISlotUsage m_SlotUsage;

		/// <summary>
		/// Set to true only in Prepare's slot-assignment branch, when the block type is OB. It
		/// marks Name_L offsets with int.MinValue and excludes the temp-section recalculation.
		/// </summary>
		private bool m_IsOB;

		/// <summary>
		/// Set in Prepare from the storage's symbolic-only context. It picks which offset CalcUtils
		/// reads and sets for Name_L lines.
		/// </summary>
		private bool m_IsSAO;
	}
}
