/*
 * A contact gate that builds generic templated part attributes from the net and supplies the
 * factory's two-operand variant contact check when the sanity check runs. Unlike the one-operand
 * gate, it sets no source type name or pin mapping of its own.
 */
using System;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.GateInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.Tree.SanityCheck.Impl.Interfaces;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Gates.VariantGates
{
    /// <summary>
    /// Variant contact gate with two operands.
    /// </summary>
    internal class VariantContact2OperandGate : VariantContactBaseGate
    {
        public VariantContact2OperandGate(IFLDFamily family, GateTypeInternal type)
            : base(family, type)
        {
        }

        public override IFLDPartAttributes NewPartAttributes(IFLDNet net, int partUID)
        {
            return GetNewGenericTemplatedPartAttributes(net);
        }

        /// <summary>
        /// A null factory is rejected with ArgumentNullException; otherwise the dedicated
        /// two-operand check is returned.
        /// </summary>
        public override INodeCheck GetSanityCheckForNode(ICheckImplFactory factory)
        {
            if (factory == null)
            {
                throw new ArgumentNullException("factory");
            }
            return factory.GetVariantContact2OperandGateCheck();
        }
    }//class
}//namespace
