#pragma warning disable 1591

namespace Siemens.Welrator.Safety.Tia.KnowHow {
    using System.Xml.Serialization;
    using System.Xml;
    using System.Collections;
    using System.ComponentModel;
    using System;
    using Siemens.Welrator.HwConfiguration.FHwcn.Safety;
    using Siemens.Welrator.HwConfiguration.FHwcn.Safety.GSDL;
    using Siemens.Welrator.Safety.Interface;
    using Siemens.Welrator.Safety.Interface.FOM;
    using Siemens.Welrator.Safety.Interface.KnowHow;
    using System.Collections.Generic;
    

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.3082")]
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.siemens.com/Automation/2010/S7FP/Library/KnowledgeBase")]
    [System.Xml.Serialization.XmlRootAttribute(Namespace="http://www.siemens.com/Automation/2010/S7FP/Library/KnowledgeBase", IsNullable=true)]
    public class CalculationForDriverType : EntityBase<CalculationForDriverType>, IFailsafeParamCalculationDescr {
        
        private int m_CalculatedValue = 0;
        private readonly IDictionary<CalculationForDriverTypeCalculationType, Func<int, int, int, List<int>, List<int>, bool> > m_Calculator;

        private ModuleAttributeType m_Variable1Field;
        
        private ModuleAttributeType m_Variable2Field;
        
        private List<ModuleAttributeType> m_Variable3toMField;
        
        private List<ModuleAttributeType> m_VariableNtoPField;
        
        private CalculationForDriverTypeConstant m_ConstantField;
        
        private CalculationForDriverTypeCalculationType m_CalculationTypeField;

        internal CalculationForDriverType() {
            m_Calculator = new Dictionary<CalculationForDriverTypeCalculationType, Func<int, int, int, List<int>, List<int>, bool>>() {
                {CalculationForDriverTypeCalculationType.AddVariable1Constant, AddVariable1ConstantCalculator},
                {CalculationForDriverTypeCalculationType.AddVariable1VariableNToP_IfVariable2True, AddVariable1VariableNToP_IfVariable2TrueCalculator },
                {CalculationForDriverTypeCalculationType.AddVariable1VariableNToP_IfVariable2True_True, AddVariable1VariableNToP_IfVariable2True_TrueCalculator },
                {CalculationForDriverTypeCalculationType.OnesComplementVariable1, OnesComplementVariable1Calculator },
                {CalculationForDriverTypeCalculationType.PointerPVBoolInCDVDB, PointerPVBoolInCDVDBCalculator },
                {CalculationForDriverTypeCalculationType.PointerPVBoolOutCDVDB, PointerPVBoolOutCDVDBCalculator },
                {CalculationForDriverTypeCalculationType.PointerPVDIntInCDVDB, PointerPVDIntInCDVDBCalculator },
                {CalculationForDriverTypeCalculationType.PointerPVDIntOutCDVDB, PointerPVDIntOutCDVDBCalculator },
                {CalculationForDriverTypeCalculationType.PointerPVIntInCDVDB, PointerPVIntInCDVDBCalculator },
                {CalculationForDriverTypeCalculationType.PointerPVIntOutCDVDB, PointerPVIntOutCDVDBCalculator },
                {CalculationForDriverTypeCalculationType.PointerQBADBoolInCDVDB, PointerQBADBoolInCDVDBCalculator },
                {CalculationForDriverTypeCalculationType.PointerQBADBoolOutCDVDB, PointerQBADBoolOutCDVDBCalculator },
                {CalculationForDriverTypeCalculationType.PointerQBADDIntInCDVDB, PointerQBADDIntInCDVDBCalculator },
                {CalculationForDriverTypeCalculationType.PointerQBADDIntOutCDVDB, PointerQBADDIntOutCDVDBCalculator },
                {CalculationForDriverTypeCalculationType.PointerQBADIntInCDVDB, PointerQBADIntInCDVDBCalculator },
                {CalculationForDriverTypeCalculationType.PointerQBADIntOutCDVDB, PointerQBADIntOutCDVDBCalculator },
                {CalculationForDriverTypeCalculationType.SubVar1Var3toNConst_VarNToP_IfVar2True, SubVar1Var3toNConst_VarNToP_IfVar2TrueCalculator},
                {CalculationForDriverTypeCalculationType.SubVar1Var3toNConst_VarNToP_IfVar2True_True, SubVar1Var3toNConst_VarNToP_IfVar2True_TrueCalculator},
                {CalculationForDriverTypeCalculationType.Variable1EQConstant_True, Variable1EQConstant_TrueCalculator },
                {CalculationForDriverTypeCalculationType.Variable1EQConstant_0F0F, Variable1EQConstant_0F0FCalculator },
                {CalculationForDriverTypeCalculationType.Variable1NEConstant_True, Variable1NEConstant_TrueCalculator },
                {CalculationForDriverTypeCalculationType.Variable1NEConstant_Variable3toMNEZero_True, Variable1NEConstant_Variable3toMNEZero_TrueCalculator},
                {CalculationForDriverTypeCalculationType.Variable1GEConstant_True, Variable1GEConstant_TrueCalculator }
            };
        }

        public bool Calculate(IFModule core, IHwcnInfo globalHwcnInfo, out uint val) {
            bool ret = false;

            int constValue = 0;
            if(Constant != null && Constant.ConstantValue != null) { //kein Constant-Element
                Int32.TryParse(Constant.ConstantValue, out constValue);
            }

            int valVariable1 = 0;
            if(Variable1 != null) {
                Variable1.GetValue(core, globalHwcnInfo, out valVariable1);
            }

            int valVariable2 = 0;
            if(Variable2 != null) {
                Variable2.GetValue(core, globalHwcnInfo, out valVariable2);
            }

            List<int> valVar3toM = new List<int>();
            if(Variable3toM != null) {
                foreach(ModuleAttributeType modAttr in Variable3toM) {
                    int attrValue;
                    modAttr.GetValue(core, globalHwcnInfo, out attrValue);
                    valVar3toM.Add(attrValue);
                }
            }

            List<int> valVarNtoP = new List<int>();
            if(VariableNtoP != null) {
                foreach(ModuleAttributeType modAttr in VariableNtoP) {
                    int attrValue;
                    modAttr.GetValue(core, globalHwcnInfo, out attrValue);
                    valVarNtoP.Add(attrValue);
                }
            }
            
            m_CalculatedValue = 0;

            if(m_Calculator.ContainsKey(CalculationType)) {
                ret = m_Calculator[CalculationType].Invoke(constValue, valVariable1, valVariable2, valVar3toM, valVarNtoP);
            }

            val = (uint)m_CalculatedValue;
            return ret;
        }

        private bool AddVariable1ConstantCalculator(int constValue, int valVariable1, int valVariable2, List<int> valVar3toM, List<int> valVarNtoP) {
            m_CalculatedValue = valVariable1 + constValue;
            return true;
        }
        private bool AddVariable1VariableNToP_IfVariable2TrueCalculator(int constValue, int valVariable1, int valVariable2, List<int> valVar3toM, List<int> valVarNtoP) {
            m_CalculatedValue = valVariable1;
            if(valVariable2 != 0) {
                foreach(int val in valVarNtoP) {
                    m_CalculatedValue += val;
                }
            }
            return true;
        }
        private bool AddVariable1VariableNToP_IfVariable2True_TrueCalculator(int constValue, int valVariable1, int valVariable2, List<int> valVar3toM, List<int> valVarNtoP) {
            m_CalculatedValue = valVariable1;
            if(valVariable2 != 0) {
                foreach(int val in valVarNtoP) {
                    m_CalculatedValue += val;
                }
            }
            if(m_CalculatedValue != 0) {
                m_CalculatedValue = 1;
            }
            return true;
        }
        private bool OnesComplementVariable1Calculator(int constValue, int valVariable1, int valVariable2, List<int> valVar3toM, List<int> valVarNtoP) {
            m_CalculatedValue = ~valVariable1;
            return true;
        }
        private bool PointerPVBoolInCDVDBCalculator(int constValue, int valVariable1, int valVariable2, List<int> valVar3toM, List<int> valVarNtoP) {
            return false;
        }
        private bool PointerPVBoolOutCDVDBCalculator(int constValue, int valVariable1, int valVariable2, List<int> valVar3toM, List<int> valVarNtoP) {
            return false;
        }

        private bool PointerPVDIntInCDVDBCalculator(int constValue, int valVariable1, int valVariable2, List<int> valVar3toM, List<int> valVarNtoP) {
            return false;
        }
        private bool PointerPVDIntOutCDVDBCalculator(int constValue, int valVariable1, int valVariable2, List<int> valVar3toM, List<int> valVarNtoP) {
            return false;
        }
        private bool PointerPVIntInCDVDBCalculator(int constValue, int valVariable1, int valVariable2, List<int> valVar3toM, List<int> valVarNtoP) {
            return false;
        }
        private bool PointerPVIntOutCDVDBCalculator(int constValue, int valVariable1, int valVariable2, List<int> valVar3toM, List<int> valVarNtoP) {
            return false;
        }
        private bool PointerQBADBoolInCDVDBCalculator(int constValue, int valVariable1, int valVariable2, List<int> valVar3toM, List<int> valVarNtoP) {
            return false;
        }
        private bool PointerQBADBoolOutCDVDBCalculator(int constValue, int valVariable1, int valVariable2, List<int> valVar3toM, List<int> valVarNtoP) {
            return false;
        }
        private bool PointerQBADDIntInCDVDBCalculator(int constValue, int valVariable1, int valVariable2, List<int> valVar3toM, List<int> valVarNtoP) {
            return false;
        }
        private bool PointerQBADDIntOutCDVDBCalculator(int constValue, int valVariable1, int valVariable2, List<int> valVar3toM, List<int> valVarNtoP) {
            return false;
        }
        private bool PointerQBADIntInCDVDBCalculator(int constValue, int valVariable1, int valVariable2, List<int> valVar3toM, List<int> valVarNtoP) {
            return false;
        }
        private bool PointerQBADIntOutCDVDBCalculator(int constValue, int valVariable1, int valVariable2, List<int> valVar3toM, List<int> valVarNtoP) {
            return false;
        }

        private bool SubVar1Var3toNConst_VarNToP_IfVar2TrueCalculator(int constValue, int valVariable1, int valVariable2, List<int> valVar3toM, List<int> valVarNtoP) {
            m_CalculatedValue = valVariable1;
            foreach(int val in valVar3toM) {
                m_CalculatedValue -= val;
            }
            m_CalculatedValue -= constValue;
            if(valVariable2 != 0) {
                foreach(int val in valVarNtoP) {
                    m_CalculatedValue -= val;
                }
            }
            return true;
        }
        private bool SubVar1Var3toNConst_VarNToP_IfVar2True_TrueCalculator(int constValue, int valVariable1, int valVariable2, List<int> valVar3toM, List<int> valVarNtoP) {
            m_CalculatedValue = valVariable1;
            foreach(int val in valVar3toM) {
                m_CalculatedValue -= val;
            }
            m_CalculatedValue -= constValue;
            if(valVariable2 != 0) {
                foreach(int val in valVarNtoP) {
                    m_CalculatedValue -= val;
                }
            }
            if(m_CalculatedValue != 0) {
                m_CalculatedValue = 1;
            }
            return true;
        }

        private bool Variable1EQConstant_TrueCalculator(int constValue, int valVariable1, int valVariable2, List<int> valVar3toM, List<int> valVarNtoP) {
            if(valVariable1 == constValue) {
                m_CalculatedValue = 1;
            }
            return true;
        }
        private bool Variable1EQConstant_0F0FCalculator(int constValue, int valVariable1, int valVariable2, List<int> valVar3toM, List<int> valVarNtoP) {
            if(valVariable1 == constValue) {
                m_CalculatedValue = 3855; //0F0FH
            } else {
                m_CalculatedValue = 61680; //F0F0H
            }
            return true;
        }

        private bool Variable1NEConstant_TrueCalculator(int constValue, int valVariable1, int valVariable2, List<int> valVar3toM, List<int> valVarNtoP) {
            if(valVariable1 != constValue) {
                m_CalculatedValue = 1;
            }
            return true;
        }
        private bool Variable1NEConstant_Variable3toMNEZero_TrueCalculator(int constValue, int valVariable1, int valVariable2, List<int> valVar3toM, List<int> valVarNtoP) {
            bool hasAnotherValueNotZero = false;
            foreach(int val in valVar3toM) {
                if(val != 0) {
                    hasAnotherValueNotZero = true;
                    break;
                }
            }
            if((valVariable1 != constValue) && hasAnotherValueNotZero) {
                m_CalculatedValue = 1;
            }
            return true;
        }

        private bool Variable1GEConstant_TrueCalculator(int constValue, int valVariable1, int valVariable2, List<int> valVar3toM, List<int> valVarNtoP) {
            if(valVariable1 >= constValue) {
                m_CalculatedValue = 1;
            }
            return true;
        }

        /// <remarks/>
        public ModuleAttributeType Variable1 {
            get {
                if(this.m_Variable1Field == null) {
                    this.m_Variable1Field = new ModuleAttributeType();
                }
                return this.m_Variable1Field;
            }
            set {
                this.m_Variable1Field = value;
            }
        }
        
        /// <remarks/>
        public ModuleAttributeType Variable2 {
            get {
                if(this.m_Variable2Field == null) {
                    this.m_Variable2Field = new ModuleAttributeType();
                }
                return this.m_Variable2Field;
            }
            set {
                this.m_Variable2Field = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("Variable3toM")]
        public List<ModuleAttributeType> Variable3toM {
            get {
                if(this.m_Variable3toMField == null) {
                    this.m_Variable3toMField = new List<ModuleAttributeType>();
                }
                return this.m_Variable3toMField;
            }
            set {
                this.m_Variable3toMField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("VariableNtoP")]
        public List<ModuleAttributeType> VariableNtoP {
            get {
                if(this.m_VariableNtoPField == null) {
                    this.m_VariableNtoPField = new List<ModuleAttributeType>();
                }
                return this.m_VariableNtoPField;
            }
            set {
                this.m_VariableNtoPField = value;
            }
        }
        
        /// <remarks/>
        public CalculationForDriverTypeConstant Constant {
            get {
                if(this.m_ConstantField == null) {
                    this.m_ConstantField = new CalculationForDriverTypeConstant();
                }
                return this.m_ConstantField;
            }
            set {
                this.m_ConstantField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public CalculationForDriverTypeCalculationType CalculationType {
            get {
                return this.m_CalculationTypeField;
            }
            set {
                this.m_CalculationTypeField = value;
            }
        }
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.3082")]
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.siemens.com/Automation/2010/S7FP/Library/KnowledgeBase")]
    [System.Xml.Serialization.XmlRootAttribute(Namespace="http://www.siemens.com/Automation/2010/S7FP/Library/KnowledgeBase", IsNullable=true)]
    public class ModuleAttributeType : EntityBase<ModuleAttributeType> {
        
        private ModuleAttributeTypeModuleAttributeName m_ModuleAttributeNameField;
        
        private ModuleAttributeTypeModuleAttributeDataType m_ModuleAttributeDataTypeField;

        public bool GetValue(IFModule module, IHwcnInfo globalHwcnInfo, out int val) {
            if(module == null) {
                throw new ArgumentNullException("module");
            }
            if(globalHwcnInfo == null) {
                throw new ArgumentNullException("globalHwcnInfo");
            }
            bool ret = false;
            val = 0;
            SuccessCode result = default(SuccessCode);
            object peripheryAttribute = globalHwcnInfo.GetPeripheryAttribute(ModuleAttributeName.ToString(), module.FCpu.ExtractEncapsulatedCoreObject(), module.ExtractEncapsulatedCoreObject(), ref result, 0);
            if(result == SuccessCode.Ok) {
                Type type = peripheryAttribute.GetType();
                if(type == typeof(int)) {
                    val = (int)peripheryAttribute;
                    ret = true;
                } else if(type == typeof(uint)) {
                    uint uval = (uint)peripheryAttribute;
                    val = (int)uval;
                    ret = true;
                }
            }
            return ret;
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public ModuleAttributeTypeModuleAttributeName ModuleAttributeName {
            get {
                return this.m_ModuleAttributeNameField;
            }
            set {
                this.m_ModuleAttributeNameField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public ModuleAttributeTypeModuleAttributeDataType ModuleAttributeDataType {
            get {
                return this.m_ModuleAttributeDataTypeField;
            }
            set {
                this.m_ModuleAttributeDataTypeField = value;
            }
        }
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.3082")]
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://www.siemens.com/Automation/2010/S7FP/Library/KnowledgeBase")]
    public class CalculationForDriverTypeConstant : EntityBase<CalculationForDriverTypeConstant> {
        
        private string m_ConstantValueField;

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute(DataType="integer")]
        public string ConstantValue {
            get {
                return this.m_ConstantValueField;
            }
            set {
                this.m_ConstantValueField = value;
            }
        }
    }
}

#pragma warning restore 1591
