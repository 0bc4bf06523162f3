/*
 * Converts provider status records, structured data type trees and node identifiers to and from
 * byte arrays, using a BinaryWriter or BinaryReader over a MemoryStream with UTF-8 for strings.
 * The status is a fixed run of one byte per field, and DeserializeStatus must read the fields in
 * exactly the order SerializeStatus writes them. Structures are written recursively: two
 * length-prefixed node ids, the name, the abstract flag, the counted dimensions, then the counted
 * children, each written the same way. Node ids are encoded by SerializeNodeIdBase, and the
 * structure path wraps those bytes in an Int32 length prefix so the reader can cut them out before
 * decoding.
 */
using System;
using System.IO;
using System.Linq;

using OpcUa.Itf.Interfaces.PublicDomainObjects;

using Siemens.Welrator.OpcUa.Base.Types;

namespace Siemens.Welrator.Safety.OpcUa.Base {
    /// <summary>
    /// A opc serializer.
    /// </summary>
    public class FOpcSerializer : IFOpcSerializer {

        #region public
        #region status

        /// <summary>
        /// Serializes the status.
        /// </summary>
        /// <param name="status">   The status.  </param>
        /// <returns>
        ///  The serialized status as byte array.
        /// </returns>
        public byte[] SerializeStatus(IProviderStatus status) {
            // A null status is rejected before any stream is created.
            if (status == null) {
                throw new ArgumentNullException(nameof(status));
            }

            byte[] bytes = null;

            // The UTF-8 encoding only matters for strings; every status field below is written as
            // one raw byte.
            using (var memoryStream = new MemoryStream()) {
                using (var writer = new BinaryWriter(memoryStream, System.Text.Encoding.UTF8)) {
                    // The order here is the wire layout: 12 property states, 11 value states, two
                    // method statuses, the mapping status, then four data type value states, 30
                    // bytes in all. A field added or moved here must be added or moved in
                    // DeserializeStatus in the same spot.
                    writer.Write((byte)status.ParametersPropertyState);
                    writer.Write((byte)status.BaseIdPropertyState);
                    writer.Write((byte)status.BaseIdActivePropertyState);
                    writer.Write((byte)status.ProviderDelayPropertyState);
                    writer.Write((byte)status.ProviderIdPropertyState);
                    writer.Write((byte)status.ProviderIdActivePropertyState);
                    writer.Write((byte)status.ProviderLevelPropertyState);
                    writer.Write((byte)status.ServerImplementedPropertyState);
                    writer.Write((byte)status.PubSubImplementedPropertyState);
                    writer.Write((byte)status.StructureIdentifierPropertyState);
                    writer.Write((byte)status.StructureSignaturePropertyState);
                    writer.Write((byte)status.StructureSignatureVersionPropertyState);
                    writer.Write((byte)status.BaseIdValueState);
                    writer.Write((byte)status.BaseIdActiveValueState);
                    writer.Write((byte)status.ProviderDelayValueState);
                    writer.Write((byte)status.ProviderIdValueState);
                    writer.Write((byte)status.ProviderIdActiveValueState);
                    writer.Write((byte)status.ProviderLevelValueState);
                    writer.Write((byte)status.StructureIdentifierValueState);
                    writer.Write((byte)status.StructureSignatureValueState);
                    writer.Write((byte)status.StructureSignatureVersionValueState);
                    writer.Write((byte)status.ServerImplementedValueState);
                    writer.Write((byte)status.PubSubImplementedValueState);
                    writer.Write((byte)status.ReadSafetyDataMethodStatus);
                    writer.Write((byte)status.ReadSafetyDiagnosticsMethodStatus);
                    writer.Write((byte)status.MappingStatus);
                    writer.Write((byte)status.SafetyDataTypeValueState);
                    writer.Write((byte)status.NonSafetyDataTypeValueState);
                    writer.Write((byte)status.DiagnosticSafetyDataTypeValueState);
                    writer.Write((byte)status.DiagnosticNonSafetyDataTypeValueState);

                    // The copy is taken inside the writer's scope, which works because
                    // BinaryWriter writes primitives straight to the MemoryStream.
                    bytes = memoryStream.ToArray();
                }
            }

            return bytes;
        }

        /// <summary>
        /// Deserializes the status.
        /// </summary>
        /// <param name="bytes">  The bytes.  </param>
        /// <returns>
        /// The deserialized status.
        /// </returns>
        public IProviderStatus DeserializeStatus(byte[] bytes) {
            ProviderStatus providerStatus = null;

            // A null array makes the MemoryStream constructor throw. An array shorter than 30
            // bytes makes a ReadByte below throw EndOfStreamException. Bytes after the 30th are
            // ignored.
            using (var memoryStream = new MemoryStream(bytes)) {
                using (var reader = new BinaryReader(memoryStream, System.Text.Encoding.UTF8)) {
                    providerStatus = new ProviderStatus();
                    // The casts do not check the byte against the enum's defined values, so any
                    // byte from 0 to 255 is accepted as is.
                    providerStatus.ParametersPropertyState = (OpcUaNodeAccessStatus)reader.ReadByte();
                    providerStatus.BaseIdPropertyState = (OpcUaNodeAccessStatus)reader.ReadByte();
                    providerStatus.BaseIdActivePropertyState = (OpcUaNodeAccessStatus)reader.ReadByte();
                    providerStatus.ProviderDelayPropertyState = (OpcUaNodeAccessStatus)reader.ReadByte();
                    providerStatus.ProviderIdPropertyState = (OpcUaNodeAccessStatus)reader.ReadByte();
                    providerStatus.ProviderIdActivePropertyState = (OpcUaNodeAccessStatus)reader.ReadByte();
                    providerStatus.ProviderLevelPropertyState = (OpcUaNodeAccessStatus)reader.ReadByte();
                    providerStatus.ServerImplementedPropertyState = (OpcUaNodeAccessStatus)reader.ReadByte();
                    providerStatus.PubSubImplementedPropertyState = (OpcUaNodeAccessStatus)reader.ReadByte();
                    providerStatus.StructureIdentifierPropertyState = (OpcUaNodeAccessStatus)reader.ReadByte();
                    providerStatus.StructureSignaturePropertyState = (OpcUaNodeAccessStatus)reader.ReadByte();
                    providerStatus.StructureSignatureVersionPropertyState = (OpcUaNodeAccessStatus)reader.ReadByte();
                    providerStatus.BaseIdValueState = (OpcUaVariableValueStatus)reader.ReadByte();
                    providerStatus.BaseIdActiveValueState = (OpcUaVariableValueStatus)reader.ReadByte();
                    providerStatus.ProviderDelayValueState = (OpcUaVariableValueStatus)reader.ReadByte();
                    providerStatus.ProviderIdValueState = (OpcUaVariableValueStatus)reader.ReadByte();
                    providerStatus.ProviderIdActiveValueState = (OpcUaVariableValueStatus)reader.ReadByte();
                    providerStatus.ProviderLevelValueState = (OpcUaVariableValueStatus)reader.ReadByte();
                    providerStatus.StructureIdentifierValueState = (OpcUaVariableValueStatus)reader.ReadByte();
                    providerStatus.StructureSignatureValueState = (OpcUaVariableValueStatus)reader.ReadByte();
                    providerStatus.StructureSignatureVersionValueState = (OpcUaVariableValueStatus)reader.ReadByte();
                    providerStatus.ServerImplementedValueState = (OpcUaVariableValueStatus)reader.ReadByte();
                    providerStatus.PubSubImplementedValueState = (OpcUaVariableValueStatus)reader.ReadByte();
                    providerStatus.ReadSafetyDataMethodStatus = (OpcUaNodeAccessStatus)reader.ReadByte();
                    providerStatus.ReadSafetyDiagnosticsMethodStatus = (OpcUaNodeAccessStatus)reader.ReadByte();
                    // This field is read into a different enum type than its neighbours, matching
                    // the same position in SerializeStatus.
                    providerStatus.MappingStatus = (OpcUaMappingStatus)reader.ReadByte();
                    providerStatus.SafetyDataTypeValueState = (OpcUaVariableValueStatus)reader.ReadByte();
                    providerStatus.NonSafetyDataTypeValueState = (OpcUaVariableValueStatus)reader.ReadByte();
                    providerStatus.DiagnosticSafetyDataTypeValueState = (OpcUaVariableValueStatus)reader.ReadByte();
                    providerStatus.DiagnosticNonSafetyDataTypeValueState = (OpcUaVariableValueStatus)reader.ReadByte();
                }
            }

            return providerStatus;
        }
        #endregion
        #region structure
        /// <summary>
        /// Serializes the structure.
        /// </summary>
        /// <param name="structure">   The structure.  </param>
        /// <returns>
        /// The serialized structure as byte array.
        /// </returns>
        public byte[] SerializeStructure(OpcUaStructuredDataType structure) {
            // A null root is rejected here; null children or node ids are not checked until the
            // recursive write reaches them.
            if (structure == null) {
                throw new ArgumentNullException(nameof(structure));
            }

            byte[] bytes = null;

            using (var memoryStream = new MemoryStream()) {
                using (var writer = new BinaryWriter(memoryStream, System.Text.Encoding.UTF8)) {
                    // The private overload writes the whole tree depth first into this single
                    // stream.
                    SerializeStructure(writer, structure);
                    bytes = memoryStream.ToArray();
                }
            }

            return bytes;
        }

        /// <summary>
        /// Deserializes the structure.
        /// </summary>
        /// <param name="bytes">  The bytes.  </param>
        /// <returns>
        ///  The deserialized structure.
        /// </returns>
        public OpcUaStructuredDataType DeserializeStructure(byte[] bytes) {
            OpcUaStructuredDataType structure = null;

            using (var memoryStream = new MemoryStream(bytes)) {
                using (var reader = new BinaryReader(memoryStream, System.Text.Encoding.UTF8)) {
                    structure = DeserializeStructure(reader);
                }
            }

            return structure;
        }
        #endregion
        #endregion

        #region private

        #region structure
        /// <summary>
        /// Serialize Structure.
        /// </summary>
        /// <param name="writer">  The writer to serialize to.  </param>
        /// <param name="structure">   The structure.  </param>
        private void SerializeStructure(BinaryWriter writer, OpcUaStructuredDataType structure) {
            // Each node id goes out as an Int32 length plus its encoded bytes. A null id throws
            // ArgumentNullException from SerializeNodeIdBase, leaving the stream half written.
            WriteNodeIdBase(writer, structure.ConfiguredTypeId);
            WriteNodeIdBase(writer, structure.RuntimeTypeId);
            // BinaryWriter writes the string as a 7-bit encoded length followed by its UTF-8
            // bytes; a null name throws.
            writer.Write(structure.ParameterName);
            writer.Write(structure.IsAbstract);
            // ToList fixes the sequence so the count written matches the items that follow. The
            // reader takes each dimension back with ReadUInt32, so each must occupy four bytes.
            var dimensions = structure.ArrayDimensions.ToList();
            writer.Write(dimensions.Count);
            foreach (var dimension in dimensions) {
                writer.Write(dimension);
            }

            // Children follow their parent in full. For example, a root with two leaf children
            // writes the root fields, count 2, then child one's record ending in count 0, then
            // child two's record ending in count 0.
            var children = structure.Children.ToList();
            writer.Write(children.Count);
            foreach (var child in children) {
                SerializeStructure(writer, child);
            }
        }

        /// <summary>
        /// Deserialize Structure.
        /// </summary>
        /// <param name="reader">  The reader to deserialize from.  </param>
        /// <returns>
        /// OpcUaStructuredDataType.
        /// </returns>
        private OpcUaStructuredDataType DeserializeStructure(BinaryReader reader) {
            // This mirrors SerializeStructure field by field, so both must change together.
            var structure = new OpcUaStructuredDataType();
            structure.ConfiguredTypeId = ReadNodeIdBase(reader);
            structure.RuntimeTypeId = ReadNodeIdBase(reader);
            structure.ParameterName = reader.ReadString();
            structure.IsAbstract = reader.ReadBoolean();
            // A negative count read here makes the loop run zero times instead of throwing.
            var count = reader.ReadInt32();
            for (var i = 0; i < count; i++) {
                structure.ArrayDimensions.Add(reader.ReadUInt32());
            }

            // Each child is decoded by a full recursive call, so the recursion depth equals the
            // depth of the stored tree.
            var childrenCount = reader.ReadInt32();
            for (var j = 0; j < childrenCount; j++) {
                var child = this.DeserializeStructure(reader);
                structure.Children.Add(child);
            }

            return structure;
        }
        #endregion

        #region nodeId

        /// <summary>
        /// Writes node identifier base.
        /// </summary>
        /// <param name="writer">  The writer.  </param>
        /// <param name="nodeId">  Identifier for the node.  </param>
        private void WriteNodeIdBase(BinaryWriter writer, NodeId nodeId) {
            // The length prefix is needed because a node id's encoding varies in size with its
            // type, for example with the string length or the opaque buffer length.
            var bytes = SerializeNodeIdBase(nodeId);
            writer.Write(bytes.Length);
            writer.Write(bytes);
        }

        /// <summary>
        /// Serializes the node identifier base.
        /// </summary>
        /// <param name="nodeId">  Identifier for the node.  </param>
        /// <returns>
        /// The serialized node id as byte array.
        /// </returns>
        public byte[] SerializeNodeIdBase(Siemens.Welrator.OpcUa.Base.Types.NodeId nodeId) {
            // A null node id is rejected here, including ones reached through the structure path.
            if (nodeId == null) {
                throw new ArgumentNullException(nameof(nodeId));
            }

            byte[] bytes = null;

            using (var memoryStream = new MemoryStream()) {
                using (var writer = new BinaryWriter(memoryStream, System.Text.Encoding.UTF8)) {
                    // The reader takes this namespace index back with ReadInt32, then reads the
                    // single type byte written next.
                    writer.Write(nodeId.GlobalNSIndex);
                    writer.Write((byte)nodeId.IdType);
                    // Only the four listed identifier types write a value. Any other type yields
                    // just the namespace index and type byte, which DeserializeNodeIdBase turns
                    // into null.
                    if (nodeId.IdType == NodeId.IdentifierType.Numeric) {
                        // This is an unboxing cast, so Value must hold exactly a uint; any other
                        // boxed type throws InvalidCastException.
                        writer.Write((uint)nodeId.Value);
                    }
                    else if (nodeId.IdType == NodeId.IdentifierType.String) {
                        // The string gets the same length-prefixed UTF-8 form as the structure
                        // name.
                        writer.Write((string)nodeId.Value);
                    }
                    else if (nodeId.IdType == NodeId.IdentifierType.Guid) {
                        // A Guid is always 16 bytes, so no length is written and the reader reads
                        // exactly 16.
                        writer.Write(((System.Guid)nodeId.Value).ToByteArray());
                    }
                    else if (nodeId.IdType == NodeId.IdentifierType.Opaque) {
                        // Opaque data has no fixed size, so its Int32 length goes ahead of the raw
                        // bytes.
                        byte[] buffer = (byte[])nodeId.Value;
                        writer.Write(buffer.Length);
                        writer.Write(buffer);
                    }

                    bytes = memoryStream.ToArray();
                }
            }

            return bytes;
        }

        /// <summary>
        /// Reads node identifier base.
        /// </summary>
        /// <param name="reader">  The reader.  </param>
        /// <returns>
        /// NodeId.
        /// </returns>
        private NodeId ReadNodeIdBase(BinaryReader reader) {
            // ReadBytes returns fewer bytes than asked for if the stream ends early. The shortened
            // slice is still passed on to DeserializeNodeIdBase.
            var length = reader.ReadInt32();
            var bytes = reader.ReadBytes(length);
            return DeserializeNodeIdBase(bytes);
        }

        /// <summary>
        /// Deserializes the node identifier base.
        /// </summary>
        /// <param name="bytes">  The bytes.  </param>
        /// <returns>
        ///  The deserialized node id.
        /// </returns>
        public NodeId DeserializeNodeIdBase(byte[] bytes) {
            NodeId nodeId = null;

            using (var memoryStream = new MemoryStream(bytes)) {
                using (var reader = new BinaryReader(memoryStream, System.Text.Encoding.UTF8)) {
                    // The fields are read in the order SerializeNodeIdBase writes them: namespace
                    // index, type byte, then a value whose form depends on the type.
                    var globalNS = reader.ReadInt32();
                    var idType = (NodeId.IdentifierType)reader.ReadByte();
                    if (idType == NodeId.IdentifierType.Numeric) {
                        var id = reader.ReadUInt32();
                        // Each branch passes -1 as the third constructor argument, so that value
                        // is never taken from the bytes.
                        nodeId = new NodeId(idType, globalNS, -1, id);
                        return nodeId;
                    }

                    if (idType == NodeId.IdentifierType.String) {
                        var id = reader.ReadString();
                        nodeId = new NodeId(idType, globalNS, -1, id);
                        return nodeId;
                    }

                    if (idType == NodeId.IdentifierType.Guid) {
                        // The bytes are read as a fixed 16-byte block to match ToByteArray on the
                        // writing side.
                        var id = new Guid(reader.ReadBytes(16));
                        nodeId = new NodeId(idType, globalNS, -1, id);
                        return nodeId;
                    }

                    if (idType == NodeId.IdentifierType.Opaque) {
                        // The inner ReadInt32 gives the buffer length, which ReadBytes then uses.
                        var buffer = reader.ReadBytes(reader.ReadInt32());
                        nodeId = new NodeId(idType, globalNS, -1, buffer);
                    }
                }
            }

            // Only the opaque branch and an unrecognised type byte reach this line; an
            // unrecognised type returns null.
            return nodeId;
        }
        #endregion
        #endregion
    }
}
