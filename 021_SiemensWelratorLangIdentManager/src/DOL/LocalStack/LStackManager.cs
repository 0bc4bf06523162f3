/*
 * Tracks local-stack usage in bits for a block in two LStackInfo records, classic and type-safe,
 * and chooses between them by whether the block is optimized. Three delegates read the block's
 * state on every call: whether it is optimized, the interface's own usage, and the classic
 * interface accesses. A MaxLStackInBits of -1 marks a record as uncalculated. The Max getters and
 * UpdateLStack then rebuild it through LStackReset, which rounds the interface usage up to whole
 * bytes and widens it over each access. Between SuspendLStackAccountingForUser and
 * ResumeLStackAccountingForUser, LStackReset only restores the maximum saved at suspension.
 */
using Siemens.Welrator.PlcLanguages.PLInternal;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Siemens.Welrator.Lang.IdentManager.DOL.LocalStack
{
    sealed class LStackManager
    {
        #region Implementation Data

        /// <summary>
        /// All three delegates are called each time a value is needed, so a change in the block's
        /// optimized state or interface takes effect on the next query.
        /// </summary>
        private readonly Func<bool> m_IsOptimizedBlock;
        private readonly Func<int> m_GetBlockInterfaceLStackUsage;
        private readonly Func<IEnumerable<ClassicLStackInterfaceAccess>
            > m_GetClassicLStackInterfaceAccesses;
        /// <summary>
        /// Set by SuspendLStackAccountingForUser and cleared by ResumeLStackAccountingForUser.
        /// While it is set, LStackReset only restores the saved maximum.
        /// </summary>
        private bool m_SuspendLStackAccountingForUser;

        #endregion Implementation Data

        #region Initialization

        /// <summary>
        /// Constructor.
        /// </summary>
        internal LStackManager(Func<bool> isOptimizedBlock, Func<int> getBlockInterfaceLStackUsage,
                               Func<IEnumerable<ClassicLStackInterfaceAccess>>
                                   getClassicLStackInterfaceAccesses)
        {
            if (isOptimizedBlock == null)
            {
                throw new ArgumentNullException("isOptimizedBlock");
            }
            if (getBlockInterfaceLStackUsage == null)
            {
                throw new ArgumentNullException("getBlockInterfaceLStackUsage");
            }
            if (getClassicLStackInterfaceAccesses == null)
            {
                throw new ArgumentNullException("getClassicLStackInterfaceAccesses");
            }
            m_IsOptimizedBlock = isOptimizedBlock;
            m_GetBlockInterfaceLStackUsage = getBlockInterfaceLStackUsage;
            m_GetClassicLStackInterfaceAccesses = getClassicLStackInterfaceAccesses;

            // New records start with every size at 0, and a maximum of 0 counts as calculated. The
            // lazy Max getters therefore return 0 until ForceRecalculateLStack or LStackReset
            // runs.
            TypeSafeLStackInfo = new LStackInfo();
            ClassicLStackInfo = new LStackInfo();
        }

        //marks as uninitialized: current requirements will retain but will be re-evaluated if refetched
        public void ForceRecalculateLStack()
        {
            // Setting both maxima to -1 makes the next Max getter or UpdateLStack call recompute
            // them; current, initial and suspend sizes keep their values.
            ClassicLStackInfo.MaxLStackInBits = TypeSafeLStackInfo.MaxLStackInBits = -1;
        }
        public void RefreshMaxLStack()
        {
            LStackReset(true);
        }

        #endregion

        #region Properties

        /// <summary>
        /// Depending on programming language and LocalStackType optimized or
        /// normal DataCategoryType == 1 || DataCategoryType == 2
        /// Query only (do not set)
        /// </summary>
#pragma warning disable 108
        internal LocalStackStorageType DefaultLStackStorageType
        {
            get
            {
                if (m_IsOptimizedBlock())
                {
                    return LocalStackStorageType.TypeSafe;
                }
                return LocalStackStorageType.Classic;
            }
        }

        /// <summary>
        /// </summary>
        internal long MaxClassicLStack
        {
            get
            {
                // The classic maximum is 0 for an optimized block and otherwise the raw interface
                // usage, without the byte rounding or access scan of LStackReset. For 13 bits, a
                // non-optimized block gives 13 here but 16 after LStackReset.
                if (ClassicLStackInfo.MaxLStackInBits == -1)
                {
                    ClassicLStackInfo.MaxLStackInBits = m_IsOptimizedBlock() ? 0 : GetLStackBitsize();
                }
                return ClassicLStackInfo.MaxLStackInBits;
            }
            set { ClassicLStackInfo.MaxLStackInBits = value; }
        }

        /// <summary>
        /// </summary>
        internal long MaxTypeSafeLStack
        {
            get
            {
                if (TypeSafeLStackInfo.MaxLStackInBits == -1)
                {
                    TypeSafeLStackInfo.MaxLStackInBits = m_IsOptimizedBlock() ? GetLStackBitsize() : 0;
                }
                return TypeSafeLStackInfo.MaxLStackInBits;
            }
            set { TypeSafeLStackInfo.MaxLStackInBits = value; }
        }

        public LStackInfo TypeSafeLStackInfo { get; private set; }

        public LStackInfo ClassicLStackInfo { get; private set; }


#pragma warning restore 108
        #endregion Properties

        #region Operations

        /// <summary>
        /// Calculates the maximum local stack of any variable of the PLC block
        /// based on the absolute offset and bit size of the variable.
        /// </summary>
        public void LStackReset(bool refreshLStack)
        {
            // While suspended, only the active kind's maximum is restored from the value saved at
            // suspension. Current and initial sizes and the other kind stay untouched.
            if (m_SuspendLStackAccountingForUser)
            {
                if (m_IsOptimizedBlock())
                {
                    TypeSafeLStackInfo.MaxLStackInBits = TypeSafeLStackInfo.SuspendSizeInBits;
                }
                else
                {
                    ClassicLStackInfo.MaxLStackInBits = ClassicLStackInfo.SuspendSizeInBits;
                }
                return;
            }

            // Both records are zeroed before the active one is rebuilt, so the inactive kind ends
            // with all sizes at 0.
            ClassicLStackInfo.MaxLStackInBits = 0;
            TypeSafeLStackInfo.MaxLStackInBits = 0;
            ClassicLStackInfo.CurrentSizeInBits = 0;
            TypeSafeLStackInfo.CurrentSizeInBits = 0;
            ClassicLStackInfo.InitSizeInBits = 0;
            TypeSafeLStackInfo.InitSizeInBits = 0;

            var blockInterfaceUsage = GetLStackBitsize();
            const int MAX_BITS_OF_BOOL = 8;

            // Calculate local stack usage of the block interface and set the 
            // current and initial local stack usage.
            if (m_IsOptimizedBlock())
            {
                // The interface usage is rounded up to a multiple of 8 bits and becomes the
                // initial, maximum and current size: 13 bits gives (13+7)/8*8 = 16, 16 stays 16,
                // and 0 stays 0.
                long baseSizeInBits =
                    TypeSafeLStackInfo.InitSizeInBits = TypeSafeLStackInfo.MaxLStackInBits =
                    (((blockInterfaceUsage + MAX_BITS_OF_BOOL -1)  / MAX_BITS_OF_BOOL) * MAX_BITS_OF_BOOL);
                TypeSafeLStackInfo.CurrentSizeInBits = baseSizeInBits;
            }
            else
            {
                long baseSizeInBits =
                    ClassicLStackInfo.InitSizeInBits = ClassicLStackInfo.MaxLStackInBits =
                    (((blockInterfaceUsage + MAX_BITS_OF_BOOL - 1) / MAX_BITS_OF_BOOL) * MAX_BITS_OF_BOOL);
                ClassicLStackInfo.CurrentSizeInBits = baseSizeInBits;
            }


            // Accesses are fetched through the delegate on every reset, and each one may raise
            // only the active kind's maximum.
            foreach (var dynamicInterfaceAccess in m_GetClassicLStackInterfaceAccesses())
            {
                /*
                 * For classic local stack according to OP in Classic Flow 
                 * External Variables are always behind the defined local stack usage.
                 */
                uint offsetInBits = dynamicInterfaceAccess.AbsoluteOffsetBits;
                uint sizeInBits = dynamicInterfaceAccess.SizeInBits;

                if (refreshLStack)
                {
                    uint maxAbsOffset = 0;
                    // The last bit an access touches is offset plus size minus one. An access of
                    // size 0 at offset 0 yields 0 instead of wrapping around in uint. Offset 32
                    // and size 16 give 47.
                    if (sizeInBits > 0 || offsetInBits > 0)
                    {
                        maxAbsOffset = offsetInBits + sizeInBits - 1;
                    }

                    // Both kinds use <= so an access ending exactly on the current max still grows
                    // it.
                    if (!m_IsOptimizedBlock()
                        && ClassicLStackInfo.MaxLStackInBits <= maxAbsOffset)
                    {
                        // The last bit is rounded down to a byte and one byte is added, so 47
                        // becomes 48. With a maximum of 16, an access ending at bit 16 raises it
                        // to 24. Initial, maximum and current size move together.
                        long absOffset =
                            ClassicLStackInfo.InitSizeInBits =
                            ClassicLStackInfo.MaxLStackInBits =
                                (maxAbsOffset - (maxAbsOffset % MAX_BITS_OF_BOOL)) + MAX_BITS_OF_BOOL;
                        ClassicLStackInfo.CurrentSizeInBits = absOffset;
                        continue;
                    }

                    if (m_IsOptimizedBlock()
                        && (TypeSafeLStackInfo.MaxLStackInBits <= maxAbsOffset))
                    {
                        long absOffset =
                            TypeSafeLStackInfo.InitSizeInBits =
                            TypeSafeLStackInfo.MaxLStackInBits =
                                (maxAbsOffset - (maxAbsOffset % MAX_BITS_OF_BOOL)) + MAX_BITS_OF_BOOL;
                        TypeSafeLStackInfo.CurrentSizeInBits = absOffset;
                        continue;
                    }
                }
                else
                {
                    // Without refresh, the locals start at -1 on every access. The active kind
                    // takes the access's last bit, and the inactive kind stays at -1.
                    long maxClassicLStackInBits = -1;
                    long maxTypeSafeLStackInBits = -1;
                    if (!m_IsOptimizedBlock()
                        && maxClassicLStackInBits < ((long)offsetInBits + sizeInBits - 1))
                    {
                        maxClassicLStackInBits = (long)offsetInBits + sizeInBits - 1;
                    }
                    else if (m_IsOptimizedBlock()
                        && maxTypeSafeLStackInBits < ((long)offsetInBits + sizeInBits - 1))
                    {
                        maxTypeSafeLStackInBits = (long)offsetInBits + sizeInBits - 1;
                    }

                    // For -1, the C# remainder is -1, so -1 - (-1) + 0 = 0 and Math.Max leaves the
                    // maximum unchanged. A last bit of 47 gives 40 + 8 = 48. Only the maximum
                    // grows here, not the initial size.
                    var maxClassicLStackAdapted =
                        maxClassicLStackInBits - (maxClassicLStackInBits % MAX_BITS_OF_BOOL) +
                        (maxClassicLStackInBits == -1 ? 0 : MAX_BITS_OF_BOOL);

                    var maxTypeSafeLStackAdapted =
                        maxTypeSafeLStackInBits - (maxTypeSafeLStackInBits % MAX_BITS_OF_BOOL) +
                        (maxTypeSafeLStackInBits == -1 ? 0 : MAX_BITS_OF_BOOL);

                    ClassicLStackInfo.MaxLStackInBits =
                        Math.Max(ClassicLStackInfo.MaxLStackInBits, maxClassicLStackAdapted);

                    TypeSafeLStackInfo.MaxLStackInBits =
                        Math.Max(TypeSafeLStackInfo.MaxLStackInBits, maxTypeSafeLStackAdapted);
                }
            }

            //DevNotes: handling of upper surrounding tag code relies on this being updated:
            ClassicLStackInfo.CurrentSizeInBits = 
                Math.Max(ClassicLStackInfo.CurrentSizeInBits, ClassicLStackInfo.MaxLStackInBits);
            // As in the classic line above, the current size is raised to at least the rebuilt
            // maximum, so variables with an unknown offset are then placed behind every known
            // access.
            TypeSafeLStackInfo.CurrentSizeInBits = 
                Math.Max(TypeSafeLStackInfo.CurrentSizeInBits, TypeSafeLStackInfo.MaxLStackInBits);
        }

        /// <summary>
        /// Calculates the local stack usage of the Block Interface in the FC and OB.  
        /// </summary>
        internal int GetLStackBitsize()
        {
            return m_GetBlockInterfaceLStackUsage();
        }

        internal void ResetLStackToInit()
        {
            // Restores both current sizes to their initial sizes and leaves the maxima as they
            // are, so later unknown-offset variables are placed from the initial size again.
            ClassicLStackInfo.CurrentSizeInBits = ClassicLStackInfo.InitSizeInBits;
            TypeSafeLStackInfo.CurrentSizeInBits = TypeSafeLStackInfo.InitSizeInBits;
        }

        internal void SuspendLStackAccountingForUser()
        {
            // The active kind's maximum is saved so that LStackReset can restore it while
            // accounting stays suspended.
            m_SuspendLStackAccountingForUser = true;
            if (m_IsOptimizedBlock())
            {
                TypeSafeLStackInfo.SuspendSizeInBits = TypeSafeLStackInfo.MaxLStackInBits;
            }
            else
            {
                ClassicLStackInfo.SuspendSizeInBits = ClassicLStackInfo.MaxLStackInBits;
            }
        }

        public void ResumeLStackAccountingForUser()
        {
            // The flag is cleared before the reset, so LStackReset runs the full recalculation
            // instead of restoring the saved value.
            m_SuspendLStackAccountingForUser = false;
            LStackReset(true);
        }

        /// <summary>
        /// Updates max local stack usage while parsing the source.
        /// </summary>
        internal uint UpdateLStack(uint bitSize, uint absOffset, uint widestMemberSize,
                                   LocalStackStorageType lStackType, bool absOffsetIsUnknown)
        {
            if (lStackType == LocalStackStorageType.Unknown)
            {
                lStackType = DefaultLStackStorageType;
            }
            bool typeSafeLocal = lStackType == LocalStackStorageType.TypeSafe;

            bool isLStackCalcReset = false;
            // An uncalculated maximum for the chosen kind first triggers LStackReset without
            // refresh, which also rebuilds the current sizes.
            if ((typeSafeLocal && TypeSafeLStackInfo.MaxLStackInBits == -1)
                 || (!typeSafeLocal && ClassicLStackInfo.MaxLStackInBits == -1))
            {
                LStackReset(false);
            }

            uint theCurrentLStackTime = typeSafeLocal
                    ? (uint)TypeSafeLStackInfo.CurrentSizeInBits
                    : (uint)ClassicLStackInfo.CurrentSizeInBits;

            // GetAlignmentSize chooses the alignment from the variable's size and kind, and
            // RoundUp applies it to the current position before placement.
            uint alignmentSize = GetAlignmentSize(bitSize, widestMemberSize, typeSafeLocal);

            theCurrentLStackTime =
                TypeDataUtilities.RoundUp(theCurrentLStackTime, alignmentSize);

            // With an unknown offset, the variable goes at the current position, which then
            // advances by its size. A known offset ending past the current end moves the end there
            // and flags that the initial size may grow.
            if (absOffsetIsUnknown)
            {
                absOffset = theCurrentLStackTime;
                theCurrentLStackTime += bitSize;
            }
            else if (absOffset + bitSize > theCurrentLStackTime)
            {
                theCurrentLStackTime = absOffset + bitSize;
                isLStackCalcReset = true;
            }

            // The current size is always stored. The initial size grows only after a known offset
            // moved the end, and the maximum grows whenever it is exceeded. For example, classic
            // storage with current 32, known offset 64 and size 16 gives current 80.
            if (typeSafeLocal)
            {
                TypeSafeLStackInfo.CurrentSizeInBits = theCurrentLStackTime;
                if (isLStackCalcReset
                    && theCurrentLStackTime > TypeSafeLStackInfo.InitSizeInBits)
                {
                    TypeSafeLStackInfo.InitSizeInBits = theCurrentLStackTime;
                }

                if (theCurrentLStackTime > TypeSafeLStackInfo.MaxLStackInBits)
                {
                    TypeSafeLStackInfo.MaxLStackInBits = theCurrentLStackTime;
                }
            }
            else
            {
                ClassicLStackInfo.CurrentSizeInBits = theCurrentLStackTime;
                if (isLStackCalcReset
                    && theCurrentLStackTime > ClassicLStackInfo.InitSizeInBits)
                {
                    ClassicLStackInfo.InitSizeInBits = theCurrentLStackTime;
                }

                if (theCurrentLStackTime > ClassicLStackInfo.MaxLStackInBits)
                {
                    ClassicLStackInfo.MaxLStackInBits = theCurrentLStackTime;
                }
            }
            return absOffset;
        }

        internal uint GetAlignmentSize(uint bitSize, uint widestMemberSize, bool typeSafeLocal)
        {
            uint alignmentSize = 0;
            if (typeSafeLocal)
            {
                // For type-safe storage, a non-zero widest member replaces the size, so a 96-bit
                // structure with a widest member of 32 bits aligns to 32.
                if (widestMemberSize > 0)
                {
                    bitSize = widestMemberSize;
                }

                // Type-safe bands: 1–15 bits align to 8, 16–31 to 16, 32–63 to 32, and 64 and up
                // to 64; 0 bits returns 0.
                if (bitSize >= 1 && bitSize < 16)
                {
                    alignmentSize = 8;
                }
                else if (bitSize >= 16 && bitSize < 32)
                {
                    alignmentSize = 16;
                }
                else if (bitSize >= 32 && bitSize < 64)
                {
                    alignmentSize = 32;
                }
                else if (bitSize >= 64)
                {
                    alignmentSize = 64;
                }
            }
            else
            {
                // Classic bands: 1–7 bits align to 1 bit, 8–15 to 8, and 16 and up to 16. The
                // widest member is ignored here.
                if (bitSize >= 1 && bitSize < 8)
                {
                    alignmentSize = 1;
                }
                else if (bitSize >= 8 && bitSize < 16)
                {
                    alignmentSize = 8;
                }
                else if (bitSize >= 16)
                {
                    alignmentSize = 16;
                }
            }
            return alignmentSize;
        }
#endregion Operations

#region DOLInternal Operations

        public long GetCurrentClassicLStack()
        {
            return ClassicLStackInfo.CurrentSizeInBits;
        }

        public long GetMaxClassicLStack()
        {
            return MaxClassicLStack;
        }

        public long GetMaxTypeSafeLStack()
        {
            return MaxTypeSafeLStack;
        }
#endregion DOLInternal Operations
    }
}
