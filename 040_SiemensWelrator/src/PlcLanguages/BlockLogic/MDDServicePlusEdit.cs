/*
 * Provides edit settings on top of MddServiceEdit. ReadProperties reads the scalar settings
 * eagerly and clears every cached field. Lists, byte arrays and ranges are built lazily by their
 * getters from the same MDD property set on first access and then reused, so calling
 * ReadProperties again makes the next getter call read the current properties afresh. SDTList is
 * sorted when built, which IsSupportedSdt relies on for its binary search, and two entries are
 * dropped from it when the multi-core feature toggle is off.
 */
#region Using directives

using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Meta;
using Siemens.Welrator.Lang.SharedServices;
using FeatureToggles = Siemens.Welrator.Lang.SharedServices.FeatureToggles;
#endregion

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    internal partial class MddServicePlusEdit : MddServiceEdit, IMDDPlusServiceEdit
    {
        #region MDD properties

        /// <summary>
        /// Lazily filled by DBnumberDynRange; its IsEmpty state marks it as not yet read.
        /// </summary>
        protected MDDMinMax m_DbNumberDynRange;
        /// <summary>
        /// The three slot arrays cache seven-byte lists and stay null until their getter first
        /// runs.
        /// </summary>
        private byte[] m_NativeSlotsGlobal;
        private byte[] m_NativeSlotsLocal;
        private byte[] m_NativeSlotsParameter;
        /// <summary>
        /// Sorted cache of supported SDT numbers; null means not yet built.
        /// </summary>
        private List<int> m_SDTList;
        /// <summary>
        /// Exclude lists cached by their getters; null means not yet read.
        /// </summary>
        private List<int> m_ExcludeRangesForAutoNumberOfDBs;
        private List<int> m_ExcludeRangesForAutoNumberOfFBs;
        private List<int> m_ExcludeRangesForAutoNumberOfFCs;
        /// <summary>
        /// Shared by ReplacedPointerMin and ReplacedPointerMax, which read only its first entry.
        /// </summary>
        private IList<IRangeEntry<int>> m_ReplacedPointers;

        #endregion


        /// <summary>
        /// Reads nothing; scalar properties are filled by ReadProperties, cached ones on first
        /// getter access.
        /// </summary>
        internal MddServicePlusEdit(MddPersistentCache.IMddProperties mddProperties, ICoreObject controllerTarget)
            : base(mddProperties, controllerTarget)
        {
        }


        /// <summary>
        /// For <see cref="IMDDPlusServiceEdit.MaxNumberOfUnlinkedDB"/>
        /// </summary>
        public int MaxNumberOfUnlinkedDB { get; protected set; }

        /// <summary>
        /// For <see cref="IMDDPlusServiceEdit.CyclicInterruptResolution"/>
        /// </summary>
        public int CyclicInterruptResolution { get; protected set; }

        /// <summary>
        /// For <see cref="IMDDPlusServiceEdit.MaxLperBlock"/>
        /// </summary>
        public int MaxLperBlock { get; protected set; }

        /// <summary>
        /// For <see cref="IMDDPlusServiceEdit.LightWeightBinding"/>
        /// </summary>
        public bool LightWeightBinding { get; protected set; }

        /// <summary>
        /// For <see cref="IMDDPlusServiceEdit.BindingWithPassword"/>
        /// </summary>
        public bool BindingWithPassword { get; protected set; }

        /// <summary>
        /// For <see cref="IMDDPlusServiceEdit.BindingToSDCard"/>
        /// </summary>
        public bool BindingToSDCard { get; protected set; }

        /// <summary>
        /// For <see cref="IMDDPlusServiceEdit.IecplLowLatencyWorkingMemory"/>
        /// </summary>
        public int IecplLowLatencyWorkingMemory { get; protected set; }

        /// <summary>
        /// For <see cref="IMDDPlusServiceEdit.IecplLowLatencyCodeScalingFactor"/>
        /// </summary>
        public int IecplLowLatencyCodeScalingFactor { get; protected set; }

        /// <summary>
        /// For <see cref="IMDDPlusServiceEdit.IecplLowLatencyDataScalingFactor"/>
        /// </summary>
        public int IecplLowLatencyDataScalingFactor { get; protected set; }

        /// <summary>
        /// For <see cref="IMDDPlusServiceEdit.IecplBindingWithMultipleSerialNumbers"/>
        /// </summary>
        public int IecplBindingWithMultipleSerialNumbers { get; protected set; }


        /// <summary>
        /// For <see cref="IMDDPlusServiceEdit.DBnumberDynRange"/>
        /// </summary>
        public MDDMinMax DBnumberDynRange
        {
            get
            {
                // An empty range means not loaded yet; once filled it is reused until
                // ReadProperties resets it.
                if (m_DbNumberDynRange.IsEmpty)
                {
                    IRangeEntry<int> range;
                    if (TryGetMddProperty("IecplDBnumberDynRange", out range))
                    {
                        m_DbNumberDynRange = new MDDMinMax(range);
                    }
                    else
                    {
                        // Fallback when the lookup fails; it is stored in the cache field just
                        // like a range that was read.
                        m_DbNumberDynRange = new MDDMinMax(60000, 60999);
                    }
                }

                return m_DbNumberDynRange;
            }
        }

        /// <summary>
        /// For <see cref="IMDDPlusServiceEdit.ExcludeRangesForAutoNumberOfDBs"/>
        /// </summary>
        public List<int> ExcludeRangesForAutoNumberOfDBs
        {
            get
            {
                // Builds the list once and caches it; the false argument is the same for all three
                // exclude lists, unlike SDTList, which passes true.
                return m_ExcludeRangesForAutoNumberOfDBs ??
                       (m_ExcludeRangesForAutoNumberOfDBs = GetListFromRangeList("IecplExcludeRangesForAutoNumberOfDBs", false));
            }
        }

        /// <summary>
        /// For <see cref="IMDDPlusServiceEdit.ExcludeRangesForAutoNumberOfFBs"/>
        /// </summary>
        public List<int> ExcludeRangesForAutoNumberOfFBs
        {
            get
            {
                return m_ExcludeRangesForAutoNumberOfFBs ??
                       (m_ExcludeRangesForAutoNumberOfFBs = GetListFromRangeList("IecplExcludeRangesForAutoNumberOfFBs", false));
            }
        }

        /// <summary>
        /// For <see cref="IMDDPlusServiceEdit.ExcludeRangesForAutoNumberOfFCs"/>
        /// </summary>
        public List<int> ExcludeRangesForAutoNumberOfFCs
        {
            get
            {
                return m_ExcludeRangesForAutoNumberOfFCs ??
                       (m_ExcludeRangesForAutoNumberOfFCs = GetListFromRangeList("IecplExcludeRangesForAutoNumberOfFCs", false));
            }
        }

        /// <summary>
        /// For <see cref="IMDDPlusServiceEdit.SDTList"/>
        /// </summary>
        public List<int> SDTList
        {
            get
            {
                if (m_SDTList == null)
                {
                    // Built once per ReadProperties cycle; later calls return the same list
                    // instance.
                    m_SDTList = GetListFromRangeList("IecplSTDList", true);

                    // MDD properties should be returned in optimized format.
                    // We do not insist, but sort this List for sure.
                    m_SDTList.Sort();

                    // With the multi-core toggle off, block numbers 268 and 269 are taken out,
                    // e.g. [5, 268, 269, 300] becomes [5, 300]; removing entries keeps the list
                    // sorted.
                    if (!FeatureToggles.FeatureMultiCore.IsFeatureEnabled())
                    {
                        if (m_SDTList.Contains(268))
                        {
                            m_SDTList.Remove(268);
                        }

                        if (m_SDTList.Contains(269))
                        {
                            m_SDTList.Remove(269);
                        }
                    }
                }

                return m_SDTList;
            }
        }

        /// <summary>
        /// Returns true if the type is in the <see cref="SDTList"/>
        /// </summary>
        /// <param name="blockNo"></param>
        protected override bool IsSupportedSdt(int blockNo)
        {
            // BinarySearch needs the list sorted, which the SDTList getter ensures; a non-negative
            // index means found, e.g. 300 in [5, 300] gives index 1 and true, while 268 there
            // gives a negative index and false.
            return SDTList.BinarySearch(blockNo) >= 0;
        }

        /// <summary>
        /// For <see cref="IMDDPlusServiceEdit.NativeSlotsGlobal"/>
        /// </summary>
        public byte[] NativeSlotsGlobal
        {
            get
            {
                if (m_NativeSlotsGlobal == null)
                {
                    byte[] lst = GetByteListFromRangeList("IecplNativeSlotsGlobal", false);
                    // Only a list of exactly seven bytes is accepted; any other length, such as
                    // five bytes or an empty list, is replaced by the fixed default array, and the
                    // chosen array instance is returned on every later call.
                    m_NativeSlotsGlobal = (lst.Length == 7)
                        ? lst
                        : new byte[] { 0x10, 0, 0, 0x08, 0, 0, 0 };
                }

                return m_NativeSlotsGlobal;
            }
        }

        /// <summary>
        /// For <see cref="IMDDPlusServiceEdit.NativeSlotsLocal"/>
        /// </summary>
        public byte[] NativeSlotsLocal
        {
            get
            {
                if (m_NativeSlotsLocal == null)
                {
                    byte[] lst = GetByteListFromRangeList("IecplNativeSlotsLocal", false);
                    // Same seven-byte rule as NativeSlotsGlobal, with its own default.
                    m_NativeSlotsLocal = (lst.Length == 7)
                        ? lst
                        : new byte[] { 0x40, 0x20, 0x20, 0x20, 0x00, 0x00, 0x08 };
                }

                return m_NativeSlotsLocal;
            }
        }

        /// <summary>
        /// For <see cref="IMDDPlusServiceEdit.NativeSlotsParameter"/>
        /// </summary>
        public byte[] NativeSlotsParameter
        {
            get
            {
                if (m_NativeSlotsParameter == null)
                {
                    byte[] lst = GetByteListFromRangeList("IecplNativeSlotsParameter", false);
                    // Same seven-byte rule as the other slot arrays, with its own default.
                    m_NativeSlotsParameter = (lst.Length == 7)
                        ? lst
                        : new byte[] { 0x40, 0x40, 0x40, 0x40, 0x00, 0x20, 0x40 };
                }

                return m_NativeSlotsParameter;
            }
        }
        

        /// <summary>
        /// For <see cref="IMDDPlusServiceEdit.ReplacedPointerMin"/>
        /// </summary>
        public int ReplacedPointerMin
        {
            get
            {
                if (m_ReplacedPointers == null)
                {
                    // Attempts the lookup only while the cache is null, so a failed lookup that
                    // leaves it null is tried again on the next access.
                    TryGetMddProperty("IecplReplacedPointer", out m_ReplacedPointers);
                }

                // Only the first range entry counts; with no list the result is 0.
                return m_ReplacedPointers != null ? m_ReplacedPointers[0].MinValue : 0;
            }
        }

        /// <summary>
        /// For <see cref="IMDDPlusServiceEdit.ReplacedPointerMax"/>
        /// </summary>
        public int ReplacedPointerMax
        {
            get
            {
                if (m_ReplacedPointers == null)
                {
                    // Shares the cache with ReplacedPointerMin, so whichever getter runs first
                    // performs the lookup.
                    TryGetMddProperty("IecplReplacedPointer", out m_ReplacedPointers);
                }

                // Takes the upper bound of the same first entry, or 0 when there is no list.
                return m_ReplacedPointers != null ? m_ReplacedPointers[0].MaxValue : 0;
            }
        }


        /// <summary>
        /// <see cref="MDDServiceBase.ReadProperties"/>
        /// </summary>
        [SuppressMessage("ReSharper", "AccessToStaticMemberViaDerivedType")]
        public override void ReadProperties()
        {
            // Base properties are read before the caches here are cleared and refilled.
            base.ReadProperties();

            // Resets every lazy cache so each getter rereads the property set on its next call,
            // which keeps them in step with the values read below.
            m_DbNumberDynRange = new MDDMinMax();
            m_NativeSlotsGlobal = null;
            m_NativeSlotsLocal = null;
            m_NativeSlotsParameter = null;
            m_SDTList = null;
            m_ExcludeRangesForAutoNumberOfDBs = null;
            m_ExcludeRangesForAutoNumberOfFBs = null;
            m_ExcludeRangesForAutoNumberOfFCs = null;
            m_ReplacedPointers = null;

            // Each scalar falls back to the given value when the property is absent, e.g.
            // MaxNumberOfUnlinkedDB becomes 65536 and BindingToSDCard becomes true, the only
            // fallback of true in this method.
            CyclicInterruptResolution = GetMddPropertyOrDefault("IecplCyclicInterruptResolution", 0);
            MaxNumberOfUnlinkedDB = GetMddPropertyOrDefault("IecplMaxNumberOfUnlinkedDB", 65536);
            MaxDBCompleteLen = GetMddPropertyOrDefault("IecplMaxDBCompleteLen", 65535);
            // MaxLperBlock falls back to -1, the only negative fallback in this method.
            MaxLperBlock = GetMddPropertyOrDefault("IecplMaxLperBlock", -1);
            LightWeightBinding = GetMddPropertyOrDefault("IecplLwBinding", false);
            BindingWithPassword = GetMddPropertyOrDefault("IecplPwdBinding", false);
            BindingToSDCard = GetMddPropertyOrDefault("IecplBindingToSDCard", true);
            IecplLowLatencyWorkingMemory = GetMddPropertyOrDefault("IecplLowLatencyWorkingMemory", 0);
            IecplLowLatencyCodeScalingFactor = GetMddPropertyOrDefault("IecplLowLatencyCodeScalingFactor", 0);
            IecplLowLatencyDataScalingFactor = GetMddPropertyOrDefault("IecplLowLatencyDataScalingFactor", 0);
            // The fallback is passed as a byte literal, while the property stores an int.
            IecplBindingWithMultipleSerialNumbers = GetMddPropertyOrDefault("IecplBindingWithMultipleSerialNumbers", (byte)0x00);
        }
    }
}
