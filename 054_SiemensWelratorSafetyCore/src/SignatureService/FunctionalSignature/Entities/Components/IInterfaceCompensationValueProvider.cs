namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities.Components
{
    internal interface IInterfaceCompensationValueProvider
    {
        /// <summary>
        /// Try to retrieve interface compensation value based on the element identifier.<br/>
        /// If no interface compensation value exists for the specified identifier, then <code>false</code> is returned.
        /// </summary>
        /// <param name="blockIdentifier">Block identifier.<br/>
        /// E.g.: for a FB it can be <code>#FBInstance</code>, for a F_DB by FailSafeInterface#2.3#F_DB
        /// </param>
        /// <param name="compensationData">Found compensation data. <code>Null</code> if no value was found</param>
        /// <returns><code>True</code> if the compensation data is found, otherwise <code>false</code> is returned.</returns>
        bool TryGetCompensationData(string blockIdentifier, out IInterfaceCompensationData compensationData);
    }

    /// <summary>
    /// Interface compensation data of a FailSafe block.
    /// </summary>
    internal interface IInterfaceCompensationData
    {
        /// <summary>
        /// Delta byte value that need to be considered when generating the string for the Crc32 table.
        /// </summary>
        int? CrcByteDelta { get; }

        /// <summary>
        /// Value that need to be added after the interface has been serialized to be equal to the expected generation.
        /// To be equal to the FV code, for the F_DB interface, the sum of the real addresses start at 0x00000000, not 0x80000000.
        /// </summary>
        uint? CompensationValue { get; }

        /// <summary>
        /// Gets the boolean value if the interface compensation data has content or not.
        /// </summary>
        bool HasContent { get; }
    }

}
