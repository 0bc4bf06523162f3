namespace RALBENEX.Siemens.Welrator.Lang.Model.Blocks {
    using global::Siemens.Automation.ObjectFrame;
    using global::Siemens.Automation.ObjectFrame.Adapter;
    using global::Siemens.Automation.ObjectFrame.Private;
    using global::Siemens.Automation.ObjectFrame.Meta;
    using global::Siemens.Automation.ObjectFrame.Notification;
    using System.Diagnostics.CodeAnalysis;
    using RALBENEX.Siemens.Welrator.Lang.Model.Blocks;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Siemens.Automation.ObjectFrame.CodeGenerator", "20.0.0.0")]
    internal sealed class ICodeBlockDataImplementation : global::Siemens.Automation.ObjectFrame.Private.FixedAttributeSet, global::Siemens.Welrator.Lang.Model.Blocks.ICodeBlockData {
        
        internal ICodeBlockDataImplementation(global::Siemens.Automation.ObjectFrame.ICoreObject myCoreObject) : 
                base(myCoreObject, ((global::Siemens.Automation.ObjectFrame.Meta.AttributeSetId)(2240523))) {
        }
        
        public global::Siemens.Welrator.Lang.Model.Blocks.CompilerFlags ConfiguredFlags {
            get {
                using (this.StateEnterForRead()) {
                    return ((global::Siemens.Welrator.Lang.Model.Blocks.CompilerFlags)(this.ProtectedGetAttributeEnumInt32(0)));
                }
            }
            set {
                this.ProtectedSetAttributeWithStateHandling(0, value, true, true, true);
            }
        }
        
        public global::Siemens.Welrator.Lang.Model.Blocks.ProgrammingLanguage SubLanguage {
            get {
                using (this.StateEnterForRead()) {
                    return ((global::Siemens.Welrator.Lang.Model.Blocks.ProgrammingLanguage)(this.ProtectedGetAttributeEnumInt32(1)));
                }
            }
            set {
                this.ProtectedSetAttributeWithStateHandling(1, value, true, true, true);
            }
        }
    }
}
