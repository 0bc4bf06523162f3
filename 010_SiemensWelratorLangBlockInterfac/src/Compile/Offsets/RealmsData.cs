/*
 * Lays out the members of a block interface in retain and volatile memory realms and writes each
 * member's optimized bit offset onto its line. Create or Read builds an instance for a storage
 * context. Add records one PlusData entry per line, and CalcAndStorePlusOffsets sorts the entries
 * and walks them with the shared cursor m_StartPos, setting OptimizedOffset and growing m_Size.
 * WriteDBHeader, WriteFBRootHeader and the CalcOverallSize methods then add multi-instance and
 * extension-memory sizes. Extension memory is a separate pass: SetupExtensionMemory snapshots
 * state into EMCalcData, Add collects entries, CalcAndStoreExtensionOffsets places and checks them
 * with rollback on overflow, and FinishedExtensionMemory must end the pass before another starts.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using Siemens.Welrator.Lang.BlockInterface.Common;
using Siemens.Welrator.Lang.BlockInterface.Core.Storage;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Lang.BlockInterface.DOLInternal.Types;
using Siemens.Welrator.Lang.BlockInterface.Internal;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;

namespace Siemens.Welrator.Lang.BlockInterface.Compile.Offsets
{
	/// <summary>
	/// Container managing the offsets for volatile, retain and classic realm.
	/// </summary>
	internal sealed class RealmsData : IComparer<PlusData>
	{
		/// <summary>
		///   up to bliss is 12 Byte,
		///   FB/FC      has    18 Byte,
		///   DB         has    52 Byte.
		///   Multiple sections  14 Byte
		/// </summary>
		const int DefaultSize = 52;

		//------------------------------------------------------
		// member fields ...


		readonly OffsetStorage m_OffsetStorage;
		/// <summary>
		/// Zero means no header is written: WriteHeader returns at once and ToString reports the
		/// line count instead of the sizes.
		/// </summary>
		byte                   m_HeaderSize;

		/// <summary>
		/// Number of Add calls with ParameterArea.Volatile since the last Resize; used to split the
		/// sorted entries into realms.
		/// </summary>
		ushort m_VolatileLineCount;
		/// <summary>
		/// Number of Add calls with ParameterArea.Retain; CalcAndStorePlusOffsets treats the first
		/// this-many sorted entries as the retain realm.
		/// </summary>
		ushort m_RetainLineCount;

		/// <summary>
		/// Running realm sizes in bits plus the OR of the type flags of all added lines per realm.
		/// </summary>
		OffsetRealmSizes m_Size;
		/// <summary>
		/// Extension-memory realm sizes for FB and instance storages, filled by
		/// ActivateExtensionMemory and AllocateExtensionMemory and swapped with m_Size while
		/// extension offsets are placed.
		/// </summary>
		OffsetRealmSizes m_UsedExtMemSizeFB;

		/// <summary>
		/// Non-null only between SetupExtensionMemory and FinishedExtensionMemory; it holds the
		/// rollback snapshot.
		/// </summary>
		EMCalcData m_EmCalcData;


		/// <summary>
		/// Entries to be sorted; only the first m_PlusDataCount slots are valid, and null means
		/// there is nothing to place.
		/// </summary>
		PlusData[] m_PlusData;
		ushort     m_PlusDataCount;
		/// <summary>
		/// It is also a cursor: DoCalcPlusRealmSize advances it, so a retain pass followed by a
		/// volatile pass continues where the first stopped.
		/// </summary>
		int        m_StartPos;          // initial position for offset calculation
		/// <summary>
		/// Bit position where each realm begins; GetOffsetStart reads it as the first offset of a
		/// realm.
		/// </summary>
		OffsetRealmSizes m_StartOffsets;



		//------------------------------------------------------
		// Properties ...

		byte HeaderSize { get { return m_HeaderSize; } set { m_HeaderSize = value; } }


		/// <summary>
		/// Also written through the m_Size field by Add, the header methods and extension-memory
		/// code.
		/// </summary>
		public OffsetRealmSizes Size { get { return m_Size; } set { m_Size = value; } }

	    OffsetStorage OffsetStorage => m_OffsetStorage;

	    /// <summary>
	    /// For an FB root this is a private collection that Add fills line by line; otherwise it is
	    /// the part's own line collection.
	    /// </summary>
	    LineCollection Lines { get; set; }

	    public OffsetRealmSizes UsedExtMemSizeFB { get { return m_UsedExtMemSizeFB; } set { m_UsedExtMemSizeFB = value; } }

	    public TypeFlags ParamSectionsTypeFlags { get; set; }

		public ushort    ParamStructDepth       { get; set; }

		public int       ParamTComSize          { get; set; }

		public ushort    ParamPathLength        { get; set; }

		//------------------------------------------------------
		// construction ...

		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="os"></param>
		/// <param name="size">if > 0 then m_PlusData will be allocated.</param>
		/// <exception cref="ArgumentNullException"><paramref name="os"/> is <c>null</c></exception>
		RealmsData(OffsetStorage os, int size = -1)
		{
			// Rejected here because every later method reads the storage's context, part and
			// declaration.
			if (os == null) throw new ArgumentNullException(nameof(os));

			m_OffsetStorage = os;

			if (size > 0)
			{
				m_PlusData = new PlusData[size];

				// An FB root gets an empty collection sized for the lines, because Add inserts
				// each line itself instead of checking it against an existing one.
				Lines = os.Has(OffsetContext.FBRoot) ? new LineCollection(size) : os.Part.LineCollection;
			}

			// -1 marks that no entry has been added or sorted yet.
			m_StartPos      = -1;
			ParamStructDepth= 1;
			ParamPathLength = 1;
		}


		// create an instance (classic, bliss, or extension)
		public static RealmsData Create(OffsetStorage os, int lineCount, RealmsData data = null)
		{
			// XOR toggles the SymbolicAccessOnly bit, so the test below sees it set exactly when
			// the storage does not have symbolic-only access.
			var ctx = os.Context ^ OffsetContext.SymbolicAccessOnly;

			// Structs pass always; any other kind is refused when the toggled flag or ClassicPLC
			// is present.
			if (!ctx.Has(OffsetContext.Struct) && ctx.HasAny(OffsetContext.SymbolicAccessOnly | OffsetContext.ClassicPLC))
				return null;

			// Only the FB separate-section case and the standard-offset path set a header; structs
			// and temp sections keep zero.
			byte headerSize = 0;
			bool stdOffset = true;
			IXmlStructuralPartBase part = os.Part;

			switch (ctx & OffsetContext.KindMask)
			{
				case OffsetContext.Struct:
				case OffsetContext.TempSection:
						// Structs and temp sections start at offset zero, skipping
						// InitStartOffsets and the header.
						stdOffset = false;
						goto case OffsetContext.Class | OffsetContext.SeparateSection;

				case OffsetContext.FB | OffsetContext.SeparateSection:
						// Members counted by AtMemberCount get no plus entry, so their slots are
						// removed from the buffer size.
						lineCount -= part.AtMemberCount;
						headerSize = DefaultSize;
						stdOffset = false;
						goto case OffsetContext.Class | OffsetContext.SeparateSection;

				case OffsetContext.ClassRoot:
				case OffsetContext.FBRoot:
						// The buffer covers the children of every line up to and including the
						// static section.
						lineCount = SumPlusDataCount(part, os.Declaration.GetStaticSectionIndex() + 1);
						goto case OffsetContext.Class | OffsetContext.SeparateSection;
				case OffsetContext.FB | OffsetContext.Root | OffsetContext.SeparateSection:
						// The first three lines' children are counted, with the same rule as the
						// root case.
						lineCount = SumPlusDataCount(part, 3);
						goto case OffsetContext.Class | OffsetContext.SeparateSection;

				default:
					return null;

				case OffsetContext.Class | OffsetContext.SeparateSection:
				case OffsetContext.DBRoot:
					// A reused instance keeps its sizes, start offsets and header size.
					if (data != null)
					{
						// An existing instance is reused. Its PlusData buffer is replaced and its
						// start position and counts reset, while sizes and header are kept.
						data.Resize(lineCount);
					}
					else
					{
						data = new RealmsData(os, lineCount);
						if (stdOffset)
						{
							data.InitStartOffsets();
							// Sizes start at the realm start offsets, so later realm totals
							// include the header area and any base-type shift.
							data.m_Size    = data.m_StartOffsets;
							headerSize = DefaultSize;
						}
						// for a multiple instance add extra header bytes for the realms (sizes) !
						data.HeaderSize = headerSize;
					}
					return data;
			}
		}


		void InitStartOffsets()
		{
			// The volatile realm always begins after 32 bits unless an FB base member moves it.
			m_StartOffsets.m_VolatileRealmBitSize = 32;

			// for a FB start realm and retain size need to consider all multi instances

			if (OffsetStorage.Context.Has(OffsetContext.FBRoot))
			{
				IXmlPartLine baseMemberLine = OffsetStorage.Part.BaseMember;
				if (baseMemberLine != null)
				{
					IExternalTypeInstanceManager epm = OffsetStorage.StorageManager.ExternalTypeInstanceManager;
					IExternalType et = epm.GetExternalTypeRef(baseMemberLine);

					// An FB with a base member lays out its own lines after the base type's
					// multi-instance size, rounded with RoundUp(32) for volatile and RoundUp64 for
					// retain.
					OffsetRealmSizes size = et.MultiFBSize;
					m_StartOffsets.m_VolatileRealmBitSize = size.m_VolatileRealmBitSize.RoundUp(32);
					m_StartOffsets.m_RetainRealmBitSize   = size.m_RetainRealmBitSize.RoundUp64();
				}
			}
		}


		/// <summary>
		/// Counts the entries needed for the first count lines: for each line, its children's total
		/// members minus the AtMember ones. Example: children with 10 members of which 2 are
		/// AtMember add 8.
		/// </summary>
		static ushort SumPlusDataCount(IXmlStructuralPartBase part, int count)
		{
			int result = 0;
			for (int index = 0; index < count; index++)
			{
				XmlPartLine line = part.LineCollection[index];
				IXmlStructuralPartBase childrenPart = line.ChildrenPart;
				result += childrenPart.TotalMemberCount - childrenPart.AtMemberCount;
			}

			// The sum is narrowed to ushort without a range check.
			return (ushort)result;
		}


		/// <summary>
		/// Prepares a reused instance for a new round of Add calls; count zero leaves no buffer,
		/// which CalcPlusRealmSizeAll treats as nothing to place.
		/// </summary>
		void Resize(int count)
		{
			m_StartPos = -1;
			m_PlusDataCount     = 0;
			m_VolatileLineCount = 0;
			m_RetainLineCount   = 0;
			if (count == 0)
			{
				m_PlusData = null;
				return;
			}

			m_PlusData = new PlusData[count];
		}


		public bool CanStorePlusData(OffsetStorage os)
		{
			// Plus entries may be stored only by the storage that owns this instance and never by
			// an FB root.
			return ReferenceEquals(OffsetStorage, os) && !OffsetStorage.Has(OffsetContext.FBRoot);
		}


		/// <summary>
		/// Builds an instance without a buffer or lines, only for FB or DB roots that pass the same
		/// context filter as Create.
		/// </summary>
		public static RealmsData Read(OffsetStorage os)
		{
			var ctx = os.Context ^ OffsetContext.SymbolicAccessOnly;

			if (!ctx.Has(OffsetContext.Struct) && ctx.HasAny(OffsetContext.SymbolicAccessOnly | OffsetContext.ClassicPLC))
				return null;

		    if (!os.Has(OffsetContext.FBRoot) && !os.Has(OffsetContext.DBRoot))
		        return null;

		    return new RealmsData(os);
		}


		/// <summary>
		/// Passing -1 or any negative value leaves the classic realm size unchanged.
		/// </summary>
		public void WriteHeader(int classicRealmSize = -1)
		{
			if (0 == HeaderSize) return;

			// Clear TypeFlags
            m_Size.m_VolatileTypeFlags &= ~TypeFlags.TypeFlagMask;
            m_Size.m_RetainTypeFlags   &= ~TypeFlags.TypeFlagMask;


			if (0 <= classicRealmSize)
			{
			    m_Size.m_ClassicRealmBitSize = classicRealmSize;
			}
		}


		public OffsetRealmSizes WriteDBHeader(int classicRealmSize, TypeFlags flags)
		{
			WriteHeader(classicRealmSize);


			// The result is returned with multi-instance and extension sizes added, while m_Size
			// keeps only the block's own realms.
			OffsetRealmSizes result = m_Size;

			IXmlPartRoot part = (IXmlPartRoot)OffsetStorage.Part;

			// multi instances ...
			var epm = part.ExternalTypeInstanceManager;
			if (epm.HasMultiFBs)
				result.Add(epm.MultiFBsSize);

			// extension memory located after static, volatile sections, and multi instances ...
			var emData = part.Data.ExtensionMemory;

			if (null != emData && OffsetStorage.Declaration.Features.SupportsExtensionMemory(false))
			{
				OffsetRealmSizes emOffset = emData.Size;
				result.Add(emOffset);
			}
			else
			{
				// Without extension memory the volatile end is rounded with RoundUpWord.
				result.m_VolatileRealmBitSize = result.m_VolatileRealmBitSize.RoundUpWord();
			}
			return result;
		}


		public OffsetRealmSizes WriteFBRootHeader(int classicBitSize, TypeFlags flags)
		{
			// A volatile size still at the start value of 32 means no volatile entry extended it,
			// so its type flags are dropped.
			if (OffsetStorage.Has(OffsetContext.SeparateSection) && m_Size.m_VolatileRealmBitSize == 32)
				m_Size.m_VolatileTypeFlags = 0;

			WriteHeader(classicBitSize);

			OffsetRealmSizes result = CalcOverallSize(classicBitSize);

			XmlBlockPart part = (XmlBlockPart)OffsetStorage.Part;
			var emData = part.Data.ExtensionMemory;

			if (null != emData && OffsetStorage.Declaration.Features.SupportsExtensionMemory(false))
			{
				OffsetRealmSizes emOffset = emData.Size;
				result.Add(emOffset);
			}

			return result;
		}


		/// <summary>
		/// Adds the static section and multi-instance sizes to the block's own realm sizes; a
		/// negative classicBitSize skips setting the static section's standard offset.
		/// </summary>
		public OffsetRealmSizes CalcOverallSize(int classicBitSize = 0)
		{
			OffsetRealmSizes result = m_Size;
			XmlBlockPart part = (XmlBlockPart)OffsetStorage.Part;
			if (OffsetStorage.Has(OffsetContext.SeparateSection) && !OffsetStorage.Part.StorageManager.Declaration.IsFixedMemoryLayout)
			{
				// ... + static section
				ILine line            = result.AddStaticSection(part, true);

			    if (classicBitSize >= 0)
			    {
			        // The classic offset is word-rounded before it becomes the static section
			        // line's standard offset.
			        classicBitSize = classicBitSize.RoundUpWord();
			        line.StandardOffset = classicBitSize;
			    }
			}

			// multi instances ...
			var epm = part.ExternalTypeInstanceManager;
			if (epm.HasMultiFBs)
				result.Add(epm.MultiFBsSize);

			return result;
		}


		/// <summary>
		/// DB variant: only multi-instance sizes are added to m_Size.
		/// </summary>
		public OffsetRealmSizes CalcOverallSizeDB()
		{
			OffsetRealmSizes result = m_Size;
			XmlDBPart part = (XmlDBPart) OffsetStorage.Part;

			// multi instances ...
			var epm = part.ExternalTypeInstanceManager;
			if (epm.HasMultiFBs)
				result.Add(epm.MultiFBsSize);

			return result;
		}


		[ExcludeFromCodeCoverage]
		public override string ToString()
		{
		    if (m_HeaderSize == 0)
				return string.Format("[{0}]  lines={1}", OffsetStorage.Part.ID, Lines.Count);
			else
				return string.Format("[{0}]  size={1}", OffsetStorage.Part.ID, m_Size);
		}


		[Conditional("DEBUG")]
		[ExcludeFromCodeCoverage]
		static void Trace(string format, params object[] args)
		{
		}

		/// <summary>
		/// Reads false once FinishedExtensionMemory has cleared the calculation data.
		/// </summary>
		public bool HasEmSizeError { get { return m_EmCalcData != null && m_EmCalcData.HasEmSizeError; } }

		bool CalculatingExtensionMemory { get { return (null != m_EmCalcData); } }

		/// <summary>
		/// Starts an extension-memory pass over the given lines; the previous pass must have ended
		/// with FinishedExtensionMemory, otherwise a BlockInterfaceException is thrown.
		/// </summary>
		public void SetupExtensionMemory(LineCollection lines)
		{
			Lines         = lines;
			m_PlusData    = new PlusData[lines.Count];
			m_PlusDataCount = 0;

			// cleanup required ...
			if (null != m_EmCalcData)
				throw new BlockInterfaceException(m_OffsetStorage.Declaration + ": no cleanup of EM data has been done!");
			// Snapshots counts and sizes so CheckExtensionMemorySize can roll back.
			m_EmCalcData = new EMCalcData(this);
		}


		public void FinishedExtensionMemory()
		{
			m_EmCalcData = null;
		}


		/// <summary>
		/// Places the entries collected in the extension pass; requires SetupExtensionMemory first
		/// because it reads m_EmCalcData.
		/// </summary>
		internal void CalcAndStoreExtensionOffsets()
		{
			// have we gathered some valid entries ...
			if (m_PlusDataCount == 0)
				throw new BlockInterfaceException("no plus data added?");

			// sort ...
			Array.Sort(m_PlusData, 0, m_PlusDataCount, this);


			// BlastingFurnaceT51_3 has: InstanceDB *and* InstanceFB with a FB16 instance called InstanceFB.Line_2,
			// so we end up in strange SeperateSection recursion (?), if we do not reset here ...
			// but we cannot reset once we have set m_Size for normal *My_FB* compilation.
			// there m_Size.m_ClassicRealmBitSize is needed for EM in M addresses ...
			if (m_OffsetStorage.Has(OffsetContext.FBRoot) || m_OffsetStorage.Has(OffsetContext.EMInstance))
				m_Size = m_UsedExtMemSizeFB;



			// Only the entries added in this pass are placed, retain first and then volatile, each
			// starting at the current realm end rounded by the first entry's type flags.
			m_StartPos = 0;
			// The difference from the snapshot is the number of new retain entries; zero skips the
			// retain realm.
			int retainCount = m_RetainLineCount - m_EmCalcData.OldRetainCount;
			if (retainCount != 0)
			{
				TypeFlags retainFlags = m_PlusData[m_StartPos].TypeFlags;
				m_StartOffsets.m_RetainRealmBitSize = Utilities.RoundUp(m_Size.m_RetainRealmBitSize, retainFlags);
				m_Size.m_RetainRealmBitSize         = CalcRetainRealmSize(m_StartPos + retainCount);
			}

			if (m_EmCalcData.OldVolatileCount != m_VolatileLineCount)
			{
				// After the retain pass m_StartPos points at the first volatile entry.
				TypeFlags volatileFlags = m_PlusData[m_StartPos].TypeFlags;
				m_StartOffsets.m_VolatileRealmBitSize = Utilities.RoundUp(m_Size.m_VolatileRealmBitSize, volatileFlags);
				m_Size.m_VolatileRealmBitSize         = CalcVolatileRealmSize(m_PlusDataCount);
			}

			// On overflow the state was already rolled back, so nothing is stored.
			if (!CheckExtensionMemorySize(m_Size))
				return;

			if (m_OffsetStorage.Has(OffsetContext.FBRoot))
			{
				// have to adjust offsets for lines inside FB ...
				m_UsedExtMemSizeFB = m_Size;
				// The regular sizes are restored before the FB lines are rewritten, and again
				// afterwards.
				m_Size = m_EmCalcData.BackupSize;

				StoreOffsetsForFBLines();

				m_Size = m_EmCalcData.BackupSize; // absolute offsets need to be stored (M mapping)
			}
			else if (m_OffsetStorage.Has(OffsetContext.EMInstance))
			{
				m_UsedExtMemSizeFB = m_Size;
				m_Size = m_EmCalcData.BackupSize;
			}

			// The buffer is released; a later sort or size calculation sees no entries.
			m_PlusData = null;
			m_OffsetStorage.CalcOffsetCRC();
		}


		bool CheckExtensionMemorySize(OffsetRealmSizes size)
		{
			// Limits always come from the root storage, even when this storage is nested.
			var os = m_OffsetStorage.Has(OffsetContext.Root) ? m_OffsetStorage : m_OffsetStorage.StorageManager.Root.OffsetStorage;

			// error?
			if (os.Part.OverallVolatileBitSize < size.m_VolatileRealmBitSize || os.RetainBitSize < size.m_RetainRealmBitSize)
			{
				IStorageManager storageManager    = m_OffsetStorage.StorageManager;

				storageManager.Declaration.SetError(MemberID.Root, MemberProperty.ErrorMakesDirty, new CompilerMessage("MsgExtensionMemoryExhausted"));
				// Rollback needs m_EmCalcData, so this method is called only inside an
				// extension-memory pass.
				m_EmCalcData.Reset(this);
				m_PlusData                        = null;
				// The extension memory manager reloads its stored state without reporting errors
				// again.
				storageManager.GetExtensionMemoryManager(true).ReloadFromStorage(/* showErrors = */false);
				m_EmCalcData.HasEmSizeError = true;
				return false;
			}

			return true;
		}


		/// <summary>
		/// Rewrites each distinct section's storage once, in the order sections first appear in
		/// Lines.
		/// </summary>
		void StoreOffsetsForFBLines()
		{
			List<Section> sections = new List<Section>(4);

			foreach (XmlPartLine line in Lines)
			{
				Section section = line.Section;
				if (sections.Contains(section))
					continue;

				sections.Add(section);

				// separated section ?
				OffsetStorage os = line.ContainingPart.OffsetStorage;
				// A separate static section has its own base, so every static line's optimized
				// offset is shifted by the retain or volatile base difference of its realm.
				if ((section == Section.Static) && os.Has(OffsetContext.SeparateSection))
				{
					// need to know diff
					int remDiff = m_Size.GetStaticSectionBaseOffset(ParameterArea.Retain,   os);
					int volDiff = m_Size.GetStaticSectionBaseOffset(ParameterArea.Volatile, os);
					if (0!=volDiff || 0!=remDiff)
					{
						foreach (ILine line2 in Lines)
						{
							if (line2.Section == Section.Static)
								line2.OptimizedOffset -= (line2.Remanence == ParameterArea.Volatile ? volDiff : remDiff);
						}
					}
				}
				os.Rewrite();
			}
		}


		/// <summary>
		/// Places one multi-instance in extension memory by growing m_UsedExtMemSizeFB, then checks
		/// the result against the root's realm sizes.
		/// </summary>
		public bool AllocateExtensionMemory(ILine multiFB, IExternalTypeInstanceManager epm)
		{
			int startOfMultiFBRemanence = m_OffsetStorage.GetStartOfMultiFB(ParameterArea.Retain);
			int startOfMultiFBVolatile  = m_OffsetStorage.GetStartOfMultiFB(ParameterArea.Volatile);

			if (!epm.AllocateMultiFB(multiFB, ref m_UsedExtMemSizeFB, startOfMultiFBRemanence, startOfMultiFBVolatile))
			{
				m_OffsetStorage.Declaration.SetError(multiFB.MemberID, MemberProperty.ErrorMakesDirty, CompilerErrorFactory.CreateTypeError("MsgMultiInstanceWithClassicRealm", new object[] {multiFB.TypeName}));
				return false;
			}

			var result = CheckExtensionMemorySize(m_UsedExtMemSizeFB);
			if(!result)
				epm.SetDirty(false);
			return result;
		}


		/// <summary>
		/// Expects at least one entry; only the first line's containing part is rewritten.
		/// </summary>
		public void StoreMultiFBOffsetsAlone(IList<ILine> multiFBs)
		{
			IXmlStructuralPartBase storagePart = multiFBs[0].ContainingPart;
			storagePart.OffsetStorage.Rewrite();
		}


		/// <summary>
		/// Decides where extension memory starts: FB storages start after the overall size,
		/// instance storages after the DB size with multi-instances, and others after m_Size
		/// itself, which is then updated.
		/// </summary>
		public OffsetRealmSizes ActivateExtensionMemory(ExtensionMemoryData emData)
		{
			if (OffsetStorage.Has (OffsetContext.FB))
			{
				// prepare/check allocation ...
				OffsetRealmSizes startOfExtMem = CalcOverallSize(-1);
				m_UsedExtMemSizeFB = PrepareExtensionMemory(startOfExtMem, emData);
				return m_UsedExtMemSizeFB;
			}

			if (OffsetStorage.Has(OffsetContext.Instance))
			{
				OffsetRealmSizes startOfExtMem = CalcOverallSizeDB();  // for ext memory
				m_UsedExtMemSizeFB = PrepareExtensionMemory(startOfExtMem, emData);
				return m_UsedExtMemSizeFB;
			}

			m_Size = PrepareExtensionMemory(m_Size, emData);
			return m_Size;
		}


		/// <summary>
		/// Each realm is rounded with RoundUp64 only when extension memory actually uses it; a
		/// retain realm also has to be enabled.
		/// </summary>
		static OffsetRealmSizes PrepareExtensionMemory(OffsetRealmSizes startOfExtMem, ExtensionMemoryData emData)
		{
			if (0!=emData.VolatileSize)
				startOfExtMem.m_VolatileRealmBitSize = startOfExtMem.m_VolatileRealmBitSize.RoundUp64();

			if (emData.RetainEnabled && 0!=emData.RetainSize)
				startOfExtMem.m_RetainRealmBitSize = startOfExtMem.m_RetainRealmBitSize.RoundUp64();

			return startOfExtMem;
		}


		public void Add(int lineIndex, ILine line, TypeFlags typeFlags, int plusBitSize, ParameterArea remanence = ParameterArea.Temporary, PlusDataFlags flags = PlusDataFlags.Defined)
		{
			// For an FB root outside an extension pass, lines arrive in order and are appended, so
			// lineIndex is replaced by the running count and the counts must match before each
			// insert.
			if (m_OffsetStorage.Has(OffsetContext.FBRoot) && !CalculatingExtensionMemory)
			{
				if (m_PlusDataCount != Lines.Count)
					throw new BlockInterfaceException("Line counts differ:  lineIndex=" + m_PlusDataCount + "  LineCount=" + Lines.Count);

				Lines.InsertLine(m_PlusDataCount, line);
				lineIndex = m_PlusDataCount;
			}

			// verify
			else if (!ReferenceEquals(line, Lines[lineIndex]))
				throw new BlockInterfaceException("Wrong line delivered");


			switch (remanence)
			{
				case ParameterArea.Volatile:
					++m_VolatileLineCount;
					m_Size.m_VolatileTypeFlags |= typeFlags;
					flags |= PlusDataFlags.Volatile;
					// Volatile and retain entries are counted and their flags collected before
					// falling through to store the entry; temporary entries are only stored.
					goto case ParameterArea.Temporary;
				case ParameterArea.Retain:
					++m_RetainLineCount;
					m_Size.m_RetainTypeFlags |= typeFlags;
					flags |= PlusDataFlags.Retain;
					goto case ParameterArea.Temporary;

				default:
					throw new NotSupportedException("Unsupported remanence: " + remanence);

				case ParameterArea.Temporary:
					// The line index is kept as ushort in the entry's back reference, which
					// DoCalcPlusRealmSize uses to find the line.
					m_PlusData[m_PlusDataCount] = new PlusData(typeFlags, plusBitSize, (ushort)lineIndex, flags);
					// m_StartPos points at the newest entry until Sort resets it.
					m_StartPos                  = m_PlusDataCount++;
					break;
			}
		}


		/// <summary>
		/// Sort line list
		/// </summary>
		public void Sort()
		{
			if (null != m_PlusData)  // DOLStructDef does not require m_PlusData (in order and array implm!)
				Array.Sort(m_PlusData, 0, m_PlusDataCount, this);

			// next calculation should cover the whole line vector ...
			m_StartPos = 0;
		}


		int IComparer<PlusData>.Compare(PlusData x, PlusData y)
		{
			// Plusdata must be sorted from big to small
			int result = y.m_SortKey - x.m_SortKey;

			if (result == 0)
			{
				// It is requirement of LinkOffsetCalculator fast offset calculation
				// If all Plusdata have the same TypeFlags group, then they must be ordered in the same way as declaration lines
				result = x.m_BackRef - y.m_BackRef;
			}

			return result;
		}


		/// <summary>
		/// Without remanence every entry is placed in one run from the retain start offset; with
		/// remanence retain entries are placed first and volatile ones after them, both on the
		/// shared cursor.
		/// </summary>
		public void CalcAndStorePlusOffsets(bool withRemanence = false)
		{
			Sort();

			// Store realm sizes here, we need to know it fo FB/FC.
			// Additionally overall sizes for retain is needed if we have a DB.
			OffsetStorage os = OffsetStorage;

			if (!withRemanence)
			{
				os.Part.OptimizedBitSize = CalcPlusRealmSizeAll(-1, "plus  ", false);
				os.CalcOffsetCRC();
				return;
			}

			// A DB must keep the default volatile start of 32 bits.
			System.Diagnostics.Debug.Assert(m_StartOffsets.m_VolatileRealmBitSize == 32 || !os.Has(OffsetContext.DB));

			int startPos = m_StartPos + m_RetainLineCount;
			m_Size.m_RetainRealmBitSize   = CalcRetainRealmSize(startPos);
			// Written before the volatile pass, whose placement depends on this value.
			os.Part.OptimizedBitSize      = m_Size.m_RetainRealmBitSize; // volatile realm depends from this value

			startPos += m_VolatileLineCount;
			m_Size.m_VolatileRealmBitSize = CalcVolatileRealmSize(startPos);
			os.CalcOffsetCRC();
		}


		int CalcRetainRealmSize(int lastPos)
		{
			return CalcPlusRealmSizeAll(lastPos, "retain");
		}

		int CalcVolatileRealmSize(int lastPos)
		{
			return CalcPlusRealmSizeAll(lastPos, "volat ", true);
		}

		/// <summary>
		/// Returns the realm's start offset unchanged when there is no buffer, or for the volatile
		/// realm when no entries remain before lastPos.
		/// </summary>
		int CalcPlusRealmSizeAll(int lastPos, string debugInfo, bool volatileRealm = false)
		{
			// get offset start of the realm
			int offset = GetOffsetStart(volatileRealm ? ParameterArea.Volatile : ParameterArea.Retain);
			if (null == m_PlusData)
				return offset; // no plus data to store, i.e. done

			if (volatileRealm)
			{
				// end reached ?
				if (m_StartPos == lastPos)
					return offset;   // done


				// A volatile run that starts with a Bool entry first rounds with RoundUp64.
				if (m_PlusData[m_StartPos].TypeFlags == TypeFlags.Bool)
				{
					offset = offset.RoundUp64();
				}
			}

			return DoCalcPlusRealmSize(lastPos, debugInfo, offset);
		}


		/// <summary>
		/// A negative lastPos means run to the last entry. Entries of 1 bit are packed directly;
		/// wider ones first pass RoundUpByte. Example: start 32 with two 1-bit entries gives
		/// offsets 32 and 33 and returns 34.
		/// </summary>
		int DoCalcPlusRealmSize(int lastPos, string debugInfo, int offset)
		{
			if (lastPos < 0)
			{
				lastPos = m_PlusDataCount;
				if (lastPos <= m_StartPos)
					return offset;
			}

			while (m_StartPos < lastPos)
			{
				PlusData plusData = m_PlusData[m_StartPos];
				if (1 < plusData.m_PaddedBitSize)
					offset = offset.RoundUpByte();

				XmlPartLine line = Lines[plusData.m_BackRef];

				// store offset
				line.OptimizedOffset = offset;
				// Overflow throws OverflowException instead of wrapping.
				offset = checked(offset + plusData.m_PaddedBitSize);
				++m_StartPos;
			}

			return offset;
		}
        /// <summary>
        /// Get next actual offset for a realm.
        /// </summary>
        /// <param name="realm"></param>
        /// <returns></returns>
        /// <exception cref="NotSupportedException">IO state error</exception>
        internal int GetOffsetStart(ParameterArea realm)
		{
			// Temporary and any other area have no start offset and throw.
			switch (realm)
			{
				case ParameterArea.Volatile: return m_StartOffsets.m_VolatileRealmBitSize;
				case ParameterArea.Retain:   return m_StartOffsets.m_RetainRealmBitSize;
				case ParameterArea.Classic:  return m_StartOffsets.m_ClassicRealmBitSize;
				default:
					throw new NotSupportedException("unsupported realm");
			}
		}

		/// <summary>
		/// Snapshot taken when an extension pass starts; Reset writes the counts, sizes, start
		/// offsets and used extension sizes back but leaves the buffer count and lines as they are.
		/// </summary>
		sealed class EMCalcData
		{
			public readonly ushort           OldRetainCount;
			public readonly ushort           OldVolatileCount;
			readonly OffsetRealmSizes        m_BackupStartOffsets;
			public readonly OffsetRealmSizes BackupSize;
			readonly OffsetRealmSizes        m_BackupUsedExtMemSizeFB;

			public bool HasEmSizeError { get; set; }

			public EMCalcData(RealmsData data)
			{
				OldRetainCount        = data.m_RetainLineCount;
				OldVolatileCount      = data.m_VolatileLineCount;
				BackupSize            = data.m_Size;
				m_BackupStartOffsets  = data.m_StartOffsets;
				m_BackupUsedExtMemSizeFB = data.m_UsedExtMemSizeFB;
			}

			public void Reset(RealmsData data)
			{
				data.m_Size                  = BackupSize;
				data.m_StartOffsets          = m_BackupStartOffsets;
				data.m_UsedExtMemSizeFB      = m_BackupUsedExtMemSizeFB;
				data.m_RetainLineCount       = OldRetainCount;
				data.m_VolatileLineCount     = OldVolatileCount;
			}
		}
	}
}
