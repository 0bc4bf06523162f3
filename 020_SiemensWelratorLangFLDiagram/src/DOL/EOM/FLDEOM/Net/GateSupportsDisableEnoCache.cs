/*
 * Caches, per gate name, whether a gate's ENO output may be deactivated on the configured target
 * and language. A target-wide feature check is fetched once. When it is false, or the name is
 * blank, the answer is false and no gate is looked up. For other names the gate library is
 * consulted once per lowercased name, and the result is kept for the life of the instance.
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

    internal class GateSupportsDisableEnoCache
    {
        #region Fields
        /// <summary>
        /// Holds the target-wide ENO deactivation answer once it has been asked for. While it is
        /// null, the feature set has not yet been queried.
        /// </summary>
        private bool? m_IsEnoDeactivationSupportedOnTarget;
        private readonly IFLGFeatureSet m_FlgFeatureSet;
        private readonly IFLDGateLib m_GateLib;
        private readonly VELVOTROInfo m_Target;
        private readonly ProgrammingLanguage m_Language;
        /// <summary>
        /// Built lazily. Entries include negative results, so a gate that can't be found is not
        /// looked up again.
        /// </summary>
        private IDictionary<string, bool> m_GateSupportsDisabledEno;
        #endregion

        #region Constructor
        public GateSupportsDisableEnoCache(IFLGFeatureSet flgFeatureSet, IFLDGateLib gateLib, VELVOTROInfo target, ProgrammingLanguage language)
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

        #region Methods
        private bool IsDisabledENOSupportedOnTarget()
        {
            if (!m_IsEnoDeactivationSupportedOnTarget.HasValue)
            {
                m_IsEnoDeactivationSupportedOnTarget = m_FlgFeatureSet.IsEnoDeactivationSupported();
            }
            return m_IsEnoDeactivationSupportedOnTarget.Value;
        }

        private IDictionary<string, bool> GetOrCreateGateSupportsDisabledEnoDict()
        {
            if (m_GateSupportsDisabledEno == null)
            {
                m_GateSupportsDisabledEno = new System.Collections.Generic.Dictionary<string, bool>();
            }
            return m_GateSupportsDisabledEno;
        }

        /// <summary>
        /// The gate is asked only if it is found and maps to an FLD target other than None. In
        /// every other case, the false that the missed TryGetValue left in retval is what gets
        /// cached. Because keys are lowercased, "Gate1" later answers "gate1" from the cache.
        /// </summary>
        public bool IsDisabledENOSupportedByGateAndTarget(string gateName)
        {
            bool retval = string.IsNullOrWhiteSpace(gateName) == false // Issue SWPBSTABLEVORTEX-8388: this method is also called for elements without a name. So we must be able to handle this case.
                && IsDisabledENOSupportedOnTarget();
            if (retval == false)
            {
                return false;
            }
            var dict = GetOrCreateGateSupportsDisabledEnoDict();
            if (!dict.TryGetValue(gateName.ToLowerInvariant(), out retval))
            {
                var gate = m_GateLib.Get(gateName);
                FLDTarget flgTarget;
                if (gate != null && gate.TryGetFLDTarget(m_Target, out flgTarget) && flgTarget != FLDTarget.None)
                {
                    retval = gate.IsEnoDeactivationSupported(flgTarget, m_Language);
                }
                dict.Add(gateName.ToLowerInvariant(), retval);
            }
            return retval;
        }
        #endregion Methods
    }
}
