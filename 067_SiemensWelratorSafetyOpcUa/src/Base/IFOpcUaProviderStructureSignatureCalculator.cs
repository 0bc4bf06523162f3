using global::OpcUa.Itf.Interfaces.PublicDomainObjects;
using System.Collections.Generic;

namespace Siemens.Welrator.Safety.OpcUa.Base
{
    /// <summary>
    /// Computes the structure signature from the identifier, version and either field types or
    /// their numeric IDs.
    /// </summary>
    public interface IFOpcUaProviderStructureSignatureCalculator
    {
        uint Calculate(string structureIdentifier, ushort structureSignatureVersion, IEnumerable<OpcUaStructuredDataType> fields);

        /// <summary>
        /// This overload also returns the byte array the signature was computed over.
        /// </summary>
        uint Calculate(string structureIdentifier, ushort structureSignatureVersion, IEnumerable<uint> numericIds, out byte[] outArray);
    }
}
