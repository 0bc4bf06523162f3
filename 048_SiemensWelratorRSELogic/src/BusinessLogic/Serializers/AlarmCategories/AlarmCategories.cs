using System;
using System.Xml.Serialization;

namespace Siemens.Welrator.Rse.Logic.BusinessLogic.Serializers.AlarmCategories
{
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://www.siemens.com/Welrator/Systemdiagnostics/2010/Meta/AlarmCategorie" +
        "s")]
    [System.Xml.Serialization.XmlRootAttribute(Namespace = "http://www.siemens.com/Welrator/Systemdiagnostics/2010/Meta/AlarmCategorie" +
        "s", IsNullable = false)]
    public partial class AlarmCategories
    {
        private AlarmCategory[] alarmCategoryField;

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("AlarmCategory")]
        public AlarmCategory[] AlarmCategory
        {
            get
            {
                return this.alarmCategoryField;
            }
            set
            {
                this.alarmCategoryField = value;
            }
        }
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://www.siemens.com/Welrator/Systemdiagnostics/2010/Meta/AlarmCategorie" +
        "s")]
    public partial class AlarmCategory : RSE.Interfaces.Logic.BusinessLogic.Serializer.IAlarmCategory
    {
        private AlarmCategoryTextListType textListTypeField;
        private string?alarmTextTemplateIdField;
        private AlarmCategoryAlarmId alarmIdField;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public AlarmCategoryTextListType textListType
        {
            get
            {
                return this.textListTypeField;
            }
            set
            {
                this.textListTypeField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string? alarmTextTemplateId
        {
            get
            {
                return this.alarmTextTemplateIdField;
            }
            set
            {
                this.alarmTextTemplateIdField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public AlarmCategoryAlarmId alarmId
        {
            get
            {
                return this.alarmIdField;
            }
            set
            {
                this.alarmIdField = value;
            }
        }

        public int TextListType
        {
            get
            {
                return (int)textListType;
            }
        }

        public string? AlarmTextTemplateId
        {
            get
            {
                return alarmTextTemplateId;
            }
        }

        public int AlarmId
        {
            get
            {
                return (int)alarmId;
            }
        }
    }    
}
