namespace RALBENEX.Siemens.Welrator.Lang.Model.Blocks {
    using System;
    using global::Siemens.Automation.ObjectFrame;
    using global::Siemens.Automation.ObjectFrame.Adapter;
    using global::Siemens.Automation.ObjectFrame.Private;
    using global::Siemens.Automation.ObjectFrame.Meta;
    using global::Siemens.Automation.ObjectFrame.Notification;
    using System.Diagnostics.CodeAnalysis;
    using RALBENEX.Siemens.Welrator.Lang.Model.Blocks;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Siemens.Automation.ObjectFrame.CodeGenerator", "20.0.0.0")]
    internal sealed class IBracketGroupConfigurationDataImplementation : global::Siemens.Automation.ObjectFrame.Private.FixedAttributeSet, global::Siemens.Welrator.Lang.Model.Blocks.IBracketGroupConfigurationData {
        
        internal IBracketGroupConfigurationDataImplementation(global::Siemens.Automation.ObjectFrame.ICoreObject myCoreObject) : 
                base(myCoreObject, ((global::Siemens.Automation.ObjectFrame.Meta.AttributeSetId)(2240519))) {
        }
        
        public global::Siemens.Automation.ObjectFrame.CoreBlob DataStore {
            get {
                using (this.StateEnterForRead()) {
                    return ((global::Siemens.Automation.ObjectFrame.CoreBlob)(this.ProtectedGetAttribute(0)));
                }
            }
            set {
                this.ProtectedSetAttributeWithStateHandling(0, value, true, true, true);
            }
        }
        
        public long DataStoreDataVersion {
            get {
                using (this.StateEnterForRead()) {
                    return this.ProtectedGetAttributeInt64(1);
                }
            }
            set {
                this.ProtectedSetAttributeWithStateHandling(1, value, true, true, true);
            }
        }
        
        public System.Guid OriginatorId {
            get {
                using (this.StateEnterForRead()) {
                    return this.ProtectedGetAttributeGuid(2);
                }
            }
            set {
                this.ProtectedSetAttributeWithStateHandling(2, value, true, true, true);
            }
        }
    }
}
