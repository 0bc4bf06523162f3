namespace Siemens.Welrator.Safety.Tia.KnowHow {
    using System.Xml.Serialization;

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.3082")]
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.siemens.com/Automation/2010/S7FP/Library/KnowledgeBase")]
    [System.Xml.Serialization.XmlRootAttribute(Namespace="http://www.siemens.com/Automation/2010/S7FP/Library/KnowledgeBase", IsNullable=true)]
    public class ConnectedBlockNrType : EntityBase<ConnectedBlockNrType> {
        
        private ConnectedBlockNrTypeBlockNrType m_BlockNrTypeField;
        
        private string m_ConnectedBlockNameField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public ConnectedBlockNrTypeBlockNrType BlockNrType {
            get {
                return this.m_BlockNrTypeField;
            }
            set {
                this.m_BlockNrTypeField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string ConnectedBlockName {
            get {
                return this.m_ConnectedBlockNameField;
            }
            set {
                this.m_ConnectedBlockNameField = value;
            }
        }
    }
}
