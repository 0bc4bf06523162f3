namespace Siemens.Welrator.PlcLanguages.FingerprintService.DataStoreAbstraction
{
    using Siemens.Welrator.Lang.Toolbox.Tia.ExpandoAttributeSets.DataAccess;

    /// <summary>
    /// DTO object with fields to be serialized/deserialized into different serialization results than the raw serialization result.
    /// </summary>
    internal interface IExpandoAttributeSetDto : IIndividualItemDto
    {
        /// <summary>
        /// Gets an identification number uniquely representing the block.
        /// We need this for serialization because:
        /// 1. Comparison, because we have no type identification in the fingerprint service.
        /// 2. Serialization.
        /// </summary>
        ulong ObjectIdentification { get; }
    }
}
