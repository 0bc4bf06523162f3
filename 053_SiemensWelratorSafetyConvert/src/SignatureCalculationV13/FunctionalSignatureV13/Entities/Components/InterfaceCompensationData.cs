/*
 * Immutable pair of an optional CRC byte delta and an optional compensation value; HasContent is
 * true only when both are set, so data built from (4, null) has no content.
 */
namespace Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Entities.Components
{
    internal class InterfaceCompensationData : IInterfaceCompensationData
    {
        public int? CrcByteDelta { get; }
        public uint? CompensationValue { get; }
        public bool HasContent => CrcByteDelta.HasValue && CompensationValue.HasValue;

        public InterfaceCompensationData(int? crcByteDelta, uint? compensationValue)
        {
            CrcByteDelta = crcByteDelta;
            CompensationValue = compensationValue;
        }
    }
}
