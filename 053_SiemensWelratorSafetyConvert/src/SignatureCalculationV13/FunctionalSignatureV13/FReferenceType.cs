using System;

namespace Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13
{
    /// <summary>
    /// Identifies the kind of reference type.
    /// </summary>
    public enum FReferenceType { NoRef, Ref2Signature, Ref2LocalRef, Ref2SLocalSignature, Ref2GlobalRef, Ref2GlobalSig,
        /// <summary>The kinds of edge the V13 tree's graph shows (060's DotVisualizer).</summary>
        FBCall, Include, FCCall, Impact, Parent, Use }
}
