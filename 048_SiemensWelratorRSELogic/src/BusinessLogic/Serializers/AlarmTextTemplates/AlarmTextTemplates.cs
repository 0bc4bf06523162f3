using System;
using System.Xml.Serialization;

namespace Siemens.Welrator.Rse.Logic.BusinessLogic.Serializers.AlarmTextTemplates
{
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://www.siemens.com/Welrator/Systemdiagnostics/2010/Meta/AlarmTextTemplate" +
        "s")]
    [System.Xml.Serialization.XmlRootAttribute(Namespace = "http://www.siemens.com/Welrator/Systemdiagnostics/2010/Meta/AlarmTextTemplate" +
        "s", IsNullable = false)]
    public partial class AlarmTextTemplates
    {
        private AlarmTextTemplate[] alarmTextTemplateField;

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("AlarmTextTemplate")]
        public AlarmTextTemplate[] AlarmTextTemplate
        {
            get
            {
                return this.alarmTextTemplateField;
            }
            set
            {
                this.alarmTextTemplateField = value;
            }
        }
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://www.siemens.com/Welrator/Systemdiagnostics/2010/Meta/AlarmTextTemplate" +
        "s")]
    public partial class AlarmTextTemplate : Siemens.Welrator.RSE.Interfaces.Logic.BusinessLogic.Serializer.IAlarmDataTemplateDefaults
    {
        private Placeholder?[] placeholdersField;
        private bool reportField;
        private sbyte priorityField;
        private string? idField;
        private sbyte guiSortOrderField;
        private sbyte displayClassField;
        private bool acknowledgementField;
        private sbyte acknowledgementGroupField;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public bool acknowledgement
        {
            get
            {
                return this.acknowledgementField;
            }
            set
            {
                this.acknowledgementField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public sbyte AcknowledgementGroup
        {
            get
            {
                return this.acknowledgementGroupField;
            }
            set
            {
                this.acknowledgementGroupField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public sbyte displayClass
        {
            get
            {
                return this.displayClassField;
            }
            set
            {
                this.displayClassField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public sbyte guiSortOrder
        {
            get
            {
                return this.guiSortOrderField;
            }
            set
            {
                this.guiSortOrderField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string? id
        {
            get
            {
                return this.idField;
            }
            set
            {
                this.idField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlArrayItemAttribute(IsNullable=false)]
        public Placeholder[]? Placeholders
        {
            get
            {
                return this.placeholdersField;
            }
            set
            {
                this.placeholdersField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public sbyte priority
        {
            get
            {
                return this.priorityField;
            }
            set
            {
                this.priorityField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public bool report
        {
            get
            {
                return this.reportField;
            }
            set
            {
                this.reportField = value;
            }
        }

        public System.Collections.Generic.IList<Siemens.Welrator.RSE.Interfaces.Logic.BusinessLogic.Serializer.PlaceholderBase> PlaceholderList
        {
            get
            {
                return this.Placeholders;
            }
        }
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://www.siemens.com/Welrator/Systemdiagnostics/2010/Meta/AlarmTextTemplate" +
        "s")]
    public partial class Placeholder: Siemens.Welrator.RSE.Interfaces.Logic.BusinessLogic.Serializer.PlaceholderBase
    {
        private string idField;

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string id {
            get {
                return this.idField;
            }
            set {
                this.idField = value;
            }
        }
        public override string PlaceholderId {
            get {
                return id;
            }
        }

        public override string GetPrefix() {
            string scriptProject = Logic.__res.General.ResourceManager.GetString("MT_PH_" + id + "_prefix", System.Globalization.CultureInfo.InvariantCulture);

            if (string.IsNullOrEmpty(scriptProject)) {
                scriptProject = id;
            }
            return scriptProject + ": ";
        }

        public override string GetGuiName() {
            return "<" + GetGuiString("MT_PH_" + id) + ">";
        }

        public override string GetInternalName() {
            return "[" + id + "]";
        }

        private string GetGuiString(string recourceId) {
            string guiString = Logic.__res.General.ResourceManager.GetString(recourceId, System.Globalization.CultureInfo.InvariantCulture);
            if (string.IsNullOrEmpty(guiString)) {
                guiString = recourceId;
            }

            return guiString;
        }
    }
}
