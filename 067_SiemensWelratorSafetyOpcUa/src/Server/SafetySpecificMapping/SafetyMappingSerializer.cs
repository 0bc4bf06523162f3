using System;
using System.Linq;
using System.Xml;
using System.Xml.Schema;
using Siemens.Automation.Basics.FileService;
using Siemens.Welrator.OpcUa.Base.Types;
using Siemens.Welrator.Safety.OpcUa.Base;
using OpcUaInterfaces = OpcUa.Itf.Interfaces.ProductExtension.Server.MappingExtension;

namespace Siemens.Welrator.Safety.OpcUa.Server.SafetySpecificMapping
{
    /// <summary>
    /// The implementation that defines how the safety specific mapping is encoded to and will be decoded from the server's UA information model.
    /// </summary>
    internal class SafetyMappingSerializer : OpcUaInterfaces.IOpcMappingSerializer
    {
        /// <summary>
        /// Identifies this binary format; mappings carry it in SerializationExtensionId so the
        /// matching serializer is chosen. Changing it would leave stored mappings unreadable by
        /// this serializer.
        /// </summary>
        internal static readonly Guid s_SerializationExtensionId = Guid.Parse("F6E317F1-C2F2-49EE-92D8-2488E0A8AA85");

        /// <summary>
        /// The supported safety provider mapping version.
        /// </summary>
        public const uint Version1 = 1;

        /// <summary>
        /// Relative to the install location resolved through the file service.
        /// </summary>
        private const string OpcUaDataPath = @"Data\S7FP\OpcUa";
        private const string SafetySchemaFileName = "SimaticSafetyNodeSetExtensions.xsd";

        private SafetyMappingSerializer()
        {
        }

        /// <summary>
        /// Static factory method for instantiating the serializer.
        /// </summary>
        /// <returns>Instance of the <see cref="SafetyMappingSerializer"/> created.</returns>
        public static SafetyMappingSerializer Create()
        {
            return new SafetyMappingSerializer();
        }

        /// <summary>
        /// The id that identifies the serialization that is provided through the
        /// prodcut extension of this <see cref="OpcUaInterfaces.IOpcMappingSerializer"/>.
        /// The id's must be unique for this portfolios containing product extensions,
        /// so precisly uniquely identifies the serialized bytes returned from a call
        /// to <see cref="OpcUaInterfaces.IOpcMappingSerializer.Serialize(OpcUaInterfaces.IOpcSpecificMapping)"/> in
        /// environments where different product extensions have been installed
        /// which may have different serializer implementations.
        /// </summary>
        public Guid ExtensionId => s_SerializationExtensionId;

        /// <summary>
        /// Serializes a <see cref="OpcUaInterfaces.IOpcSpecificMapping"/> to a byte array.
        /// </summary>
        public byte[] Serialize(OpcUaInterfaces.IOpcSpecificMapping mapping)
        {
            if (mapping == null)
            {
                throw new ArgumentNullException("mapping");
            }
            // The cast throws InvalidCastException for mappings that do not implement
            // IProviderObjectMapping.
            var safetyMapping = (IProviderObjectMapping) mapping;
            using (var stream = new System.IO.BinaryWriter(new System.IO.MemoryStream()))
            {
                // Layout: a uint32 version, then six length-prefixed strings in the order
                // SafetyData, NonSafetyData, InputSignals, OutputSignals, SafetyBaseId,
                // SafetyProviderId. Deserialize reads the same order; both must change together.
                stream.Write(Version1);
                // Unset fields are written as empty strings, so a deserialized mapping holds ""
                // rather than null; the Has* checks treat both as absent.
                stream.Write(safetyMapping.HasSafetyData ? safetyMapping.SafetyData : string.Empty);
                stream.Write(safetyMapping.HasNonSafetyData ? safetyMapping.NonSafetyData : string.Empty);
                stream.Write(safetyMapping.HasInputSignals ? safetyMapping.InputSignals : string.Empty);
                stream.Write(safetyMapping.HasOutputSignals ? safetyMapping.OutputSignals : string.Empty);
                stream.Write(safetyMapping.HasSafetyBaseId ? safetyMapping.SafetyBaseId : string.Empty);
                stream.Write(safetyMapping.HasSafetyProviderId ? safetyMapping.SafetyProviderId : string.Empty);
                // ToArray is taken before the using block disposes the writer and its underlying
                // stream.
                return ((System.IO.MemoryStream)stream.BaseStream).ToArray();
            }
        }

        /// <summary>
        /// Deserializes a byte array to a deserialized <see cref="OpcUaInterfaces.IOpcSpecificMapping"/>.
        /// </summary>
        public OpcUaInterfaces.IOpcSpecificMapping Deserialize(byte[] serializedBytes, NodeId nodeId)
        {
            // Return a mapping dependend on the given format
            using (var stream = new System.IO.BinaryReader(new System.IO.MemoryStream(serializedBytes)))
            {
                // Null bytes throw from the MemoryStream constructor; data that ends too early
                // throws EndOfStreamException.
                var version = stream.ReadUInt32();
                if (version != Version1)
                {
                    // Only version 1 is readable; any other version is rejected instead of
                    // guessing the layout.
                    throw new InvalidOperationException($"The safety object mapping version [{version}] is not supported.");
                }
                var safetyData = stream.ReadString();
                var nonSafetyData = stream.ReadString();
                var inputSignals = stream.ReadString();
                var outputSignals = stream.ReadString();
                var safetyBaseID = stream.ReadString();
                var safetyProviderID = stream.ReadString();
                // Argument order differs from the read order; the named locals keep each value in
                // the right parameter.
                return SafetyObjectMapping.Create(safetyData, inputSignals, safetyProviderID, safetyBaseID, nonSafetyData, outputSignals, nodeId);
            }
        }

        /// <summary>
        /// Returns the XmlSchema of this serializer.
        /// </summary>
        public XmlSchema GetXmlSchema()
        {
            var schemaFilePath = GetSchemaFilePath();
            using (var schemaReader = FileServiceFacade.FileService.ReadFile(schemaFilePath))
            {
                // Validation errors end the read with an XmlException; warnings are ignored.
                return XmlSchema.Read(schemaReader, ValidationEventHandler);
            }
        }

        private Siemens.Automation.Basics.FileService.FilePath GetSchemaFilePath()
        {
            var dataPath = Automation.Basics.FileService.FilePath.CreateFilePath(FileServiceStrategy.Install, OpcUaDataPath);
            // Throws unless exactly one schema file is found under the install data path.
            return FileServiceFacade.FileService.GetFiles(dataPath, SafetySchemaFileName).Single();
        }

        private void ValidationEventHandler(object sender, ValidationEventArgs e)
        {
            if (e.Severity == XmlSeverityType.Error)
            {
                throw new XmlException($"Validation error detected. The input xml is not valid against schema file {SafetySchemaFileName}. Internal exception message: {e.Message}");
            }
        }
    }
}
