/*
 * Declares one operation that runs an extraction over a single F runtime group.
 */
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.TreeProtectors.GlobalData
{
    interface IGlobalFProgramContextCreatorTreeExtractor
    {
        void Extract(IFRuntimegroup runtimeGroup);
    }
}
