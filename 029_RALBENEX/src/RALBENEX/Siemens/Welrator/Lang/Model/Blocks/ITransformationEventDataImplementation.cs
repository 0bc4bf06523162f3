namespace RALBENEX.Siemens.Welrator.Lang.Model.Blocks {
    using global::Siemens.Automation.ObjectFrame;
    using global::Siemens.Automation.ObjectFrame.Adapter;
    using global::Siemens.Automation.ObjectFrame.Private;
    using global::Siemens.Automation.ObjectFrame.Meta;
    using global::Siemens.Automation.ObjectFrame.Notification;
    using System.Diagnostics.CodeAnalysis;
    using RALBENEX.Siemens.Welrator.Lang.Model.Blocks;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Siemens.Automation.ObjectFrame.CodeGenerator", "20.0.0.0")]
    internal sealed class ITransformationEventDataImplementation : global::Siemens.Automation.ObjectFrame.Private.FixedAttributeSet, global::Siemens.Welrator.Lang.Model.Blocks.ITransformationEventData {
        
        internal ITransformationEventDataImplementation(global::Siemens.Automation.ObjectFrame.ICoreObject myCoreObject) : 
                base(myCoreObject, ((global::Siemens.Automation.ObjectFrame.Meta.AttributeSetId)(2240541))) {
        }
        
        public ushort TrafoDBNumber {
            get {
                using (this.StateEnterForRead()) {
                    return this.ProtectedGetAttributeUInt16(0);
                }
            }
            set {
                this.ProtectedSetAttributeWithStateHandling(0, value, true, true, true);
            }
        }
    }
}
