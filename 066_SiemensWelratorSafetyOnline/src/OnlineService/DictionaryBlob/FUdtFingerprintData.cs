namespace Siemens.Welrator.Safety.Online.OnlineService.DictionaryBlob
{
    /// <summary>
    /// This class is a representation of the fingerprint of FUdt.
    /// </summary>
    internal class FUdtFingerprintData : IFUdtFingerprintData
    {
        /// <summary>
        /// public id of the FCompliant attribute which is used in the declaration section of the online UDT
        /// </summary>
        public string FCompliantAttributId
        {
            // This is the same constant for every instance; only IsFCompliant differs between UDT
            // fingerprints.
            get { return FingerprintConstants.FCompliantAttributeName; }
        }

        /// <summary>
        /// Gets a boolean which represents if the UDT instance is failsafe compliant
        /// </summary>
        public bool IsFCompliant { get; }

        /// <summary>
        /// Creates a new instance of a <see cref="FUdtFingerprintData"/>
        /// </summary>
        /// <param name="isFCompliant">Indicates whether the object is failsafe compliant</param>
        public FUdtFingerprintData(bool isFCompliant)
        {
            // This flag is the whole fingerprint of a UDT. FPlcEntityProvider writes it to the
            // online object's IsFailsafeCompliant.
            IsFCompliant = isFCompliant;
        }
    }
}
