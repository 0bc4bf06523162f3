using System;
using Siemens.Welrator.Lang.IdentManager.DOL.DependencyAbstraction.Target.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOL.DependencyAbstraction.Unit.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.Lang.IdentManager.DOL.DependencyAbstraction
{
    /// <summary>
    /// Implements interface <see cref="IEamtzTagFeatureSet"/> to determine completions wizard feature lockout
    /// for ET 200 manually created non-standard tag tables independent of current PLC target
    /// </summary>
    internal sealed class TargetEamtzTagFeatureSetImpl : IEamtzTagFeatureSet
    {
        private readonly ITargetInfo m_Ti;
        private readonly IImUnitService m_UnitService;
        private readonly IMDDService m_MddService;

        internal TargetEamtzTagFeatureSetImpl(ITargetInfo ti, IImUnitService unitService, IMDDService mddService)
        {
            if (ti == null)
            {
                // Target info and unit service are required; the MDD service may be null and is
                // passed through to the range check unchanged.
                throw new ArgumentNullException("ti");
            }

            if (unitService == null)
            {
                throw new ArgumentNullException("unitService");
            }

            m_Ti = ti;
            m_UnitService = unitService;
            m_MddService = mddService;
        }

        /// <summary>
        /// Returns true if memory range is supported, otherwise false
        /// </summary>
        /// <param name="range"></param>
        /// <returns></returns>
        public bool SupportsRange(OperandRange range)
        {
            return m_Ti.IsOperandRangeSupported(range, m_MddService);
        }

        /// <summary>
        /// Returns true if memory size is supported, otherwise false
        /// </summary>
        /// <param name="width"></param>
        /// <returns></returns>
        public bool SupportsWidth(OperandWidth width)
        {
            // Classic PLCs reject 1-bit width; every other width is accepted, and every width is
            // accepted on other targets.
            return ((!m_Ti.IsClassicPLC) || (width != OperandWidth.OperandWidth1));
        }

        /// <summary>
        /// Returns true if tag access modifiers are supported, otherwise false
        /// </summary>
        public bool SupportsAccessModifiers
        {
            get
            {
                // Access modifiers are offered only on non-classic PLCs.
                return !m_Ti.IsClassicPLC;
            }
        }
    }
}
