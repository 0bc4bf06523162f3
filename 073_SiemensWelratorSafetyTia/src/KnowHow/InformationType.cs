#pragma warning disable 1591

namespace Siemens.Welrator.Safety.Tia.KnowHow {
    using System.Xml.Serialization;
    using System.ComponentModel;
    using System;
    using Siemens.Welrator.Safety.Interface.FOM;
    using Siemens.Welrator.Safety.Interface;
    using Siemens.Welrator.HwConfiguration.FHwcn.Safety;
    using Siemens.Welrator.HwConfiguration.FHwcn.Safety.GSDL;
    using System.Xml;
	

	/// <remarks/>
	[System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.3082")]
	[System.SerializableAttribute()]
	[System.ComponentModel.DesignerCategoryAttribute("code")]
	[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.siemens.com/Automation/2010/S7FP/Library/KnowledgeBase")]
	[System.Xml.Serialization.XmlRootAttribute(Namespace="http://www.siemens.com/Automation/2010/S7FP/Library/KnowledgeBase", IsNullable=true)]
	public class InformationType : EntityBase<InformationType> {
		
		private ModuleAttributeType m_ModuleAttributeField;
		
		private CalculationForDriverType m_CalculationForDriverField;
		
		private InformationTypeInfoType m_InfoTypeField;
		
		private InformationTypeNameTypeCodedValue m_NameTypeCodedValueField;
		
		private bool m_NameTypeCodedValueFieldSpecified;
		
		private string m_NameCodedValueField;
		
		private long m_MinValueField;
		
		private bool m_MinValueFieldSpecified;
		
		private long m_MaxValueField;
		
		private bool m_MaxValueFieldSpecified;
		
		/// <remarks/>
		public ModuleAttributeType ModuleAttribute {
			get {
				if ((this.m_ModuleAttributeField == null)) {
					this.m_ModuleAttributeField = new ModuleAttributeType();
				}
				return this.m_ModuleAttributeField;
			}
			set {
				this.m_ModuleAttributeField = value;
			}
		}
		
		/// <remarks/>
		public CalculationForDriverType CalculationForDriver {
			get {
				if ((this.m_CalculationForDriverField == null)) {
					this.m_CalculationForDriverField = new CalculationForDriverType();
				}
				return this.m_CalculationForDriverField;
			}
			set {
				this.m_CalculationForDriverField = value;
			}
		}
		
		/// <remarks/>
		[System.Xml.Serialization.XmlAttributeAttribute()]
		public InformationTypeInfoType InfoType {
			get {
				return this.m_InfoTypeField;
			}
			set {
				this.m_InfoTypeField = value;
			}
		}
		
		/// <remarks/>
		[System.Xml.Serialization.XmlAttributeAttribute()]
		public InformationTypeNameTypeCodedValue NameTypeCodedValue {
			get {
				return this.m_NameTypeCodedValueField;
			}
			set {
				this.m_NameTypeCodedValueField = value;
			}
		}
		
		/// <remarks/>
		[System.Xml.Serialization.XmlIgnoreAttribute()]
		public bool NameTypeCodedValueSpecified {
			get {
				return this.m_NameTypeCodedValueFieldSpecified;
			}
			set {
				this.m_NameTypeCodedValueFieldSpecified = value;
			}
		}
		
		/// <remarks/>
		[System.Xml.Serialization.XmlAttributeAttribute()]
		public string NameCodedValue {
			get {
				return this.m_NameCodedValueField;
			}
			set {
				this.m_NameCodedValueField = value;
			}
		}
		
		/// <remarks/>
		[System.Xml.Serialization.XmlAttributeAttribute()]
		public long MinValue {
			get {
				return this.m_MinValueField;
			}
			set {
				this.m_MinValueField = value;
			}
		}
		
		/// <remarks/>
		[System.Xml.Serialization.XmlIgnoreAttribute()]
		public bool MinValueSpecified {
			get {
				return this.m_MinValueFieldSpecified;
			}
			set {
				this.m_MinValueFieldSpecified = value;
			}
		}
		
		/// <remarks/>
		[System.Xml.Serialization.XmlAttributeAttribute()]
		public long MaxValue {
			get {
				return this.m_MaxValueField;
			}
			set {
				this.m_MaxValueField = value;
			}
		}
		
		/// <remarks/>
		[System.Xml.Serialization.XmlIgnoreAttribute()]
		public bool MaxValueSpecified {
			get {
				return this.m_MaxValueFieldSpecified;
			}
			set {
				this.m_MaxValueFieldSpecified = value;
			}
		}
	}
}
#pragma warning restore 1591
