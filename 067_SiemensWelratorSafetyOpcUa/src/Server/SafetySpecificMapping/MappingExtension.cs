using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.OpcUa.Base.Feedback;
using OpcUaInterfaces = OpcUa.Itf.Interfaces.ProductExtension.Server.MappingExtension;

namespace Siemens.Welrator.Safety.OpcUa.Server.SafetySpecificMapping
{
    /// <summary>
    /// This implementation resolves the mapping serializer and parser to serialize and deserialize safety specific mappings
    /// in + from the UA information model.
    /// </summary>
    internal class MappingExtension : AbstractDlc, IMappingExtension
    {
        /// <summary>
        /// Both are created lazily on first request and then reused for the lifetime of this
        /// extension.
        /// </summary>
        private OpcUaInterfaces.IOpcMappingSerializer m_Serializer;
        private OpcUaInterfaces.IOpcMappingParser m_Parser;

        /// <summary>
        /// Private constructor; instances are created by the hosting context, not by callers.
        /// </summary>
        private MappingExtension()
        {
        }

        /// <summary>
        /// Called by the containing context
        /// once we have been attached to it.
        /// </summary>
        protected override void OnPostAttach()
        {
        }

        /// <summary>
        /// Not synchronized, so concurrent first calls could each create an instance; the instances
        /// hold no shared state here.
        /// </summary>
        private OpcUaInterfaces.IOpcMappingSerializer Serializer => m_Serializer ?? (m_Serializer = SafetyMappingSerializer.Create());

        private OpcUaInterfaces.IOpcMappingParser Parser => m_Parser ?? (m_Parser = SafetyMappingParser.Create());

        /// <summary>
        /// See <see cref="IMappingExtension"/>
        /// </summary>
        /// <returns><see cref="OpcUaInterfaces.IOpcMappingSerializer"/></returns>
        public OpcUaInterfaces.IOpcMappingSerializer GetMappingSerializer()
        {
            return this.Serializer;
        }

        /// <summary>
        /// See <see cref="IMappingExtension"/>
        /// </summary>
        /// <returns><see cref="OpcUaInterfaces.IOpcMappingParser"/></returns>
        public OpcUaInterfaces.IOpcMappingParser GetMappingParser()
        {
            return this.Parser;
        }
    }
}
