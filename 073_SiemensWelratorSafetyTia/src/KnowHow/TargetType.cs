using Siemens.Welrator.Safety.Interface.KnowHow;
using System.Xml.Serialization;

namespace Siemens.Welrator.Safety.Tia.KnowHow
{
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.3082")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://www.siemens.com/Automation/2010/S7FP/Library/KnowledgeBase")]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlRootAttribute(Namespace = "http://www.siemens.com/Automation/2010/S7FP/Library/KnowledgeBase", IsNullable = true)]
    public class TargetType : EntityBase<TargetType>
    {
        /// <remarks/>
        public SafetySystem SafetySystem {
            get {
                if ((this.m_SafetySystemField == null)) {
                    this.m_SafetySystemField = new SafetySystem();
                }
                return this.m_SafetySystemField;
            }
            set {
                this.m_SafetySystemField = value;
            }
        }
        private SafetySystem m_SafetySystemField;

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("S7CODEBLOCK")]
        public System.Collections.Generic.List<S7CODEBLOCKType> S7CODEBLOCK
		{
            get {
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

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public System.Collections.Generic.List<PLCT> Name
		{
            get {
                if ((this.m_NameField == null)) {
                    this.m_NameField = new System.Collections.Generic.List<PLCT>();
                }
                return this.m_NameField;
            }
            set {
                this.m_NameField = value;
            }
        }
        private System.Collections.Generic.List<PLCT> m_NameField;
    }
}
