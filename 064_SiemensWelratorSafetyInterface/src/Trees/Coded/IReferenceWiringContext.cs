/*
 * Pairs the source and destination interface values of a reference wiring.
 */
namespace Siemens.Welrator.Safety.Interface.Trees.Coded
{
    internal partial interface IReferenceWiringContext
    {
        IInterfaceValue ReferenceValueSource { get; }
        IInterfaceValue ReferenceValueDestination { get; }
    }
}
