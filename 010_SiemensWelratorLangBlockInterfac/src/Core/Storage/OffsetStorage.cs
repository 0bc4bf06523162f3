/*
 * Computes, stores and reloads the memory-layout data of one block-interface part: its type flags,
 * its bit sizes per realm, its slot-pointer count and its offset CRC. Each OffsetStorage wraps one
 * IXmlStructuralPartBase and derives an OffsetContext from the part kind and the root part's block
 * type; most branches switch on that context. A calculation runs PrepareCalculation, lets callers
 * assign offsets and slots through AllocateSlotPointer or SlotUsageData, and ends in StoreHeader,
 * which writes sizes into the part, updates the CRC and saves the part unless nothing changed.
 * ResetOffsets clears the data and walks up through parent parts, and Read fills it back in from
 * persisted data. Slot offsets are stored as negative integers that pack a slot number and a
 * relative offset, and WriteOffset and the Read*Offset methods convert them to and from XML
 * attributes.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Welrator.Lang.BlockHandling.Interfaces;
using Siemens.Welrator.Lang.BlockHandling.Interfaces.Storage;
using Siemens.Welrator.Lang.BlockInterface.Common;
using Siemens.Welrator.Lang.BlockInterface.Compile;
using Siemens.Welrator.Lang.BlockInterface.Compile.Offsets;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Lang.BlockInterface.DOLInternal.Types;
using Siemens.Welrator.Lang.BlockInterface.Internal;
using Siemens.Welrator.Lang.Build.DOLExternal;
using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal;
using Siemens.Welrator.Lang.Common.Interfaces.One;
using Siemens.Welrator.Lang.Common.Interfaces.One.v10000;
using Siemens.Welrator.Lang.CrossReference.Interfaces;
using Siemens.Welrator.Lang.Model;
using Siemens.Welrator.Lang.Model.Structures;
using Siemens.Welrator.Lang.NamedValueTypes;
using Siemens.Welrator.Lang.PLInternal.BlockInterface;
using Siemens.Welrator.Lang.PLInterface.Alarms.Internal;
using Siemens.Welrator.Lang.PLInterface.Documents;
using Siemens.Welrator.Lang.PLInterface.Symbols;
using Siemens.Welrator.Lang.PlusCode.Contexts;
using Siemens.Welrator.Lang.PublicAPI;
using Siemens.Welrator.Lang.ResourceHandling.Data;
using Siemens.Welrator.Lang.ResourceHandling.Internal;
using Siemens.Welrator.Lang.Toolbox;
using Siemens.Welrator.Lang.Toolbox.Algoritm.CRC32;
using Siemens.Welrator.Lang.Toolbox.DotNet;
using Siemens.Welrator.Lang.Toolbox.DotNet.Xml;
using Siemens.Welrator.Lang.Toolbox.Symbols.Entities;
using Siemens.Welrator.Lang.Toolbox.Xml;
using Siemens.Welrator.Lang.Types.Conversions;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Lang.Types.Interfaces.Types;
using Siemens.Welrator.PlcLanguages;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.BlockLogic.Symbols;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface.MemoryLayout;
using Siemens.Welrator.PlcLanguages.Public.FrameworkInterfaces;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using System;
using System.Diagnostics;
using System.Linq;
using System.Xml;
using OnDispose = Siemens.Welrator.PlcLanguages.Utilities.OnDispose;

namespace Siemens.Welrator.Lang.BlockInterface.Core.Storage
{
    /// <summary>
    /// Holds the offset state of a single part. Sizes and flags live on the part itself through the
    /// forwarding properties, while realms data, slot counts, CRCs and the cached multi-FB start
    /// live in the fields here. Child storages look up and rewrite their root part's storage, so
    /// the order of calls across storages matters.
    /// </summary>
    internal sealed class OffsetStorage
    {
        #region attributes
        private readonly IXmlStructuralPartBase m_Part;
        /// <summary>
        /// Computed in the constructor and again by RefreshContext; every Has(OffsetContext) test
        /// reads this cached value, so it goes stale if the part kind or the root block type
        /// changes.
        /// </summary>
        private OffsetContext m_Context;
        /// <summary>
        /// Null until PrepareCalculation, PrepareRewrite or Read creates it, and reset to null by
        /// ResetOffsetData; StoreHeader picks its branch on whether it is null.
        /// </summary>
        private RealmsData m_RealmsData;
        /// <summary>
        /// Created only when the context contains SlotUsageData; the SlotUsage getter triggers Load
        /// when it is still null.
        /// </summary>
        private SlotUsageData m_SlotUsage;
        private ushort m_SlotPointerCount;
        private int m_TComSize;
        /// <summary>
        /// Running offset CRC: CalcOffsetCRC sets it from the line offsets, and CalculateCRC uses
        /// it as the seed and then extends it with header values and sub-part CRCs.
        /// </summary>
        private uint m_CRC;
        /// <summary>
        /// ResetOffsets copies the CRC here before it clears it, and StoreHeader reads and zeroes
        /// it, so that an unchanged recalculation can skip saving the part.
        /// </summary>
        private uint m_PreviousCRC;
        /// <summary>
        /// Cached result for GetStartOfMultiFB; having PlusOffsets in m_VolatileTypeFlags marks it
        /// as computed, and each assignment of a new OffsetRealmSizes forces a recomputation.
        /// </summary>
        private OffsetRealmSizes m_StartOfMultiFBs;
        /// <summary>
        /// Static flag shared by every instance, set only for the duration of the SaveWithoutCalc
        /// scope.
        /// </summary>
        private static bool s_SavingWithoutCalc;

        /// <summary>
        /// Used as the fallback and starting volatile bit size when no realm size is known.
        /// </summary>
        private const int InstanceAreaEnd = 32;
        /// <summary>
        /// Keeps only the low 12 bits of the flags before they are stored in StoreHeader,
        /// StoreHeaderExtensionMemory and Read.
        /// </summary>
        private const TypeFlags StoredTypeFlagsMask = (TypeFlags)0x0FFF;
        /// <summary>
        /// Realm flags passed to CalcUtils.AppendRealm when the multi-FB volatile realm is added
        /// after the instance area.
        /// </summary>
        private const TypeFlags MultiFBsRealmFlags = (TypeFlags)0x000F;
        #endregion
        #region properties

        #region members set on load / get by rewrite methods only
        public OffsetContext Context
        {
            get
            {
                return m_Context;
            }
        }


        /// <summary>
        /// Get the managing part.
        /// </summary>
        public IXmlStructuralPartBase Part
        {
            get
            {
                return m_Part;
            }
        }


        internal IStorageManager StorageManager
        {
            get
            {
                return m_Part.StorageManager;
            }
        }


        internal IDeclaration Declaration
        {
            get
            {
                return StorageManager.Declaration;
            }
        }


        /// <summary>
        /// True only when PlusOffsets is set and SymbolicAccessValid is clear; with both flags set,
        /// or with neither, the result is false.
        /// </summary>
        public bool CanSaveOffsets()
        {
            bool result = (TypeFlags & (TypeFlags.SymbolicAccessValid | TypeFlags.PlusOffsets)) == TypeFlags.PlusOffsets;
            return result;
        }


        /// <summary>
        /// False if the part's type flags report no offsets or the declaration carries the
        /// HasNoOffsets state; true otherwise.
        /// </summary>
        public bool HasOffsets
        {
            get
            {
                if (!Part.HasOffsetsByTypeFlags)
                {
                    return false;
                }
                if (((IDeclarationBuilder)Declaration).Has(InterfaceState.HasNoOffsets))
                {
                    return false;
                }
                return true;
            }
        }


        /// <summary>
        /// Forwards to the part, so the flags persist with the part and are shared with any other
        /// code that holds the same part.
        /// </summary>
        public TypeFlags TypeFlags
        {
            get
            {
                return Part.TypeFlags;
            }
            set
            {
                Part.TypeFlags = value;
            }
        }


        /// <summary>
        /// Applies the CanSaveOffsets rule to the declaration's temp section; a mismatch sets
        /// WrongTempSectionOffsets. This method never clears the state; ResetOffsets clears it for
        /// a temp section under active extension memory.
        /// </summary>
        public void VerifyTempOffsetsValid()
        {
            OffsetStorage tempSection = OffsetStorageUtil.GetTempSectionStorage(Declaration);
            if (tempSection == null)
            {
                return;
            }
            if ((tempSection.TypeFlags & (TypeFlags.SymbolicAccessValid | TypeFlags.PlusOffsets)) != TypeFlags.PlusOffsets)
            {
                ((IDeclarationBuilder)Declaration).Set(InterfaceState.WrongTempSectionOffsets, true);
            }
        }


        /// <summary>
        /// Tests the part's current type flags, which are read through the TypeFlags property each
        /// time.
        /// </summary>
        public bool Has(TypeFlags flags)
        {
            return Utilities.Has(TypeFlags, flags);
        }


        public bool Has(OffsetContext flags)
        {
            return OffsetStorageUtil.Has(Context, flags);
        }


        /// <summary>
        /// Needs both the MultiFBs context bit and the instance manager's report of at least one
        /// multi FB.
        /// </summary>
        public bool IsDBWithMultiFBs
        {
            get
            {
                return
                    Has(OffsetContext.MultiFBs) &&
                    Part.ExternalTypeInstanceManager.HasMultiFBs;
            }
        }


        private int StandardBitSize
        {
            get
            {
                return Part.StandardBitSize;
            }
            set
            {
                Part.StandardBitSize = value;
            }
        }


        private int OptimizedBitSize
        {
            get
            {
                return Part.OptimizedBitSize;
            }
            set
            {
                Part.OptimizedBitSize = value;
            }
        }


        private int OverallVolatileBitSize
        {
            get
            {
                return Part.OverallVolatileBitSize;
            }
            set
            {
                Part.OverallVolatileBitSize = value;
            }
        }


        /// <summary>
        /// Retain data is taken to be the optimized bit size; GetStartOfMultiFB and GetRealmSizes
        /// read it under this name.
        /// </summary>
        public int RetainBitSize
        {
            get
            {
                return OptimizedBitSize;
            }
        }


        internal RealmsData RealmsData
        {
            get
            {
                return m_RealmsData;
            }
            set
            {
                m_RealmsData = value;
            }
        }


        public int TComSize
        {
            get
            {
                return m_TComSize;
            }
            set
            {
                m_TComSize = value;
            }
        }


        /// <summary>
        /// Calls Load before returning, so persisted data is read first; sub-part CRCs are
        /// collected through this getter in CalculateCRC.
        /// </summary>
        public uint CRC
        {
            get
            {
                Load();
                return m_CRC;
            }
        }


        public ISlotUsage SlotUsage
        {
            get
            {
                if (m_SlotUsage == null)
                {
                    Load();
                }
                return m_SlotUsage;
            }
        }


        /// <summary>
        /// Returns the size that comes before the multi-FB area in the requested remanence realm
        /// and caches the realm sizes in m_StartOfMultiFBs. A fixed-layout declaration without a
        /// temp section always gets 0. Without a separate section, only the volatile size is set,
        /// from InstanceAreaEnd rounded to 64 bits. Otherwise the sizes come from the loaded realms
        /// data.
        /// </summary>
        public int GetStartOfMultiFB(ParameterArea remanence)
        {
            if (!Has(OffsetContext.HasTemp) && Declaration.IsFixedMemoryLayout)
            {
                return 0;
            }
            // PlusOffsets in the cached volatile flags marks the cache as filled; it is set before
            // the sizes are computed.
            if (!Utilities.Has(m_StartOfMultiFBs.m_VolatileTypeFlags, TypeFlags.PlusOffsets))
            {
                m_StartOfMultiFBs.m_VolatileTypeFlags = TypeFlags.PlusOffsets;
                if (!Has(OffsetContext.SeparateSection))
                {
                    // incomplete declaration or very old style database
                    m_StartOfMultiFBs.m_VolatileRealmBitSize = TypeDataUtilities.RoundUp64(InstanceAreaEnd);
                }
                else
                {
                    Load();
                    if (m_RealmsData != null)
                    {
                        // Copies the whole size structure, which overwrites the marker flag that
                        // was just set, so PlusOffsets is ORed back in on the next line.
                        m_StartOfMultiFBs = m_RealmsData.Size;
                        m_StartOfMultiFBs.m_VolatileTypeFlags |= TypeFlags.PlusOffsets;
                    }
                    // A zero volatile size, such as when no realms data was loaded, falls back to
                    // InstanceAreaEnd before rounding.
                    if (m_StartOfMultiFBs.m_VolatileRealmBitSize == 0)
                    {
                        m_StartOfMultiFBs.m_VolatileRealmBitSize = InstanceAreaEnd;
                    }
                    if (Has(OffsetContext.HasTemp) && !Has(OffsetContext.MultiFBs))
                    {
                        // new FB parts do not include the temp section
                        m_StartOfMultiFBs.AddStaticSection(Part);
                    }
                    // The retain size is rounded up to 64 bits but capped at RetainBitSize, so
                    // rounding can never push the multi-FB start past the retain data that exists.
                    m_StartOfMultiFBs.m_RetainRealmBitSize = Math.Min(TypeDataUtilities.RoundUp64(m_StartOfMultiFBs.m_RetainRealmBitSize), RetainBitSize);
                    m_StartOfMultiFBs.m_VolatileRealmBitSize = TypeDataUtilities.RoundUp64(m_StartOfMultiFBs.m_VolatileRealmBitSize);
                    m_StartOfMultiFBs.m_ClassicRealmBitSize = TypeDataUtilities.RoundUpWord(m_StartOfMultiFBs.m_ClassicRealmBitSize);
                }
            }
            return m_StartOfMultiFBs.GetSize(remanence);
        }


        public int SlotPointerCountRaw
        {
            get
            {
                return m_SlotPointerCount;
            }
        }


        /// <summary>
        /// Loads, then adds one slot for each symbol-information request of a Plus-code block. For
        /// example, a raw count of 3 with both the symbol information and the path requested gives
        /// 5. SlotPointerCountRaw leaves out these extra slots.
        /// </summary>
        public int SlotPointerCount
        {
            get
            {
                Load();
                ushort count = m_SlotPointerCount;
                if (Has(OffsetContext.PlusCode))
                {
                    IPlusCodeBlock block = Declaration.BlockLogicObject as IPlusCodeBlock;
                    if (block != null)
                    {
                        if (block.SymbolInformationRequested != 0)
                        {
                            ++count;
                        }
                        if (block.SymbolInformationPathRequested != 0)
                        {
                            ++count;
                        }
                    }
                }
                return count;
            }
        }


        public bool HasSymbolInfoPointer
        {
            get
            {
                if (!Has(OffsetContext.PlusCode))
                {
                    return false;
                }
                IPlusCodeBlock block = Declaration.BlockLogicObject as IPlusCodeBlock;
                return block != null && block.SymbolInformationRequested != 0;
            }
        }


        /// <summary>
        /// Index of the symbol-information path slot: 0 when no path is requested or the context is
        /// not Plus code, 1 when only the path is requested, and 2 when the symbol-information slot
        /// comes first.
        /// </summary>
        public int GetSymbolInfoPathPointerIdx
        {
            get
            {
                if (!Has(OffsetContext.PlusCode))
                {
                    return 0;
                }
                IPlusCodeBlock block = Declaration.BlockLogicObject as IPlusCodeBlock;
                if (block == null || block.SymbolInformationPathRequested == 0)
                {
                    return 0;
                }
                return block.SymbolInformationRequested != 0 ? 2 : 1;
            }
        }


        /// <summary>
        /// Loads first; without realms data it returns no flags.
        /// </summary>
        public TypeFlags VolatileFlags
        {
            get
            {
                Load();
                return m_RealmsData == null ? 0 : m_RealmsData.Size.m_VolatileTypeFlags;
            }
        }


        /// <summary>
        /// Never true while XML is being merged; otherwise the declaration must be allowed to write
        /// to the object frame and must not be in CRC make mode. StoreHeader and ResetOffsets then
        /// update the versioned part before they change anything.
        /// </summary>
        public bool FlushDirectly
        {
            get
            {
                if (Part.MergeXML)
                {
                    return false;
                }
                IDeclaration declaration = Declaration;
                return
                    !declaration.Has(MakeMode.MakeCRC) &&
                    declaration.CanWriteToObjectFrame;
            }
        }
        #endregion


        #region functions
        #region unprepared data /get by rewrite methods
        public override string ToString()
        {
            string flags = Utilities.AsString(TypeFlags);
            return string.Format("partID={0} flags={1}  classic={2}  plus={3}  context={4}", m_Part.ID, flags, StandardBitSize, OptimizedBitSize, Context);
        }
        #endregion


        /// <summary>
        /// The context is computed at once, so the part's storage root and its member context must
        /// already be usable at construction time.
        /// </summary>
        public OffsetStorage(IXmlStructuralPartBase part)
        {
            m_Part = part;

            RefreshContext();
        }


        public void RefreshContext()
        {
            m_Context = GetOffsetContext();
        }


        /// <summary>
        /// Loads the part's persisted data, from which Read fills the fields; getters such as CRC
        /// and SlotPointerCount call this before they return cached values.
        /// </summary>
        public void Load()
        {
            ((IXmlPartBase)Part).Load(false);
        }


        /// <summary>
        /// Begins a fresh calculation: new realms data sized to the part's lines with no previous
        /// data, a slot-pointer count of zero, and a new slot-usage tracker when the context asks
        /// for one.
        /// </summary>
        public void PrepareCalculation()
        {
            int lineCount = m_Part.LineCollection.Count;

            m_RealmsData = RealmsData.Create(this, lineCount, null);
            m_SlotPointerCount = 0;
            if (Has(OffsetContext.SlotUsageData))
            {
                m_SlotUsage = new SlotUsageData(this);
            }
        }


        /// <summary>
        /// Unlike PrepareCalculation, passes the existing realms data on to RealmsData.Create, and
        /// it leaves the slot-pointer count and the slot usage unchanged.
        /// </summary>
        public void PrepareRewrite()
        {
            int lineCount = m_Part.LineCollection.Count;

            m_RealmsData = RealmsData.Create(this, lineCount, m_RealmsData);
        }


        /// <summary>
        /// Stores the header again from the current flags and standard size. Non-root parts
        /// recompute their offset CRC from the line offsets first; for root parts StoreHeader
        /// computes the CRC itself when the context calls for it.
        /// </summary>
        public void Rewrite()
        {
            PrepareRewrite();

            if (!m_Part.IsRootPart)
            {
                CalcOffsetCRC();
            }

            StoreHeader(TypeFlags, StandardBitSize);
        }


        /// <summary>
        /// Folds each line's standard offset and then its optimized offset into a new CRC, in line
        /// order. An overlay line first takes the optimized offset of the line before it: if line A
        /// has optimized offset 16 and overlay line B follows, B's optimized offset becomes 16
        /// before it is hashed. The first line, if it is an overlay, gets 0.
        /// </summary>
        public uint CalcOffsetCRC()
        {
            Calculator crc = new Calculator();
            int current = 0;
            foreach (ILine line in Part.LineCollection)
            {
                if (Utilities.IsOverlay(line))
                {
                    line.OptimizedOffset = current;
                }

                crc.Compute((uint)line.StandardOffset);
                current = line.OptimizedOffset;
                crc.Compute((uint)current);
            }
            m_CRC = crc.CRC;
            return m_CRC;
        }


        /// <summary>
        /// Finishes a calculation or rewrite. It normalizes the flags, writes realm sizes according
        /// to the context, stores sizes, depth and path length into the part, updates the CRC, and
        /// saves the part unless it is dirty or unchanged. ushort.MaxValue for structDepth or
        /// pathLength means keep the current value.
        /// </summary>
        public void StoreHeader(TypeFlags typeFlags, int classicBitSize, ushort structDepth = ushort.MaxValue, ushort pathLength = ushort.MaxValue, bool resetOffsets = true)
        {
            if (FlushDirectly)
            {
                UpdateVersionizedPart();
            }
            if (structDepth != ushort.MaxValue)
            {
                Part.StructDepth = structDepth;
            }
            if (pathLength != ushort.MaxValue)
            {
                Part.PathLength = pathLength;
            }
            typeFlags &= StoredTypeFlagsMask;
            // With symbolic access valid, no Plus offsets are kept and the classic size is stored
            // as 0.
            if (Utilities.Has(typeFlags, TypeFlags.SymbolicAccessValid))
            {
                typeFlags &= ~TypeFlags.PlusOffsets;
                classicBitSize = 0;
            }
            // No realms data means no calculation ran for this part; only the special contexts
            // below adjust sizes, and in all other cases just the global info is stored.
            if (m_RealmsData == null)
            {
                if (Has(OffsetContext.MultiInstance))
                { // calculation is delayed until root TYPE part has been calculated
                    // For an old-style, non-Plus-code multi instance, the root storage is reset
                    // recursively and the declaration's offsets flag is refreshed, unless the
                    // caller passed resetOffsets as false.
                    if (Has(OffsetContext.OldStyle) &&
                        !Has(OffsetContext.PlusCode) &&
                        resetOffsets)
                    {
                        OffsetStorage rootStorage = OffsetStorageUtil.GetRootStorage(m_Part);
                        rootStorage.ResetOffsets(true);
                        Declaration.RefreshOffsetsFlag();
                    }
                    TComSize = 0;
                }
                else
                {
                    switch (Context)
                    {
                        case OffsetContext.DBRoot:
                        case OffsetContext.FB | OffsetContext.Root | OffsetContext.SeparateSection:
                            // The DBRoot case applies only to a DB with multi FBs; a plain DB gets
                            // no size changes here.
                            if (Context == OffsetContext.DBRoot && !IsDBWithMultiFBs)
                            {
                                break;
                            }
                            // The retain size is taken from the multi-FB retain realm, and the
                            // volatile size is the multi-FB volatile realm appended after
                            // InstanceAreaEnd; the multi-FB start cache is then invalidated.
                            var mfb = m_Part.ExternalTypeInstanceManager.MultiFBsSize;
                            OptimizedBitSize = mfb.m_RetainRealmBitSize;
                            var totalRealmSize = InstanceAreaEnd;
                            CalcUtils.AppendRealm(ref totalRealmSize, mfb.m_VolatileRealmBitSize, MultiFBsRealmFlags);
                            OverallVolatileBitSize = totalRealmSize;
                            m_StartOfMultiFBs = new OffsetRealmSizes();
                            break;

                        case OffsetContext.FB | OffsetContext.SeparateSection:
                            if (resetOffsets)
                            {
                                OffsetStorageUtil.GetRootStorage(m_Part).ResetOffsets(true);
                            }
                            break;

                        case OffsetContext.Class | OffsetContext.Root | OffsetContext.SeparateSection | OffsetContext.SymbolicAccessOnly: // Class (not in DB)
                            {
                                // A class root outside a DB copies the offset info of the section
                                // below its first line, together with that section's TComSize and
                                // its volatile realm size rounded up to bytes; the first line must
                                // have a children part whose storage has realms data.
                                IXmlStructuralPartBase section = Part.LineCollection[0].ChildrenPart;
                                Part.OffsetInfo = section.OffsetInfo;
                                OffsetStorage sectionStorage = section.OffsetStorage;
                                TComSize = sectionStorage.TComSize;
                                OverallVolatileBitSize = TypeDataUtilities.RoundUpByte(sectionStorage.RealmsData.Size.m_VolatileRealmBitSize);
                            }
                            break;
                    }
                }
            }
            else
            {
                // May change typeFlags, because an FB section can add SeparateSection, and may
                // replace the classic size with the realm-derived one.
                classicBitSize = StoreRealmsData(ref typeFlags, classicBitSize);
            }

            StoreGlobalInfo(typeFlags, classicBitSize, -1, -1, structDepth, pathLength);

            // Plus-code parts, and silent root parts, get the full CRC over offsets, header values
            // and sub-parts.
            if (Has(OffsetContext.PlusCode) ||
                Has(OffsetContext.Silent) && Part.IsRootPart)
            {
                CalculateCRC();
            }

            if (Part.MergeXML)
            {
                return;
            }
            // The previous CRC is consumed here, so it counts for only one StoreHeader after a
            // reset.
            uint previousCRC = m_PreviousCRC;
            m_PreviousCRC = 0;
            // A dirty part returns without saving here; during system-library creation, an FB in
            // the compatibility context continues to the checks below anyway.
            if (Part.IsDirty && !(BlockInterfaceContext.IsCreateSysLibActive && Has(OffsetContext.FB | OffsetContext.SchneiderEPLCompatibility)))
            {
               return;
            }
            // When the CRC matches the one from before the reset and the persisted offset info
            // already has Plus offsets with the same flags, depth, sizes and slot count, saving is
            // skipped; the slot-pointer count is copied first so that the comparison sees the
            // current raw value.
            if (previousCRC == m_CRC)
            {
                Part.SlotPointerCount = (ushort)SlotPointerCountRaw;
                OffsetInfo pd = Part.PartData.OffsetInfo;
                if (Utilities.Has((TypeFlags)pd.Flags, TypeFlags.PlusOffsets))
                {
                    if ((TypeFlags)pd.Flags == Part.TypeFlags &&
                        pd.StructDepth == Part.StructDepth &&
                        pd.OptimizedSize == Part.OffsetInfo.OptimizedSize &&
                        pd.StandardSize == Part.OffsetInfo.StandardSize &&
                        (pd.SlotPointerCount == Part.OffsetInfo.SlotPointerCount))
                    {
                        return;
                    }
                }
            }

            // The save runs inside the SaveWithoutCalc scope, so code that checks
            // SavingWithoutCalc during the save can tell that offsets are not to be recalculated.
            using (SaveWithoutCalc())
            {
                Part.Save();
            }
        }


        /// <summary>
        /// Copies the CRC, the offset info and the path length from the part into its persisted
        /// part data without saving; the raw slot-pointer count is copied only when requested.
        /// </summary>
        public void FlushData(bool includeSlotPointerCount = false)
        {
            if (includeSlotPointerCount)
            {
                Part.SlotPointerCount = (ushort)SlotPointerCountRaw;
            }
            Part.OffsetCRC = m_CRC;
            Part.PartData.OffsetInfo = Part.OffsetInfo;
            Part.PartData.PathLength = Part.PathLength;
        }


        /// <summary>
        /// Throws for non-root parts. The depth changes the header CRC, so both CRCs are
        /// recomputed, in order, before the data is flushed.
        /// </summary>
        internal void RepairStructDepth(ushort newStructDepth)
        {
            if (!Part.IsRootPart)
            {
                throw new BlockInterfaceException(Part.StorageManager.Declaration?.ToString() + ": not a root part");
            }
            Part.StructDepth = newStructDepth;
            CalcOffsetCRC();
            CalculateCRC();
            FlushData();
        }


        /// <summary>
        /// Must run after m_CRC holds the offset CRC, because it seeds from it; contexts with
        /// dependent autonomic data recompute the offset CRC first. It adds the low 16 bits of the
        /// type flags, the three bit sizes and the struct depth, then TComSize for DB, FB, root or
        /// section contexts.
        /// </summary>
        private void CalculateCRC()
        {
            if (Has(OffsetContext.DependentAutonomicData))
            {
                CalcOffsetCRC();
            }
            Calculator crc = new Calculator(m_CRC);

            IXmlStructuralPartBase part = Part;
            crc.Compute((uint)(ushort)part.TypeFlags);
            crc.Compute((uint)part.StandardBitSize);
            crc.Compute((uint)part.OptimizedBitSize);
            crc.Compute((uint)part.OverallVolatileBitSize);
            crc.Compute((uint)part.StructDepth);
            if (OffsetStorageUtil.HasAny(Context, OffsetContext.ArrayDB | OffsetContext.DB | OffsetContext.FB | OffsetContext.Root | OffsetContext.SeparateSection))
            {
                crc.Compute((uint)TComSize);
            }
            // For FB, FC or root contexts, the children parts of all lines are loaded so that the
            // sub-parts enumerated below exist.
            if (OffsetStorageUtil.HasAny(Context, OffsetContext.FB | OffsetContext.FC | OffsetContext.Root))
            {
                foreach (ILine line in Part.LineCollection)
                {
                    CalcUtils.LoadChildrenPart(line);
                }
            }
            // Only structure sub-parts with members count, and sections hidden in instance DBs are
            // left out; each sub-part's CRC getter loads that part before its value is added.
            foreach (XmlStructurePart subPart in Part.StorageRootPart.SubParts.OfType<XmlStructurePart>())
            {
                if (subPart.TotalMemberCount != 0 &&
                    (subPart.ParentLine == null || !Utilities.HideSectionInIDB(subPart.ParentLine.Section)))
                {
                    crc.Compute(subPart.OffsetStorage.CRC);
                }
            }
            m_CRC = crc.CRC;
        }


        /// <summary>
        /// Writes the realms header for the kind part of the context and returns the classic bit
        /// size to store. Root FB and DB contexts take volatile, retain and classic sizes from
        /// their header writers; section contexts also rewrite the root storage. FC roots write
        /// nothing, and every other kind writes a header with -1 as the classic size.
        /// </summary>
        private int StoreRealmsData(ref TypeFlags typeFlags, int classicBitSize)
        {
            OffsetContext selector = Context & OffsetContext.KindMask;
            switch (selector)
            {
                case OffsetContext.FBRoot:
                case OffsetContext.FB | OffsetContext.Root | OffsetContext.SeparateSection:
                    OffsetRealmSizes fbSize = m_RealmsData.WriteFBRootHeader(classicBitSize, typeFlags);
                    OverallVolatileBitSize = fbSize.m_VolatileRealmBitSize;
                    OptimizedBitSize = fbSize.m_RetainRealmBitSize;
                    classicBitSize = fbSize.m_ClassicRealmBitSize;
                    m_StartOfMultiFBs = new OffsetRealmSizes();
                    break;
                // An FB section gets SeparateSection in its flags unless the V13 offset
                // calculation is in use, and it stores the flags before writing its header.
                case OffsetContext.FB | OffsetContext.SeparateSection:
                    if (!Part.StorageManager.UseV13OffsetCalculation)
                    {
                        typeFlags |= TypeFlags.SeparateSection;
                    }
                    Part.TypeFlags = typeFlags;
                    m_RealmsData.WriteHeader(classicBitSize);
                    // Despite the local name, this is the root storage. It is updated only if it
                    // already has Plus offsets and extension memory is inactive, and Rewrite then
                    // goes through StoreHeader again for the root context.
                    OffsetStorage tempStorage = OffsetStorageUtil.GetRootStorage(m_Part);
                    if (tempStorage.Has(TypeFlags.PlusOffsets) && !Utilities.IsExtensionMemoryActive(Declaration))
                    {
                        tempStorage.TypeFlags = typeFlags;
                        RealmsData rootRealms = tempStorage.m_RealmsData;
                        if (rootRealms != null)
                        {
                            // The root keeps the larger depth and path length of its parameter
                            // sections and this section, and its TComSize becomes the parameter
                            // TComSize plus this section's TComSize rounded up to a word.
                            tempStorage.Part.StructDepth = Math.Max(rootRealms.ParamStructDepth, Part.StructDepth);
                            tempStorage.Part.PathLength = Math.Max(rootRealms.ParamPathLength, Part.PathLength);
                            tempStorage.TComSize = rootRealms.ParamTComSize + TypeDataUtilities.RoundUpWord(TComSize);
                            tempStorage.StandardBitSize = rootRealms.Size.m_ClassicRealmBitSize;
                            tempStorage.TypeFlags |= rootRealms.ParamSectionsTypeFlags;
                        }
                        tempStorage.Rewrite();
                    }
                    break;
                // A class-instance section writes its own header and then always rewrites the root
                // storage.
                case OffsetContext.Class | OffsetContext.SeparateSection: // Class instance
                    Part.TypeFlags = typeFlags;
                    m_RealmsData.WriteHeader(classicBitSize);
                    OffsetStorageUtil.GetRootStorage(m_Part).Rewrite();
                    break;
                case OffsetContext.DBRoot: // DB body
                    OffsetRealmSizes dbSize = m_RealmsData.WriteDBHeader(classicBitSize, typeFlags);
                    OverallVolatileBitSize = dbSize.m_VolatileRealmBitSize;
                    OptimizedBitSize = dbSize.m_RetainRealmBitSize;
                    classicBitSize = dbSize.m_ClassicRealmBitSize;
                    m_StartOfMultiFBs = new OffsetRealmSizes();
                    break;
                case OffsetContext.FCRoot:
                    break;
                default:
                   m_RealmsData.WriteHeader(-1);
                   break;
            }
            return classicBitSize;
        }

        /// <summary>
        /// Store the offset corresponding to this part to the global data.
        /// </summary>
        public void StoreGlobalInfo(
            TypeFlags typeFlags,
            int classicBitSize,
            int optimizedBitSize = -1,
            int overallVolatileBitSize = -1,
            ushort structDepth = ushort.MaxValue,
            ushort pathLength = ushort.MaxValue)
        {
            // Flags are always written; a negative size or ushort.MaxValue for depth or path
            // length leaves that value unchanged, which lets StoreHeader pass -1 for the sizes it
            // does not set.
            TypeFlags = typeFlags;
            if (classicBitSize >= 0)
            {
                StandardBitSize = classicBitSize;
            }
            if (optimizedBitSize >= 0)
            {
                OptimizedBitSize = optimizedBitSize;
            }
            if (overallVolatileBitSize >= 0)
            {
                // Only root parts may set the overall volatile size; the value is rounded up to
                // whole bytes.
                Lang.Toolbox.Diagnostics.Verify(Part.IsRootPart, "setting the overallVolatileBitSize is only supported for the root part: " + Declaration, new object[0]);
                OverallVolatileBitSize = TypeDataUtilities.RoundUpByte(overallVolatileBitSize);
            }
            if (structDepth != ushort.MaxValue)
            {
                Part.StructDepth = structDepth;
            }
            if (pathLength != ushort.MaxValue)
            {
                Part.PathLength = pathLength;
            }
        }


        /// <summary>
        /// Used under extension memory: forces PlusOffsets onto the masked flags, stores them with
        /// the classic size, and saves at once inside the SaveWithoutCalc scope.
        /// </summary>
        internal void StoreHeaderExtensionMemory(TypeFlags typeFlags, int classicBitSize)
        {
            typeFlags = typeFlags & StoredTypeFlagsMask | TypeFlags.PlusOffsets;
            StoreGlobalInfo(typeFlags, classicBitSize);
            using (SaveWithoutCalc())
            {
                m_Part.Save();
            }
        }


        /// <summary>
        /// Combines two inherited bits with a kind from the part type. A root part sets
        /// SymbolicAccessOnly or ClassicPLC from its member context, and a non-root part copies
        /// these two bits from the root storage's context, so the root storage must be constructed
        /// first. Kind and block-type pairs not matched below throw NotSupportedException.
        /// </summary>
        private OffsetContext GetOffsetContext()
        {
            var part = m_Part;
            var rootPart = part.StorageRootPart;
            var context = rootPart.MemberContext;
            OffsetContext result = part is IXmlPartRoot
                ? (context.InsideSymbolicAccessBlock ? OffsetContext.SymbolicAccessOnly : context.IsClassicPLC ? OffsetContext.ClassicPLC : OffsetContext.Undefined)
                : rootPart.OffsetStorage.Context & (OffsetContext.SymbolicAccessOnly | OffsetContext.ClassicPLC);

            switch(part.Kind)
            {
                case InterfacePartKind.InputOutputInoutReturn:
                case InterfacePartKind.StaticTemparyConst:
                    return result
                        | OffsetContext.Struct;
                case InterfacePartKind.ComplexComposite:
                case InterfacePartKind.SimpleComposite:
                case InterfacePartKind.TechnologyObject:
                    Model.Structures.InterfaceContext blockType = rootPart.BlockType;
                    switch (blockType)
                    {
                        case InterfaceContext.FunctionBlock:
                            // An FB root gets a separate section unless it is inside a library
                            // type, a system library is being created, the compatibility flag is
                            // set, or symbolic access is combined with the GenerateOffsets1200V3
                            // option.
                            if (!context.InsideLibraryType &&
                                !BlockInterfaceContext.IsCreateSysLibActive &&
                                !rootPart.Has(InterfaceContext.SchneiderEPLCompatibility) &&
                                !(context.InsideSymbolicAccessBlock && context.GenerateOffsets1200V3))
                            {
                                return result | OffsetContext.SeparateSection | OffsetContext.FBRoot;
                            }
                            return result | OffsetContext.FBRoot;
                        case InterfaceContext.FunctionCall:
                            return result | OffsetContext.FCRoot;
                        case InterfaceContext.Class:
                            return result | OffsetContext.ClassRoot;
                        case InterfaceContext.Array:
                            return result | OffsetContext.ArrayDBRoot;
                        case InterfaceContext.DataBlock:
                            return result | OffsetContext.DBRoot;
                        case InterfaceContext.UserDefinedDataType:
                            return result | OffsetContext.Struct;
                    }
                    break;
                case InterfacePartKind.InputOutputInout:
                case InterfacePartKind.StaticTemparyConstUpwardCompatibility:
                case InterfacePartKind.InputOutputInoutUpwardCompatibility:
                    // For an FC these parameter kinds are treated like TypeOfType and become FC
                    // sections; otherwise they are FB parts whose sections are separate only
                    // without symbolic-access-only.
                    if (InterfaceModelHelper.Has(rootPart.BlockType, InterfaceContext.FunctionCall))
                    {
                        goto case InterfacePartKind.TypeOfType;
                    }
                    return result | OffsetContext.FB | CalculateSectionsSeparately(!OffsetStorageUtil.Has(result, OffsetContext.SymbolicAccessOnly));

                case InterfacePartKind.VTableWithLibrariesUpwardCompatibility:
                    {
                        if (InterfaceModelHelper.Has(rootPart.BlockType, InterfaceContext.Class))
                        {
                            return result | OffsetContext.Class | OffsetContext.SeparateSection;
                        }
                        // Outside a class, separate calculation depends on whether the root
                        // context has a temp section.
                        bool calculateSectionsSeparately = rootPart.OffsetStorage.Has(OffsetContext.HasTemp);
                        return result | OffsetContext.FB | CalculateSectionsSeparately(calculateSectionsSeparately);
                    }
                case InterfacePartKind.TypeOfType:
                    return result | OffsetContext.FCSection | OffsetContext.FC;
                case InterfacePartKind.ExtensionMemory:
                    return result | OffsetContext.TempSection;
                case InterfacePartKind.Undefined:
                    return result;
            }

            throw new NotSupportedException(rootPart.PartCoreObject.GetName() + ": not supported " + part.Kind + "/" + rootPart.BlockType);
        }

        private static OffsetContext CalculateSectionsSeparately(bool calculateSectionsSeparately)
        {
            return calculateSectionsSeparately ? OffsetContext.SeparateSection : OffsetContext.CombinedSection;
        }

        /// <summary>
        /// Resets the offsets to an undefined state (saved with TypeFlags = 0) and the standard bit size to 0.
        /// The recursive flag indicates if the sub sections have to be reset too.
        /// With resetModeOnly only the root's offsets mode is cleared, as for a section under active
        /// extension memory below; the stored offsets stay.
        /// </summary>
        /// <param name="recursive"></param>
        public void ResetOffsets(bool recursive, bool resetModeOnly = false)
        {
            // The context is refreshed first, because the reset branches test it.
            RefreshContext();
            if (resetModeOnly)
            {
                // Mode-only reset: clears PlusOffsets on the root storage and refreshes the
                // declaration's flag; sizes and stored offsets are kept.
                OffsetStorage rootStorage = OffsetStorageUtil.GetRootStorage(m_Part);
                rootStorage.TypeFlags &= ~TypeFlags.PlusOffsets;
                Declaration.RefreshOffsetsFlag();
                return;
            }
            XmlStructurePart xmlPart = m_Part as XmlStructurePart;
            // A recursive reset that starts in a temp-section structure goes through
            // ResetTempSectionOffsets instead.
            if (recursive && xmlPart != null && xmlPart.ParentLine.Section == Section.Temp)
            {
                ResetTempSectionOffsets(xmlPart);
                return;
            }

            // Only real parts that have flags and either members or Plus offsets are reset;
            // otherwise, when XML is being merged, a structure part only has its data cleared.
            if (!m_Part.IsVirtual && TypeFlags != TypeFlags.None && (m_Part.TotalMemberCount != 0 || Utilities.Has(TypeFlags, TypeFlags.PlusOffsets)))
            {
                if (recursive || FlushDirectly)
                {
                    UpdateVersionizedPart();
                }

                IDeclaration declaration = Declaration;
                // A section under active extension memory keeps its offsets; only the root loses
                // PlusOffsets.
                if (m_Part is XmlSectionPart && Utilities.IsExtensionMemoryActive(declaration))
                {
                    OffsetStorage rootStorage = OffsetStorageUtil.GetRootStorage(m_Part);
                    rootStorage.TypeFlags &= ~TypeFlags.PlusOffsets;
                    declaration.RefreshOffsetsFlag();
                    return;
                }
                if (xmlPart == null)  // not a structure
                {
                    // A non-structure part with multi FBs or dependent data under extension memory
                    // only drops its own PlusOffsets flag.
                    if ((Has(OffsetContext.MultiFBs) || Has(OffsetContext.DependentAutonomicData)) &&
                        Utilities.IsExtensionMemoryActive(declaration))
                    {
                        TypeFlags &= ~TypeFlags.PlusOffsets;
                        declaration.RefreshOffsetsFlag();
                        return;
                    }
                    if (!((IDeclarationBuilder)declaration).Has(InterfaceState.HasNoOffsets))
                    {
                        OverallVolatileBitSize = 0;
                    }
                }

                if (recursive || FlushDirectly)
                {
                    Part.PartData.OffsetInfo = new OffsetInfo();
                }

                // The old CRC is kept so that StoreHeader can detect a recalculation that produced
                // the same result.
                m_PreviousCRC = m_CRC;
                ResetOffsetData();
            }
            else if (m_Part.MergeXML && xmlPart != null)
            {
                ResetOffsetData();
            }

            // Only recursive resets of structure parts continue upward to the parent part.
            if (!recursive || xmlPart == null)
            {
                return;
            }


            // A temp section under extension memory clears WrongTempSectionOffsets and stops,
            // without resetting any parent.
            if (Has(OffsetContext.TempSection) && Utilities.IsExtensionMemoryActive(Declaration))
            {
                ((IDeclarationBuilder)Declaration).Set(InterfaceState.WrongTempSectionOffsets, false);
                return;   // to ignore already loaded invalid flag, see ResetTempSectionOffsets
            }

            IXmlStructuralPartBase parent = xmlPart.ParentLine.ContainingPart;
            // The walk goes on to the parent only if the parent is not dirty yet or is the root,
            // so the root is reset on every recursive walk.
            if (!parent.IsDirty || parent.IsRootPart)
            {
                parent.ResetOffsets(recursive: true);
            }
        }


        /// <summary>
        /// An empty structure is left alone. Otherwise the storage manager's offset state becomes
        /// invalid and the structure is marked dirty; outside a temp-section context, the part that
        /// contains it is reset recursively if it is not dirty yet.
        /// </summary>
        private void ResetTempSectionOffsets(XmlStructurePart structurePart)
        {
            if (structurePart.TotalMemberCount == 0)
            {
                return;
            }
            StorageManager.OffsetState = OffsetState.Invalid;
            structurePart.SetDirty(true);
            if (!Has(OffsetContext.TempSection))
            {
                IXmlStructuralPartBase rootPartBeforeTemp = structurePart.ParentLine.ContainingPart;
                if (!rootPartBeforeTemp.IsDirty)
                {
                    rootPartBeforeTemp.ResetOffsets(recursive: true);
                }
            }
        }


        /// <summary>
        /// Clears the part's offset info and all cached values, including realms data and the
        /// multi-FB start cache; a root part also refreshes the declaration's offsets flag.
        /// </summary>
        private void ResetOffsetData()
        {
            m_Part.OffsetInfo = new OffsetInfo();
            m_SlotPointerCount = 0;
            m_TComSize = 0;
            m_CRC = 0;
            m_RealmsData = null;
            m_StartOfMultiFBs = new OffsetRealmSizes();
            if (m_Part.IsRootPart)
            {
                StorageManager.Declaration.RefreshOffsetsFlag();
            }
        }


        private void UpdateVersionizedPart()
        {
            VersionElementWorkflowHandler.Instance.UpdatePartVersionized(m_Part);
        }


        /// <summary>
        /// Gets the realm sizes of the interface part declared by declaration.
        /// </summary>
        /// <param name="decl">The given declaration</param>
        /// <param name="size">the resulting realm sizes</param>
        /// <returns>the classic bit size rounded up to a word boundary</returns>
        public static int GetRealmSizes(IDeclaration decl, out OffsetRealmSizes size) => decl.RootPart.OffsetStorage.GetRealmSizes(out size, false);

        /// <summary>
        /// Fills size from the stored part sizes and returns the classic bit size rounded up to a
        /// word. A non-DB part's classic realm is the word-rounded standard size, while a struct
        /// returns 0. A part that is not a multi instance gets its byte-rounded retain size and,
        /// for class, DB or FB contexts, its volatile size, which falls back to InstanceAreaEnd
        /// when it is 0 and correctVolatileSize is set. Old-style parts and DBs with multi FBs
        /// return at least TComSize.
        /// </summary>
        public int GetRealmSizes(out OffsetRealmSizes size, bool correctVolatileSize = true)
        {
            int classicBitSize = StandardBitSize;
            size = new OffsetRealmSizes();
            if (!OffsetStorageUtil.HasAny(m_Context, OffsetContext.ArrayDB | OffsetContext.DB))
            {
                size.m_ClassicRealmBitSize = TypeDataUtilities.RoundUpWord(classicBitSize);
                if (Has(OffsetContext.Struct))
                {
                    classicBitSize = 0;
                }
            }
            if (!Has(OffsetContext.MultiInstance))
            {
                size.m_RetainRealmBitSize = TypeDataUtilities.RoundUpByte(RetainBitSize);
                size.m_RetainTypeFlags = TypeFlags;
                if (OffsetStorageUtil.HasAny(m_Context, OffsetContext.Class | OffsetContext.ArrayDB | OffsetContext.DB | OffsetContext.FB))
                {
                    size.m_VolatileRealmBitSize = OverallVolatileBitSize;
                    if (size.m_VolatileRealmBitSize != 0)
                    {
                        size.m_VolatileTypeFlags = VolatileFlags;
                    }
                    else if (correctVolatileSize)
                    {
                        size.m_VolatileRealmBitSize = InstanceAreaEnd;
                    }
                    if (Has(OffsetContext.OldStyle))
                    {
                        classicBitSize = Math.Max(classicBitSize, TComSize); // old databases may not provide realm sizes
                    }
                    else if (IsDBWithMultiFBs)
                    {
                        classicBitSize = Math.Max(classicBitSize, TComSize);
                        if (!Has(OffsetContext.SeparateSection))
                        {
                            size.m_ClassicRealmBitSize = StandardBitSize;
                        }
                    }
                }
            }
            return TypeDataUtilities.RoundUpWord(classicBitSize);
        }


        internal static int GetStandardSize(IXmlStructuralPartBase part)
        {
            return part.StandardBitSize;
        }


        /// <summary>
        /// Starting slot-pointer count: 1 for a multi instance, 5 for an FC block, and 2 otherwise.
        /// </summary>
        public void InitSlotPointerCountFC()
        {
            m_SlotPointerCount = Has(OffsetContext.MultiInstance) ? (ushort)1 :
                Declaration.BlockType == BlockClass.FC ? (ushort)5 :
                (ushort)2;
        }


        /// <summary>
        /// Reserves count slots from the running counter and returns the first one in encoded form;
        /// a count of 0 takes the count from the line's type. For example, with the counter at 4, a
        /// REF line gets slot 4, encoded as -5, and the counter becomes 7. Throws if relative is
        /// RelativeMask or larger.
        /// </summary>
        public int AllocateSlotPointer(ILine line, ushort count = 1, int relative = 0)
        {
            if (relative >= RelativeMask)
            {
                throw new ArgumentException("Relative is too large: " + relative + ">" + RelativeMask, "relative");
            }
            if (count == 0)
            {
                count = GetRequiredSlotCount(line);
            }
            int result = m_SlotPointerCount;
            m_SlotPointerCount += count;
            return NormalizeSlot(result, relative);
        }


        /// <summary>
        /// Reference and pointer operand types need three slots; all other types need one.
        /// </summary>
        private static ushort GetRequiredSlotCount(ILine line)
        {
            switch (line.TypeData.OperandType)
            {
                case TypeClass.REF:
                case TypeClass.SREF:
                case TypeClass.PREF:
                case TypeClass.POINTER:
                    return 3;
                default:
                    return 1;
            }
        }


        public void AssignSlotPointer(ILine line, bool setOptimized, ushort count)
        {
            int slot = AllocateSlotPointer(line, count);

            CalcUtils.SetOffset(line, setOptimized, slot);
        }


        /// <summary>
        /// Encodes a slot as a negative number, with relative placed above the low 11 bits: slot 5
        /// with relative 2 gives 5 | 4096 = 4101, stored as -4102. Slot 0 with relative 0 gives -1.
        /// </summary>
        public static int NormalizeSlot(int slot, int relative = 0)
        {
            slot |= (relative << SlotNoMaskSize);
            return -slot - 1;
        }


        /// <summary>
        /// Decodes a stored slot: -4102 becomes 4101, so slotNo = 4101 &amp; 2047 = 5 and relative
        /// = 4101 &gt;&gt; 11 = 2. Non-negative values and int.MinValue, which marks a missing
        /// offset, are rejected.
        /// </summary>
        public static void NormalizeSlot(int storedSlot, out int slotNo, out int relative)
        {
            if (storedSlot >= 0)
            {
                throw new ArgumentException("the stored slot must be negative: " + storedSlot, "storedSlot");
            }
            if (storedSlot == int.MinValue)
            {
                throw new ArgumentException("invalid offset: " + storedSlot, "storedSlot");
            }
            storedSlot = NormalizeSlot(storedSlot);
            slotNo = storedSlot & SlotNoMask;
            relative = storedSlot >> SlotNoMaskSize;
        }


        /// <summary>
        /// reserve the slot pointers added by calc
        /// </summary>
        public void ReserveSlotPointer(ILine line)
        {
            IDeclaration declaration = Declaration;
            int offset = CalcUtils.GetOffset(line, declaration.SymbolicAccessOnly);
            int slotNo;
            int relative;
            NormalizeSlot(offset, out slotNo, out relative);
            slotNo += GetRequiredSlotCount(line);
            if (m_SlotPointerCount < slotNo)
            {
                m_SlotPointerCount = (ushort)slotNo;
            }
        }


        const int SlotNoMaskSize = 11;
        const int SlotNoMask = (1 << SlotNoMaskSize) - 1;
        /// <summary>
        /// Largest relative value plus one; it lets relative &lt;&lt; 11 combined with an 11-bit
        /// slot number stay within a positive int.
        /// </summary>
        const int RelativeMask = 0x000FFFFF;
        /// <summary>
        /// Writes an offset as XML attributes. An encoded slot is written as SlotNo and relOff, and
        /// as an "o" child element when optimized. Plain optimized offsets are written as an "o"
        /// element with an "o" attribute, and standard offsets as StdO. int.MinValue, the missing
        /// marker, is never treated as a slot.
        /// </summary>
        public static void WriteOffset(XmlWriter xw, int offset, bool optimized = false)
        {
            if (offset < 0 && offset != int.MinValue)
            {
                int slot;
                int relative;
                NormalizeSlot(offset, out slot, out relative);
                if (optimized)
                {
                    xw.WriteStartElement("o");
                }
                xw.WriteAttribute("SlotNo", slot);
                xw.WriteAttribute("relOff", relative, 0);
                if (optimized)
                {
                    xw.WriteEndElement();
                }
            }
            else if (optimized)
            {
                xw.WriteStartElement("o");
                xw.WriteAttribute("o", offset, int.MinValue);
                xw.WriteEndElement();
            }
            else
            {
                xw.WriteAttribute("StdO", offset, int.MinValue);
            }
        }


        /// <summary>
        /// Reads StdO; when it is missing or holds int.MinValue, SlotNo and relOff are read and
        /// encoded back into a negative slot. Without either attribute, int.MinValue is returned.
        /// </summary>
        public static int ReadStandardOffset(XmlReader reader, int defaultOffset = int.MinValue)
        {
            int result = reader.ParseIntAttribute("StdO", defaultOffset);
            if (result == int.MinValue)
            {
                int slotNo = reader.ParseIntAttribute("SlotNo", int.MinValue);
                if (slotNo == int.MinValue)
                {
                    return int.MinValue; // missing (optimized) offset attribute
                }
                int relative = reader.ParseIntAttribute("relOff");
                result = NormalizeSlot(slotNo, relative);
            }
            return result;
        }


        /// <summary>
        /// The reader must be on an "o" element, which the Verify call checks. Slot attributes take
        /// precedence over the plain "o" offset, and the element is always skipped before the
        /// method returns.
        /// </summary>
        public static int ReadOptimizedOffset(XmlReader reader)
        {
            Lang.Toolbox.Diagnostics.Verify(reader.Name == "o",
                                "XML reader: wrong element '{0}'", reader.Name);
            int slotNo = reader.ParseIntAttribute("SlotNo", int.MinValue);
            if (slotNo != int.MinValue)
            {
                int relative = reader.ParseIntAttribute("relOff");
                int result = NormalizeSlot(slotNo, relative);
                reader.Skip();
                return result;
            }
            int optimizedOffset = reader.ParseIntAttribute("o", int.MinValue);
            reader.Skip();
            return optimizedOffset;
        }


        /// <summary>
        /// Takes over persisted values, but only when the part has Plus offsets or extension memory
        /// is active. Retain type flags missing from the size data are filled in from the masked
        /// flags, and the multi-FB start cache is invalidated.
        /// </summary>
        public void Read(
            OffsetRealmSizes size,
            int tcomSize,
            TypeFlags typeFlags,
            int slotCount,
            uint crc,
            bool emActive)
        {
            if (!emActive && !Has(TypeFlags.PlusOffsets))
            {
                return;
            }
            m_TComSize = tcomSize;
            m_SlotPointerCount = (ushort)slotCount;
            m_CRC = crc;

            // When no realms data is read, a slot-usage tracker is created instead if the context
            // uses one.
            m_RealmsData = RealmsData.Read(this);
            if (m_RealmsData != null)
            {
                if (size.m_RetainRealmBitSize != 0 &&
                    size.m_RetainTypeFlags == TypeFlags.None)
                {
                   size.m_RetainTypeFlags = typeFlags & StoredTypeFlagsMask;
                }
                m_RealmsData.Size = size;
            }
            else if (Has(OffsetContext.SlotUsageData))
            {
                m_SlotUsage = new SlotUsageData(this);
            }
            m_StartOfMultiFBs = new OffsetRealmSizes();
            if (Part.IsVirtual)
            {// virtual parts do not have a real save and for performance reasons neither a read operation
             // therefore set values by hand in order to behave as true parts as far as possible here
                Part.TypeFlags = typeFlags;
                Part.StandardBitSize = size.m_ClassicRealmBitSize;
                Part.OptimizedBitSize = size.m_RetainRealmBitSize;
                return;
            }
            // Real parts take their offset info and path length from the persisted part data.
            Part.OffsetInfo = Part.PartData.OffsetInfo;
            Part.PathLength = Part.PartData.PathLength;
        }
        #endregion


        #region constant, read only fields
        public static bool SavingWithoutCalc
        {
            get
            {
                return s_SavingWithoutCalc;
            }
        }
        #endregion


        /// <summary>
        /// Sets the static flag and returns a disposable that clears it. A nested call returns a
        /// no-op disposable, so only the outermost scope clears the flag.
        /// </summary>
        internal static IDisposable SaveWithoutCalc()
        {
            if (s_SavingWithoutCalc)
            {
                return OnDispose.DoNothing();
            }
            s_SavingWithoutCalc = true;
            return OnDispose.Invoke(() => s_SavingWithoutCalc = false);
        }


        #region SlotUsageData
        /// <summary>
        /// Counts slots per kind during a calculation and reports local stack sizes from the temp
        /// section. Pointer slots are taken from the owning storage's counter, while the other
        /// kinds use their own counters here.
        /// </summary>
        private sealed class SlotUsageData : ISlotUsage, IFunctionSlotInformation, ISlotUsageInformation, ILocalStackSizes
        {
            private const int MaxSlotsPerKind = 64;
            private const int MaxRealSlots = 32;
            private const int MaxOverallSlots = 128;

            private readonly OffsetStorage m_OffsetStorage;

            private int m_SlotBitCount;
            private int m_SlotRealCount;
            private int m_Slot8Count;
            private int m_Slot16Count;
            private int m_Slot32Count;
            private int m_Slot64Count;


            public SlotUsageData(OffsetStorage offsetStorage)
            {
                m_OffsetStorage = offsetStorage;
            }


            /// <summary>
            /// Assigns the next free slot of the line's kind, encoded with NormalizeSlot, and
            /// stores it as the line's offset; the optimized offset is used for separate-section
            /// contexts. Literals get -1, and unknown kinds throw.
            /// </summary>
            void ISlotUsage.AssignSlot(ILine line)
            {
                int slotNo;
                CodeGenPlus.DOLExternal.MC7plus.Location slotType = CalcUtils.GetSlotType(line);
                switch (slotType)
                {
                    case CodeGenPlus.DOLExternal.MC7plus.Location.None:
                        slotNo = m_OffsetStorage.AllocateSlotPointer(line, 0, 0);
                        break;
                    case CodeGenPlus.DOLExternal.MC7plus.Location.FlagRelative:
                        slotNo = GetSlot(line, "Bit ", SlotBitCount++);
                        break;
                    case CodeGenPlus.DOLExternal.MC7plus.Location.Slot8:
                        slotNo = GetSlot(line, "8   ", Slot8Count++);
                        break;
                    case CodeGenPlus.DOLExternal.MC7plus.Location.Slot16:
                        slotNo = GetSlot(line, "16  ", Slot16Count++);
                        break;
                    case CodeGenPlus.DOLExternal.MC7plus.Location.Slot32:
                        slotNo = GetSlot(line, "32  ", Slot32Count++);
                        break;
                    case CodeGenPlus.DOLExternal.MC7plus.Location.Slot64:
                        slotNo = GetSlot(line, "64  ", Slot64Count++);
                        break;
                    case CodeGenPlus.DOLExternal.MC7plus.Location.RealFlagRelative:
                        slotNo = GetSlot(line, "Real", SlotRealCount++);
                        break;
                    case CodeGenPlus.DOLExternal.MC7plus.Location.Literal:
                        slotNo = -1;
                        break;
                    default:
                        throw new NotSupportedException("Don't know how to handle " + line);
                }
                CalcUtils.SetOffset(line, m_OffsetStorage.Has(OffsetContext.SeparateSection), slotNo);
            }
            

            private static int GetSlot(ILine line, string type, int slot)
            {
                int result = NormalizeSlot(slot);
                return result;
            }


            /// <summary>
            /// Fails when a single kind exceeds its limit (64 for most kinds and 32 for real slots)
            /// or when the total exceeds 128. For example, 60 bit slots, 60 8-bit slots and 10
            /// pointer slots make 130, which fails even though each kind is within its limit. The
            /// pointer count includes the symbol-information slots.
            /// </summary>
            bool ISlotUsage.CheckLimits()
            {
                if (SlotBitCount > MaxSlotsPerKind)
                {
                    return false;
                }
                if (Slot8Count > MaxSlotsPerKind)
                {
                    return false;
                }
                if (Slot16Count > MaxSlotsPerKind)
                {
                    return false;
                }
                if (Slot32Count > MaxSlotsPerKind)
                {
                    return false;
                }
                if (Slot64Count > MaxSlotsPerKind)
                {
                    return false;
                }
                if (SlotRealCount > MaxRealSlots)
                {
                    return false;
                }
                if (SlotPointerCount > MaxSlotsPerKind)
                {
                    return false;
                }
                int total = SlotBitCount + Slot8Count + Slot16Count + Slot32Count + Slot64Count + SlotRealCount + SlotPointerCount;
                if (total > MaxOverallSlots)
                {
                    return false;
                }
                return true;
            }


            /// <summary>
            /// Writes the six counters as attributes, with 0 as the default that ReadXml uses for
            /// missing attributes; the pointer count is not written here.
            /// </summary>
            public void WriteXml(XmlWriter xw)
            {
                xw.WriteStartElement("SlotCounts");
                xw.WriteAttribute("Slot1", SlotBitCount, 0);
                xw.WriteAttribute("Slot8", Slot8Count, 0);
                xw.WriteAttribute("Slot16", Slot16Count, 0);
                xw.WriteAttribute("Slot32", Slot32Count, 0);
                xw.WriteAttribute("Slot64", Slot64Count, 0);
                xw.WriteAttribute("SlotReal", SlotRealCount, 0);
                xw.WriteEndElement();
            }


            public void ReadXml(XmlReader xr)
            {
                SlotBitCount = xr.ParseIntAttribute("Slot1", 0);
                Slot8Count = xr.ParseIntAttribute("Slot8", 0);
                Slot16Count = xr.ParseIntAttribute("Slot16", 0);
                Slot32Count = xr.ParseIntAttribute("Slot32", 0);
                Slot64Count = xr.ParseIntAttribute("Slot64", 0);
                SlotRealCount = xr.ParseIntAttribute("SlotReal", 0);
            }


            /// <summary>
            /// Includes the symbol-information slots that the owning storage adds to its raw count.
            /// </summary>
            public int SlotPointerCount
            {
                get
                {
                    return m_OffsetStorage.SlotPointerCount;
                }
            }


            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public int SlotBitCount
            {
                get
                {
                    return m_SlotBitCount;
                }
                // Stores the value after a cast to ushort, so the value is reduced to the range 0
                // to 65535; the same holds for the other counter setters.
                private set
                {
                    m_SlotBitCount = (ushort)value;
                }
            }


            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public int Slot8Count
            {
                get
                {
                    return m_Slot8Count;
                }
                private set
                {
                    m_Slot8Count = (ushort)value;
                }
            }


            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public int Slot16Count
            {
                get
                {
                    return m_Slot16Count;
                }
                private set
                {
                    m_Slot16Count = (ushort)value;
                }
            }


            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public int Slot32Count
            {
                get
                {
                    return m_Slot32Count;
                }
                private set
                {
                    m_Slot32Count = (ushort)value;
                }
            }


            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public int Slot64Count
            {
                get
                {
                    return m_Slot64Count;
                }
                private set
                {
                    m_Slot64Count = (ushort)value;
                }
            }


            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public int SlotRealCount
            {
                get
                {
                    return m_SlotRealCount;
                }
                private set
                {
                    m_SlotRealCount = (ushort)value;
                }
            }


            /// <summary>
            /// Without a temp section the size is 0; otherwise it is the temp section's standard
            /// size when this context has no separate section, and its optimized size when it does.
            /// </summary>
            int ILocalStackSizes.LocalStackUnpaddedSize
            {
                get
                {
                    IXmlStructuralPartBase tempPart = GetTempSectionStorage()?.Part;
                    if (tempPart == null)
                    {
                        return 0;
                    }

                    if (!m_OffsetStorage.Has(OffsetContext.SeparateSection))
                    {
                        return tempPart.StandardBitSize;
                    }
                    return tempPart.OptimizedBitSize;
                }
            }


            int ILocalStackSizes.NativeLocalSlotPointerCount
            {
                get
                {
                    OffsetStorage tempStorage = GetTempSectionStorage();
                    return tempStorage == null ? 0 : tempStorage.SlotPointerCount;
                }
            }


            private OffsetStorage GetTempSectionStorage()
            {
                IDeclaration declaration = m_OffsetStorage.Declaration;
                return OffsetStorageUtil.GetTempSectionStorage(declaration);
            }
        }
        #endregion
        #endregion
    }
}
