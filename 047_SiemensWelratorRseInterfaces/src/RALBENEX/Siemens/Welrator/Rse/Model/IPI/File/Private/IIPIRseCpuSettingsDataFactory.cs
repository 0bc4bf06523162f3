namespace RALBENEX.Siemens.Welrator.Rse.Model.IPI.File.Private {
    using global::Siemens.Automation.ObjectFrame;
    using global::Siemens.Automation.ObjectFrame.Meta;
    using RALBENEX.Siemens.Welrator.Rse.Model.IPI.File.Private;

    
    /// <summary>
    /// Factory for the IPI attribute set "IIPIRseCpuSettingsData"
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Siemens.Automation.ObjectFrame.CodeGenerator", "20.0.0.0")]
    internal sealed class IIPIRseCpuSettingsDataFactory : global::Siemens.Automation.ObjectFrame.Private.IAttributeSetFactory {
        
        public IAttributeSet CreateAttributeSet(ICoreObject obj) {
            return new IIPIRseCpuSettingsDataImplementation(obj);
        }
    }
}
