/*
 * Declares the mutable state of a coded propagation calculation: a block signature value read
 * through BlockSignatureValue and a cluster flag read through ClusterIsOpen, changed only through
 * separate start, invalidate, open, close, add, multiply and reset operations.
 */
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram;
using Siemens.Welrator.Safety.Interface.Trees.Coded;
using Siemens.Welrator.Safety.Interface.TreeBuilder.Nodes;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.ProtectionSignature
{
    internal interface ICodedPropagationCalculationState
    {
        int BlockSignatureValue { get; }
        void StartBlock();
        void InvalidateBlockSignature();
        void SetClusterOpen();
        void AddClusterClosed();
        void MultiplyClusterOnBlock();
        void AddSimplePropagation();
        void ResetClusterSignatureValue();
        bool ClusterIsOpen { get; }
        void MultiplyBasicBlock();
    }
}
