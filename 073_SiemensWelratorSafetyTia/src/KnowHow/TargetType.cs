/*
 * Holds a target's S7CODEBLOCK elements as an XML-serialized list, with string and file I/O
 * inherited from EntityBase.
 */
using Siemens.Welrator.Safety.Interface.KnowHow;
using System.Xml.Serialization;

namespace Siemens.Welrator.Safety.Tia.KnowHow
{
    public partial class TargetType : EntityBase<TargetType>
    {
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("S7CODEBLOCK")]
        public System.Collections.Generic.List<S7CODEBLOCKType> S7CODEBLOCK
		{
            get {
                // The list is created on first read, so callers can enumerate or add without a
                // null check; assigning null is undone by the next get.
                if ((this.m_S7CODEBLOCKField == null)) {
                    this.m_S7CODEBLOCKField = new System.Collections.Generic.List<S7CODEBLOCKType>();
                }
                return this.m_S7CODEBLOCKField;
            }
            set {
                this.m_S7CODEBLOCKField = value;
            }
        }
        private System.Collections.Generic.List<S7CODEBLOCKType> m_S7CODEBLOCKField;
    }
}
