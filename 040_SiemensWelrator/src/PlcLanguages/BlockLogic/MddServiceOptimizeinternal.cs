/*
 * Holds the classic and plus optimize property readers. The classic one adds nothing to the
 * optimize base. The plus one reads four integer values eagerly in ReadProperties and loads three
 * range-list values lazily: each is filled from its MDD entry on first access and then cached.
 * ReadProperties clears those caches, so the next access after a re-read loads fresh data instead
 * of returning data from an earlier read.
 */
using System.Collections.Generic;
using Siemens.Welrator.PlcLanguages.BlockLogic.MddPersistentCache;
using Siemens.Welrator.Hwcn;
using Siemens.Welrator.Hwcn.Meta;
using MoM = Siemens.Welrator.HwConfiguration.Messages;
using OptimizeContract;
using Siemens.Welrator.Lang.Block.Compiler.Internal;
using Siemens.Welrator.Lang.BlockHandling.Common;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Lang.BlockHandling.Interfaces;
using Siemens.Welrator.Lang.Infrastructure;
using Siemens.Welrator.Lang.Types.Interfaces;
using Siemens.Welrator.PlcLanguages.BlockLogic.ApplicationServices;
using TieUtility;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// Provides Classic Optimize related properties from MddService (mod8)
    /// </summary>
    internal class MddServiceClassicOptimize : MddServiceOptimize, IMDDClassicServiceOptimize
    {
        /// <summary>
        /// The class only passes the properties through its constructor, so it exposes exactly what
        /// the optimize base reads.
        /// </summary>
        internal MddServiceClassicOptimize(IMddProperties mddProperties) : base(mddProperties) { }
    }

    /// <summary>
    /// Provides Plus Optimize related properties from MddService (mod8)
    /// </summary>
    internal class MddServicePlusOptimize : MddServiceOptimize, IMDDPlusServiceOptimize
    {
        #region Private data
        /// <summary>
        /// These cache fields stay null until their getter first runs, or after ReadProperties
        /// clears them.
        /// </summary>
        private byte[] m_FastAccessLocalSlots;
        private List<int> m_FastAccessBlockPointer;
        private List<int> m_FastAccessLocalPointer;
        #endregion
        #region Properties
        public int FastAccessInputs { get; protected set; }
        public int FastAccessOutputs { get; protected set; }
        public int FastAccessMemory { get; protected set; }
        public int OptiInfoVersion { get; protected set; }

        #endregion
        internal MddServicePlusOptimize(IMddProperties mddProperties) : base(mddProperties) { }
        /// <summary>
        /// Handles MDD properies
        /// </summary>
        public byte[] FastAccessLocalSlots
        {
            get
            {
                if (m_FastAccessLocalSlots == null)
                {
                    var localSlotDefaults = GetByteListFromRangeList("IecplFastAccessLocalSlots", false);
                    // Any length other than exactly 6 is replaced, not padded. For example, a
                    // range list that yields 4 bytes makes the getter return six zero bytes, and
                    // that zeroed array is then cached like a real value.
                    m_FastAccessLocalSlots = 6 == localSlotDefaults.Length ? localSlotDefaults : new byte[6];
                }
                return m_FastAccessLocalSlots;
            }
        }
        public List<int> FastAccessBlockPointer
        {
            get
            {
                // Uses the ?? assignment form. If the helper ever returns null, the field stays
                // null and the lookup is repeated on every access.
                return m_FastAccessBlockPointer ?? (m_FastAccessBlockPointer = GetListFromRangeList("IecplFastAccessBlockPointer", false));
            }
        }
        public List<int> FastAccessLocalPointer
        {
            get
            {
                return m_FastAccessLocalPointer ?? (m_FastAccessLocalPointer = GetListFromRangeList("IecplFastAccessLocalPointer", false));
            }
        }
        public override void ReadProperties()
        {
            base.ReadProperties();
            // The three caches are cleared after the base reading, so the lazy getters load again
            // from the current entries on their next access.
            m_FastAccessLocalSlots = null;
            m_FastAccessBlockPointer = null;
            m_FastAccessLocalPointer = null;
            FastAccessInputs = GetMddPropertyOrDefault<int>("IecplFastAccessInputs", 0);
            FastAccessOutputs = GetMddPropertyOrDefault<int>("IecplFastAccessOutputs", 0);
            // The property name FastAccessMemory is read from the key IecplFastAccessM, so the two
            // names do not match.
            FastAccessMemory = GetMddPropertyOrDefault<int>("IecplFastAccessM", 0);
            OptiInfoVersion = GetMddPropertyOrDefault<int>("IecplOptiInfoVersion", 0);
        }
    }
}
