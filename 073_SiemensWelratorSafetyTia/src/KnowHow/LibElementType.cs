using System.Xml.Serialization;
using Siemens.Welrator.Safety.Interface.KnowHow;
using System.Collections.Generic;
using System;

namespace Siemens.Welrator.Safety.Tia.KnowHow
{	
	/// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.3082")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://www.siemens.com/Automation/2010/S7FP/Library/KnowledgeBase")]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlRootAttribute(Namespace = "http://www.siemens.com/Automation/2010/S7FP/Library/KnowledgeBase", IsNullable = true)]
    public class LibElementType : EntityBase<LibElementType>, IFailsafeLibElementDescr
    {
        public bool CompliesToSafetySystem(string safetySystemVersion)
        {
            foreach (var itemTarget in Target)
            {
                if (itemTarget.SafetySystem != null && itemTarget.SafetySystem.Version != null)
                {
                    if (itemTarget.SafetySystem.Version.Contains(safetySystemVersion))
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("Target")]
        public System.Collections.Generic.List<TargetType> Target
		{
            get {
                if ((this.m_TargetField == null)) {
                    this.m_TargetField = new System.Collections.Generic.List<TargetType>();
                }
                return this.m_TargetField;
            }
            set {
                this.m_TargetField = value;
            }
        }
        private System.Collections.Generic.List<TargetType> m_TargetField;

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string Name {
            get {
                return this.m_NameField;
            }
            set {
                this.m_NameField = value;
            }
        }
        private string m_NameField;

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string TypeGUID {
            get {
                return this.m_TypeGUIDField;
            }
            set {
                this.m_TypeGUIDField = value;
            }
        }
        private string m_TypeGUIDField;

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string VersionGUID {
            get {
                return this.m_VersionGUIDField;
            }
            set {
                this.m_VersionGUIDField = value;
            }
        }
        private string m_VersionGUIDField;

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public LibElementTypeObjType ObjType {
            get {
                return this.m_ObjTypeField;
            }
            set {
                this.m_ObjTypeField = value;
            }
        }
        private LibElementTypeObjType m_ObjTypeField;
    }
}
