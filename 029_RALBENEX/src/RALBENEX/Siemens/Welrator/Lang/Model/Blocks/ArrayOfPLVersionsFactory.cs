namespace RALBENEX.Siemens.Welrator.Lang.Model.Blocks {
    using global::Siemens.Automation.ObjectFrame.Private;
    using RALBENEX.Siemens.Welrator.Lang.Model.Blocks;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Siemens.Automation.ObjectFrame.CodeGenerator", "20.0.0.0")]
    internal sealed class ArrayOfPLVersionsFactory : global::Siemens.Automation.ObjectFrame.Private.IArrayFactory {
        
        public global::Siemens.Automation.ObjectFrame.CoreArray CreateArray() {
            return new global::Siemens.Welrator.Lang.Model.Blocks.ArrayOfPLVersions();
        }
        
        public global::Siemens.Automation.ObjectFrame.Private.CoreArrayBuffer CreateArrayBuffer() {
            return new global::Siemens.Welrator.Lang.Model.Blocks.ArrayOfPLVersionsBuffer();
        }
    }
}
