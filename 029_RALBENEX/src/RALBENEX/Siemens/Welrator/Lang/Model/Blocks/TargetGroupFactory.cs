namespace RALBENEX.Siemens.Welrator.Lang.Model.Blocks {
    using global::Siemens.Automation.ObjectFrame.Private;
    using RALBENEX.Siemens.Welrator.Lang.Model.Blocks;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Siemens.Automation.ObjectFrame.CodeGenerator", "20.0.0.0")]
    internal sealed class TargetGroupFactory : global::Siemens.Automation.ObjectFrame.Private.IEnumerationFactory {
        
        public object CreateEnumeration(int value) {
            return ((global::Siemens.Welrator.Lang.Model.Blocks.TargetGroup)(value));
        }
    }
}
