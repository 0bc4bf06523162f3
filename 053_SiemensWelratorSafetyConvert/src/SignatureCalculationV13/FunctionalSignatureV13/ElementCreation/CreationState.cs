/*
 * Stages of building the element tree, from Uninitialized through program, runtime group and FOB
 * additions to Resolved.
 */
namespace Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.ElementCreation
{
    internal enum CreationState
    {
        Uninitialized,
        FProgramInitialized,
        RuntimegroupAdded,
        FobAdded,
        Resolved
    }
}
