using OpcUa.Itf.Interfaces.PublicDomainObjects;
using Siemens.Welrator.OpcUa.Base.Types;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace Siemens.Welrator.Safety.OpcUa.Base
{
    public class FOpcUaProviderStructureSignatureCalculator : IFOpcUaProviderStructureSignatureCalculator
    {
        /// <inheritdoc />
        public uint Calculate(string structureIdentifier, ushort structureSignatureVersion,
            IEnumerable<OpcUaStructuredDataType> fields)
        {
            // Only flat scalar fields with numeric runtime type IDs can be signed. Anything else
            // returns 0, meaning "no signature".
            if (fields == null || fields.Any(f =>
                    f.IsArray || f.IsStruct || f.RuntimeTypeId == null ||
                    f.RuntimeTypeId.IdType != NodeId.IdentifierType.Numeric))
            {
                return 0;
            }

            return Calculate(structureIdentifier, structureSignatureVersion,
                fields.Select(f => (uint) f.RuntimeTypeId.Value), out _);
        }

        /// <inheritdoc />
        public uint Calculate(string structureIdentifier, ushort structureSignatureVersion,
            IEnumerable<uint> numericIds, out byte[] outArray)
        {
            outArray = null;
            // An empty identifier, no IDs or an unknown version also yields 0. A real CRC can't be
            // 0, so 0 always means "not computed".
            if (string.IsNullOrEmpty(structureIdentifier) || numericIds == null || numericIds.Count() == 0 ||
                // currently only version 1 structure signature calculation is supported
                structureSignatureVersion != 1)
            {
                return 0;
            }

            using (var memStream = new MemoryStream())
            {
                using (BinaryWriter binWriter = new BinaryWriter(memStream))
                {
                    // The identifier's raw UTF-8 bytes are written with no length prefix; the
                    // version takes 2 bytes and each ID 4 bytes, little-endian. For example, "AB",
                    // version 1 and one ID give 2+2+4 = 8 bytes.
                    binWriter.Write(Encoding.UTF8.GetBytes(structureIdentifier));
                    binWriter.Write(structureSignatureVersion);
                    foreach (var numericId in numericIds)
                    {
                        binWriter.Write(numericId);
                    }

                    // ToArray runs before the writer is disposed, so the copy stays valid after
                    // the stream closes.
                    outArray = memStream.ToArray();
                }
            }

            // The signature uses the backward CRC over the serialized bytes and must not be
            // swapped for the forward variant.
            return FOpcUaCrcCalculator.CRC32_Backward(outArray);
        }
    }
}
