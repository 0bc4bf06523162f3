namespace Siemens.Welrator.Safety.OpcUa.Base
{
    /// <summary>
    /// Data representation of a row in the IProviderObjectMapping table.
    /// Defines how the PROVIDER and/or CONSUMER block are using variables regarding the SafetyProvider mapping interface.
    /// </summary>
    public interface IProviderObjectMapping
    {
        /// <summary>
        /// Has properties tell whether a mapping is set for the corresponding entry.
        /// </summary>
        bool HasSafetyProviderId { get; }

        bool HasSafetyBaseId { get; }

        bool HasSafetyData { get; }

        bool HasNonSafetyData { get; }

        bool HasInputSignals { get; }

        bool HasOutputSignals { get; }

        string SafetyData                   { get; set; }

        string NonSafetyData                { get; set; }

        string InputSignals                 { get; set; }

        string OutputSignals                { get; set; }

        string SafetyProviderId     { get; set; }

        string SafetyBaseId         { get; set; }

        /// <summary>
        /// Try methods return false and give no usable mapping when the entry is not mapped.
        /// </summary>
        bool TryGetSafetyData(out string mapping);

        bool TryGetNonSafetyData(out string mapping);

        bool TryGetInputSignals(out string mapping);

        bool TryGetOutputSignals(out string mapping);

        bool TryGetSafetyProviderIdMapping(out string mapping);

        bool TryGetSafetyBaseIdMapping(out string mapping);
    }
}
