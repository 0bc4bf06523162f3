using System;

using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.GateInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.PlusGenerator;
using Siemens.Welrator.Lang.FLDiagram.DOL.CompilerSettings;
using Siemens.Welrator.Lang.FLDiagram.DOL.ClassicGenerator;
using Siemens.Welrator.Lang.FLDiagram.DOL.FldPartsVector;
using Siemens.Welrator.Lang.FLDiagram.DOL.Tree.SanityCheck.Impl.Interfaces;
using Siemens.Welrator.Lang.FLDiagram.DOL.PlusGenerator.Extension;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Gates.CoilGates
{
    /// <summary>
    /// The JmpGate implements the access to all the parts to do code generation and source
    /// code checks. It direct includes parts from another namespace.
    /// <strong>
    /// Any modification of this content may lead to an unusable tool. Change only with
    /// coordination of your team leader.
    /// </strong>
    /// The Design environment includes gates and parts in a strict order. Please don't alter
    /// this order, because otherwise the order in the opened legacy project is changed or
    /// dissolved.
    /// </summary>
    internal class JumpGate : MustBeLastCoil, IFLDJumpGate
    {
        #region lifetime services

        /// <summary>
        /// Initializes a new instance of the <see cref="JumpGate" /> class.
        /// </summary>
        /// <param name="family">The family of the gate.</param>
        /// <param name="type">The type of the gate.</param>
        public JumpGate(IFLDFamily family, GateTypeInternal type) : base(family, type)
        {
            // Jumps use the same part-and-reference wire selection as the coils.
            this.WireSelector = new WireSelectorPartAndReferenceWire(family.Type);
        }
        #endregion //lifetime services

        #region code generation implementation of IFLDJumpGate

        /// <summary>
        /// All sons count, so a jump with size 3 reports 3 sons, unlike the counter gate, which
        /// subtracts its fixed pins.
        /// </summary>
        public override int NumberOfSons(int size, IFLDPartAttributes partAttributes)
        {
            return size;
        }

        /// <summary>
        /// Empty sons are permitted in plus code generation for jumps.
        /// </summary>
        public override bool AllowedNopSonsForPlus()
        {
            return true;
        }

        #endregion // code generation implementation of IFLDJumpGate

        #region ache-ACC/Coilgenerator/BaseGenerator Members

        /// <summary>
        /// The label reference is stored on the wire before the jump is emitted so debug info can
        /// resolve it independently of the plus output.
        /// </summary>
        protected override void ParseBody(IFLDNode current, IFLDPlusFragment frag)
        {
            IFLDPartConnection parentConnection;
            current.Part.AccessHelper.TryGetConnection(this.PlusCompilePin(), out parentConnection);
            if (parentConnection.Wire != null)
            {
                // Assign reference here for debug generation - this is independent of the plus generation
                IPlusGeneratorWireData wireData = parentConnection.Wire.PlusGeneratorWireData();
                // A reference already placed on the wire is kept; the tree reference only fills a
                // missing one.
                if (wireData.Reference == null && current.TreeReference != null)
                    wireData.Reference = current.TreeReference.FLDRef;
            }

            // Only the jump to the label is emitted here; the condition is produced by the base
            // generator.
            PlusGenerator.PlusGenerator.JumpLabelOnly(parentConnection, frag);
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
            // A null factory is rejected up front rather than failing inside the lookup.
            if (factory == null)
                throw new ArgumentNullException("factory");

            return factory.GetJumpGateCheck();
        }
        #endregion
    }
}
