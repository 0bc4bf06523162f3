using System;

using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.GateInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.PlusGenerator;
using Siemens.Welrator.Lang.FLDiagram.DOL.CompilerSettings;
using Siemens.Welrator.Lang.FLDiagram.DOL.ClassicGenerator;
using Siemens.Welrator.Lang.FLDiagram.DOL.FldPartsVector;
using Siemens.Welrator.Lang.FLDiagram.DOL.Tree.SanityCheck.Impl.Interfaces;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Gates.CoilGates
{
    /// <summary>
    /// The CoilGate implements the access to all the parts to do code generation and
    /// source code checks. It direct includes parts from another namespace.
    /// <strong>
    /// Any modification of this content may lead to an unusable tool. Change only with
    /// coordination of your team leader.
    /// </strong>
    /// The Design environment includes gates and parts in a strict order. Please don't alter
    /// this order, because otherwise the order in the opened legacy project is changed or
    /// dissolved.
    /// </summary>
    internal class CounterCoilGate : CoilBaseGate
    {
        public CounterCoilGate(IFLDFamily family, GateTypeInternal type) : base(family, type)
        {
            this.WireSelector = new WireSelectorPartAndReferenceWire(family.Type);
        }

        #region ache-ACC/Coilgenerator/BaseGenerator Members

        /// <summary>
        /// Unlike the plain coil, no wire reference is assigned here, so the counter coil gets no
        /// debug reference from this step.
        /// </summary>
        protected override void ParseBody(IFLDNode current, IFLDPlusFragment frag)
        {
            IFLDPartConnection parentConnection;
            // The connection is not checked; a missing pin passes null to the generator.
            current.Part.AccessHelper.TryGetConnection(this.PlusCompilePin(), out parentConnection);

            // Only the counter operand is emitted; the preceding logic is produced by the base
            // generator.
            PlusGenerator.PlusGenerator.CounterCoilOperandOnly(parentConnection, frag);
        }

        #endregion // ache-ACC/Coilgenerator/BaseGenerator Members

        #region ICheckGeneratorProvider Member

        /// <summary>
        /// Gets the implementation of the SanityCheck for that node.
        /// </summary>
        /// <param name="factory">The factory to use.</param>
        /// <returns>The implementation of the SanityCheck otherwise null.</returns>
        public override INodeCheck GetSanityCheckForNode(ICheckImplFactory factory)
        {
            if (factory == null)
                throw new ArgumentNullException("factory");

            // The counter coil uses its own check routine, separate from the plain coil check.
            return factory.GetCounterCoilGateCheck();
        }
        #endregion
    }
}
