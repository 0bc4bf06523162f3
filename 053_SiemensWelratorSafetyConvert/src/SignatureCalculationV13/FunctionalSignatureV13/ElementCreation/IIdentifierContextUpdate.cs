/*
 * Mutable identifier context: it resets, sets the current block, and updates or resets itself from
 * a LogicGroup element.
 */
namespace Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.ElementCreation
{
    internal interface IIdentifierContextUpdate : IIdentifierContext
    {
        void Reset();
        void UpdateBlock(IBlockInfoAccessor blockInfoAccessor);
        void UpdateWith(LogicGroup element);
        void ResetFrom(LogicGroup element);
    }
}
