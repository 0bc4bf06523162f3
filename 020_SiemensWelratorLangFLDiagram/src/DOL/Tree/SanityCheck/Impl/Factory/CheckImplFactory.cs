/*
 * Creates the per-gate node checks of the tree sanity check. Every getter builds a fresh check
 * object that is handed the one dependency given to the factory, so checks share no state through
 * the factory itself. The caller decides which check applies to which gate. The getters are
 * explicit interface members, reachable only through an ICheckImplFactory reference and not
 * through a CheckImplFactory variable.
 */
using System;
using Siemens.Welrator.Lang.FLDiagram.DOL.Tree.SanityCheck.Impl.Interfaces;
using Siemens.Welrator.Lang.FLDiagram.DOL.Tree.SanityCheck.Impl.NodeChecks;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Tree.SanityCheck.Impl.Factory
{
    internal class CheckImplFactory : ICheckImplFactory
    {
        /// <summary>
        /// Passed to every check this factory creates, and non-null from construction on.
        /// </summary>
        private readonly ISanityCheckImplDependeny m_Dependency;

        /// <summary>
        /// Rejecting null here means no check is ever built without its dependency.
        /// </summary>
        public CheckImplFactory(ISanityCheckImplDependeny dependency)
        {
            if (dependency == null)
            {
                throw new ArgumentNullException(nameof(dependency));
            }

            m_Dependency = dependency;
        }

        /// <summary>
        /// BaseCheck is returned as a usable check of its own. Checks such as RangeGateCheck and
        /// TabGateCheck derive from it and override CheckInternal.
        /// </summary>
        INodeCheck ICheckImplFactory.GetBaseCheck()
        {
            return new BaseCheck(m_Dependency);
        }

        INodeCheck ICheckImplFactory.GetBinaryGateCheck()
        {
            return new BinaryGateCheck(m_Dependency);
        }

        /// <summary>
        /// The check built here rejects every node it is given.
        /// </summary>
        INodeCheck ICheckImplFactory.GetUndefGateCheck()
        {
            return new UndefGateCheck(m_Dependency);
        }

        INodeCheck ICheckImplFactory.GetTriggerBoxGateCheck()
        {
            return new TriggerBoxGateCheck(m_Dependency);
        }

        INodeCheck ICheckImplFactory.GetOpenbranchGateCheck()
        {
            return new OpenbranchGateCheck(m_Dependency);
        }

        INodeCheck ICheckImplFactory.GetCoilGateCheck()
        {
            return new CoilGateCheck(m_Dependency);
        }

        INodeCheck ICheckImplFactory.GetCounterCoilGateCheck()
        {
            return new CounterCoilGateCheck(m_Dependency);
        }

        INodeCheck ICheckImplFactory.GetJumpGateCheck()
        {
            return new JumpGateCheck(m_Dependency);
        }

        INodeCheck ICheckImplFactory.GetContactGateCheck()
        {
            return new ContactGateCheck(m_Dependency);
        }

        INodeCheck ICheckImplFactory.GetSuperCoilGateCheck()
        {
            return new SuperCoilGateCheck(m_Dependency);
        }

        INodeCheck ICheckImplFactory.GetCounterGateCheck()
        {
            return new CounterGateCheck(m_Dependency);
        }

        INodeCheck ICheckImplFactory.GetMoveGateCheck()
        {
            return new MoveGateCheck(m_Dependency);
        }

        INodeCheck ICheckImplFactory.GetFlipFlopGateCheck()
        {
            return new FlipFlopGateCheck(m_Dependency);
        }

        /// <summary>
        /// Despite the plural name, this and the other Get...Checks members each return a single
        /// new check object.
        /// </summary>
        INodeCheck ICheckImplFactory.GetLogicGateChecks()
        {
            return new LogicGateCheck(m_Dependency);
        }

        INodeCheck ICheckImplFactory.GetTabOperandGateChecks()
        {
            return new TabOperandGateCheck(m_Dependency);
        }

        INodeCheck ICheckImplFactory.GetTabOpenbranchGateChecks()
        {
            return new TabOpenbranchGateCheck(m_Dependency);
        }

        INodeCheck ICheckImplFactory.GetTabGateChecks()
        {
            return new TabGateCheck(m_Dependency);
        }

        INodeCheck ICheckImplFactory.GetNopGateCheck()
        {
            return new NopGateCheck(m_Dependency);
        }

        INodeCheck ICheckImplFactory.GetCallBoxGateChecks()
        {
            return new CallBoxGateChecks(m_Dependency);
        }

        INodeCheck ICheckImplFactory.GetMidlineSuperCoilGateCheck()
        {
            return new MidlineSuperCoilGateCheck(m_Dependency);
        }

        INodeCheck ICheckImplFactory.GetAGateCheck()
        {
            return new AGateCheck(m_Dependency);
        }

        /// <summary>
        /// The range check accepts only nodes with exactly three sons.
        /// </summary>
        INodeCheck ICheckImplFactory.GetRangeGateCheck()
        {
            return new RangeGateCheck(m_Dependency);
        }

        INodeCheck ICheckImplFactory.GetCompareGateCheck()
        {
            return new CompareGateCheck(m_Dependency);
        }

        INodeCheck ICheckImplFactory.GetTriggerContactGateCheck()
        {
            return new TriggerContactGateCheck(m_Dependency);
        }

        INodeCheck ICheckImplFactory.GetConcatGateCheck()
        {
            return new ConcatGateCheck(m_Dependency);
        }

        INodeCheck ICheckImplFactory.GetVariantContact2OperandGateCheck()
        {
            return new VariantContact2OperandGateCheck(m_Dependency);
        }

        INodeCheck ICheckImplFactory.GetIECCounterGateCheck()
        {
            return new IECCounterGateCheck(m_Dependency);
        }

        INodeCheck ICheckImplFactory.GetPolymorphicCallBoxGateCheck()
        {
            return new PolymorphicCallBoxGateCheck(m_Dependency);
        }

        /// <summary>
        /// Returns PolymorphicNoENOCallBoxGate as an INodeCheck, so that class implements the
        /// interface like the other checks.
        /// </summary>
        INodeCheck ICheckImplFactory.GetPolymorphicNoENOCallBoxGate()
        {
            return new PolymorphicNoENOCallBoxGate(m_Dependency);
        }
    }
}
