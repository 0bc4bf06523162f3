using Siemens.Welrator.Safety.Interface.SignatureService;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities.Components
{
    /// <summary>
    /// Data object for interface compensation data
    /// </summary>
    internal class InterfaceCompensationData : IInterfaceCompensationData
    {
        /// <summary>
        /// Offset of the CRC over the block the interface compensation is intended for
        /// </summary>
        public int? CrcByteDelta { get; }

        /// <summary>
        /// The actual compensation value which is the difference of the CRC of the block before and after the planned change to the block
        /// </summary>
        public uint? CompensationValue { get; }

        /// <summary>
        /// Content exists only when both the offset and the value are set.
        /// </summary>
        public bool HasContent => CrcByteDelta != null && CompensationValue != null;

        /// <summary>
        /// Creates new object containing interface compensation data for two blocks.
        /// </summary>
        /// <param name="crcByteDelta">The offset of the CRC.</param>
        /// <param name="compensationValue">The difference value of the CRC to the new version.</param>
        public InterfaceCompensationData(int? crcByteDelta, uint? compensationValue)
        {
            CrcByteDelta = crcByteDelta;
            CompensationValue = compensationValue;
        }
    }
}
