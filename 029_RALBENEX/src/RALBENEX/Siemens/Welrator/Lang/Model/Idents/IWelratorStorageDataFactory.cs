using Siemens.Automation.Base;
using Siemens.Automation.Base.Utilities;
using Siemens.Automation.API;
using C = Siemens.Automation.ObjectFrame;
using Siemens.Automation.CommonServices.ObjectFrame;

namespace RALBENEX.Siemens.Welrator.Lang.Model.Idents
{
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Siemens.Automation.ObjectFrame.CodeGenerator", "20.0.0.0")]
    internal sealed class IWelratorStorageDataFactory : C.Private.IAttributeSetFactory
    {
        public C.IAttributeSet CreateAttributeSet(C.ICoreObject obj)
        {
            return new ISimaticStorageDataImplementation(obj);
        }
    }
}
