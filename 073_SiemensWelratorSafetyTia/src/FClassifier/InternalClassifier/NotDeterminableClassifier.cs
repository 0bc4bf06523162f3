/*
 * Supplies a classifier that inherits every IsInDomain overload unchanged from
 * InternalClassifierBase.
 */
namespace Siemens.Welrator.Safety.Tia.FClassifier.InternalClassifier
{
    /// <summary>
    /// Overrides nothing, so null subjects yield TriggersStackDump and all others NotDetermineable.
    /// </summary>
    internal class NotDeterminableClassifier : InternalClassifierBase
    {
    }
}
