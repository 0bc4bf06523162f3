namespace RALBENEX.Siemens.Welrator.Lang.Model.Blocks {
    using global::Siemens.Automation.ObjectFrame.Private;
    using RALBENEX.Siemens.Welrator.Lang.Model.Blocks;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Siemens.Automation.ObjectFrame.CodeGenerator", "20.0.0.0")]
    internal sealed class PLVersionFactory : global::Siemens.Automation.ObjectFrame.Private.IStructureFactory {
        
        public object CreateStructure() {
            return default(global::Siemens.Welrator.Lang.Model.Blocks.PLVersion);
        }
    }
}
