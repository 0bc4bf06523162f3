using System;
using System.Xml;
using System.Xml.Serialization;
using System.Xml.Schema;

using Siemens.TechTrace.Editor.Common;

namespace Siemens.TechTrace.Device.Plc.S71500 {
    /// <summary>
    /// IXmlSerializable object extension which triggers a callback after a ReadXml is executed.
    /// </summary>
    internal class DeviceConfigurationIdentSerializable : IXmlSerializable {
        /// <summary>
        /// Calls are forwarded to this target; the wrapper keeps no state of its own.
        /// </summary>
        private IXmlSerializable m_Target;
        private Action m_OnReadXml;

        /// <summary>
        /// Class constructor
        /// </summary>
        /// <param name="target">Target on which the IXmlSerializable calls are executed</param>
        /// <param name="onReadXml">A callback called after ReadXml</param>
        public DeviceConfigurationIdentSerializable(IXmlSerializable target, Action onReadXml) {
            // Both arguments are required, so ReadXml can always call the callback without a null
            // check.
            ExceptionHelper.ThrowIfNull(target, nameof(target));
            ExceptionHelper.ThrowIfNull(onReadXml, nameof(onReadXml));

            m_Target = target;
            m_OnReadXml = onReadXml;
        }

        /// <summary>
        ///     A call to the target GetSchema
        /// </summary>
        /// <returns> A call to the target GetSchema.</returns>
        public XmlSchema GetSchema() {
            return m_Target.GetSchema();
        }

        /// <summary>
        ///     A call to the target ReadXml followed by a call to the OnReadXml callback.
        /// </summary>
        /// <param name="reader"> The <see cref="System.Xml.XmlReader"/> stream from which the object is deserialized.</param>
        public void ReadXml(XmlReader reader) {
            // The callback runs only after the target has finished reading; if the target throws,
            // the callback is skipped.
            m_Target.ReadXml(reader);
            m_OnReadXml();
        }

        /// <summary>
        ///     A call to the target WriteXml.
        /// </summary>
        /// <param name="writer"> The <see cref="System.Xml.XmlWriter"/> stream into which the object is serialized.</param>
        public void WriteXml(XmlWriter writer) {
            m_Target.WriteXml(writer);
        }
    }
}
