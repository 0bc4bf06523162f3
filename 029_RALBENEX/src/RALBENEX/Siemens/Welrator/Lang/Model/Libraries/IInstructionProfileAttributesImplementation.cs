namespace RALBENEX.Siemens.Welrator.Lang.Model.Libraries {
    using global::Siemens.Automation.ObjectFrame;
    using global::Siemens.Automation.ObjectFrame.Adapter;
    using global::Siemens.Automation.ObjectFrame.Private;
    using global::Siemens.Automation.ObjectFrame.Meta;
    using global::Siemens.Automation.ObjectFrame.Notification;
    using System.Diagnostics.CodeAnalysis;
    using RALBENEX.Siemens.Welrator.Lang.Model.Libraries;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Siemens.Automation.ObjectFrame.CodeGenerator", "20.0.0.0")]
    internal sealed class IInstructionProfileAttributesImplementation : global::Siemens.Automation.ObjectFrame.Private.FixedAttributeSet, global::Siemens.Welrator.Lang.Model.Libraries.IInstructionProfileAttributes {
        
        internal IInstructionProfileAttributesImplementation(global::Siemens.Automation.ObjectFrame.ICoreObject myCoreObject) : 
                base(myCoreObject, ((global::Siemens.Automation.ObjectFrame.Meta.AttributeSetId)(2241537))) {
        }
        
        public bool Default {
            get {
                using (this.StateEnterForRead()) {
                    return this.ProtectedGetAttributeBool(0);
                }
            }
            set {
                this.ProtectedSetAttributeWithStateHandling(0, value, true, true, true);
            }
        }
        
        public global::Siemens.Automation.ObjectFrame.CoreXmlBlob ProfileData {
            get {
                using (this.StateEnterForRead()) {
                    return ((global::Siemens.Automation.ObjectFrame.CoreXmlBlob)(this.ProtectedGetAttribute(1)));
                }
            }
            set {
                this.ProtectedSetAttributeWithStateHandling(1, value, true, true, true);
            }
        }
        
        public string XmlString {
            get {
                using (this.StateEnterForRead()) {
                    return this.ProtectedGetAttributeString(2);
                }
            }
            set {
                this.ProtectedSetAttributeWithStateHandling(2, value, true, true, true);
            }
        }
    }
}
