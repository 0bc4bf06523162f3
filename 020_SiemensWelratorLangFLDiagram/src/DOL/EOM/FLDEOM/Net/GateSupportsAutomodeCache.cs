/*
 * Answers, per gate name, whether automatic mode is supported for a gate on the configured target
 * and language, and caches each answer. A target-wide feature check runs once and, when false,
 * ends every lookup with false. Otherwise the gate is fetched from the gate library, mapped to its
 * FLD target and asked directly. Answers are stored under the lowercased name, so lookups ignore
 * case.
 */
namespace Siemens.Welrator.Lang.FLDiagram.DOL.EOM.FLDEOM.Net
{
    using Siemens.Automation.Basics.Collections.Generic;
    using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
    using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
    using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.GateInterface;
    using Siemens.Welrator.PlcLanguages.BlockLogic;
    using Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram.PartLibProxy;
    using System;
    using System.Collections.Generic;

    internal class GateSupportsAutomodeCache : IGateSupportsAutomode
    {
        #region Fields
        /// <summary>
        /// Null until the first lookup with a usable name. After that it holds the feature-set
        /// answer for the rest of the instance's life.
        /// </summary>
        private bool? m_IsAutomodeSupportedOnTarget;
        private readonly IFLGFeatureSet m_FlgFeatureSet;
        private readonly IFLDGateLib m_GateLib;
        private readonly VELVOTROInfo m_Target;
        private readonly ProgrammingLanguage m_Language;
        /// <summary>
        /// Created on first use by GetOrCreateGateSupportsAutomodeDict. Keys are gate names
        /// lowercased with the invariant culture.
        /// </summary>
        private IDictionary<string, bool> m_GateSupportsAutomode;
        #endregion

        #region Constructor
        public GateSupportsAutomodeCache(IFLGFeatureSet flgFeatureSet, IFLDGateLib gateLib, VELVOTROInfo target, ProgrammingLanguage language)
        {
            if (flgFeatureSet == null) { throw new ArgumentNullException(nameof(flgFeatureSet)); }
            if (gateLib == null) { throw new ArgumentNullException(nameof(gateLib)); }
            if (target == null) { throw new ArgumentNullException(nameof(target)); }
            m_FlgFeatureSet = flgFeatureSet;
            m_GateLib = gateLib;
            m_Target = target;
            m_Language = language;
        }
        #endregion

        #region IGateSupportsAutomode interface
        private bool IsAutomodeSupportedOnTarget()
        {
            if (!m_IsAutomodeSupportedOnTarget.HasValue)
            {
                m_IsAutomodeSupportedOnTarget = m_FlgFeatureSet.IsAutoModeSupported();
            }
            return m_IsAutomodeSupportedOnTarget.Value;
        }

        private IDictionary<string, bool> GetOrCreateGateSupportsAutomodeDict()
        {
            if (m_GateSupportsAutomode == null)
            {
                m_GateSupportsAutomode = new System.Collections.Generic.Dictionary<string, bool>();
            }
            return m_GateSupportsAutomode;
        }

        /// <summary>
        /// Blank or null names, and targets without automode, return false without touching the
        /// cache. On a miss, TryGetValue leaves retval false, so an unknown gate, a failed target
        /// mapping or FLDTarget.None is cached as false. For example, asking for "Gate1" and then
        /// "GATE1" queries the library only once.
        /// </summary>
        public bool GateSupportsAutomode(string gateName)
        {
            bool retval = string.IsNullOrWhiteSpace(gateName) == false // Issue SWPBSTABLEVORTEX-8388: this method is also called for elements without a name. So we must be able to handle this case.
                && IsAutomodeSupportedOnTarget();
            if (retval == false)
            {
                return false;
            }
            var dict = GetOrCreateGateSupportsAutomodeDict();
            if (!dict.TryGetValue(gateName.ToLowerInvariant(), out retval))
            {
                IFLDGate gate = m_GateLib.Get(gateName);
                FLDTarget flgTarget;
                if (gate != null && gate.TryGetFLDTarget(m_Target, out flgTarget) &&
                    flgTarget != FLDTarget.None)
                {
                    retval = gate.IsAutoModeSupported(flgTarget, m_Language);
                }
                dict.Add(gateName.ToLowerInvariant(), retval);
            }
            return retval;
        }
        #endregion IGateSupportsAutomode interface
    }
}
