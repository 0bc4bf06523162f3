namespace RALBENEX.Siemens.Welrator.Lang.Model.Blocks {
    using global::Siemens.Automation.ObjectFrame.Private;
    using RALBENEX.Siemens.Welrator.Lang.Model.Blocks;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Siemens.Automation.ObjectFrame.CodeGenerator", "20.0.0.0")]
    internal sealed class ILoadablePlusDataBlockDataFactory : global::Siemens.Automation.ObjectFrame.Private.IAttributeSetFactory {
        
        public global::Siemens.Automation.ObjectFrame.IAttributeSet CreateAttributeSet(global::Siemens.Automation.ObjectFrame.ICoreObject obj) {
            return new RALBENEX.Siemens.Welrator.Lang.Model.Blocks.ILoadablePlusDataBlockDataImplementation(obj);
        }
    }
}
