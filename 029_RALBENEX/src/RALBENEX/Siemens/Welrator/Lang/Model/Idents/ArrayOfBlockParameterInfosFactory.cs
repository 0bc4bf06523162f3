using Siemens.Automation.Base;
using Siemens.Automation.Base.Utilities;
using Siemens.Automation.API;
using Siemens.Automation.Tracer;
using C = Siemens.Automation.ObjectFrame;
using Siemens.Automation.CommonServices.ObjectFrame;
using Siemens.Welrator.Lang.Model.Idents;
namespace RALBENEX.Siemens.Welrator.Lang.Model.Idents
{
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Siemens.Automation.ObjectFrame.CodeGenerator", "20.0.0.0")]
    internal sealed class ArrayOfBlockParameterInfosFactory : C.Private.IArrayFactory
    {
        public C.CoreArray CreateArray()
        {
            return new ArrayOfBlockParameterInfos();
        }
        public global::Siemens.Automation.ObjectFrame.Private.CoreArrayBuffer CreateArrayBuffer()
        {
            return new ArrayOfBlockParameterInfosBuffer();
        }
    }
}
