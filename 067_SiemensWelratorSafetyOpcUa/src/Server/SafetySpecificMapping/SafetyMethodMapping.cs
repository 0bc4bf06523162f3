using System;
using OpcUa.Itf.Interfaces.ProductExtension.Server.MappingExtension;
using OpcUaInterfaces = OpcUa.Itf.Interfaces.PublicDomainObjects;

namespace Siemens.Welrator.Safety.OpcUa.Server.SafetySpecificMapping
{
    /// <summary>
    /// This <see cref="IOpcSpecificMapping"/> expresses the mapping of one of an object.
    /// A value mapping in OPC UA is a B/K or I/Q symbolic tag which
    /// points to a memory location in the CPU with its symbolic address.
    /// </summary>
    internal class SafetyMethodMapping : IOpcSpecificMapping, OpcUaInterfaces.IOpcUaMapping
    {
        /// <summary>
        /// Null is rejected, but an empty string is accepted.
        /// </summary>
        private SafetyMethodMapping(string value)
        {
            Value = value ?? throw new ArgumentNullException("value");
        }

        public static SafetyMethodMapping From(string value)
        {
            return new SafetyMethodMapping(value);
        }

        /// <summary>
        /// The managed level interface for the IOpcSpecificMapping/IOpcUaMapping implementation.
        /// Always returns the fixed extension id 17.
        /// </summary>
        public int ExtensionId => 17;

        /// <summary>
        /// Compliant implementation for the managed interface. The data is always
        /// local. By Sampac design, the mapping mustn't be in state connected to set.
        /// </summary>
        public bool IsLocalDataRepresentation => true;

        /// <summary>
        /// Compliant implementation for the managed interface, the method Mapping has a
        /// string format.
        /// </summary>
        public int BinaryFormat => 1;

        /// <summary>
        /// Returns the Id of the <see cref="IOpcSpecificMapping"/>s serializer.
        /// Always returns an empty guid.
        /// </summary>
        public Guid SerializationExtensionId => Guid.Empty;

        /// <summary>
        /// Returns the symbolic tag if resolved.
        /// </summary>
        public string Value { get; set; }
    }
}
