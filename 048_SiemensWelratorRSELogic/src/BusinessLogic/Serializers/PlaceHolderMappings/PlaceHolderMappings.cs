using System;
using System.Xml.Serialization;

namespace Siemens.Welrator.Rse.Logic.BusinessLogic.Serializers.PlaceHolderMappings
{
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true, Namespace = "http://www.siemens.com/Welrator/Systemdiagnostics/2010/Meta/PlaceholderMappingMapping" +
        "s")]
    [System.Xml.Serialization.XmlRootAttribute(Namespace = "http://www.siemens.com/Welrator/Systemdiagnostics/2010/Meta/PlaceholderMappingMapping" +
        "s", IsNullable = false)]
    public partial class PlaceholderMappings
    {
        private PlaceholderMappingsPlaceholderMapping[] placeholderMappingField;

        [System.Xml.Serialization.XmlElementAttribute("PlaceholderMapping")]
        public PlaceholderMappingsPlaceholderMapping[] PlaceholderMapping
        {
            get
            {
                return this.placeholderMappingField;
            }
            set
            {
                this.placeholderMappingField = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true, Namespace = "http://www.siemens.com/Welrator/Systemdiagnostics/2010/Meta/PlaceholderMappingMapping" +
        "s")]
    public partial class PlaceholderMappingsPlaceholderMapping : RSE.Interfaces.Logic.BusinessLogic.Serializer.IPlaceholderMapping
    {
        private string nameField;
        private sbyte idField;
        private string valueField;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string name
        {
            get
            {
                return this.nameField;
            }
            set
            {
                this.nameField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public sbyte id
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

        [System.Xml.Serialization.XmlTextAttribute()]
        public string Value
        {
            get
            {
                return this.valueField;
            }
            set
            {
                this.valueField = value;
            }
        }

        public string Mapping
        {
            get
            {
                return this.Value;
            }
        }        
    }
}
