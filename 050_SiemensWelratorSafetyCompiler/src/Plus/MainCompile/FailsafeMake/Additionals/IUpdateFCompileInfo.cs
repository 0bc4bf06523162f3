/*
 * Declares one operation that updates F compile info for an F CPU.
 */
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.Additionals
{
    internal interface IUpdateFCompileInfo
    {
        void Update(IFCpu fCpu);
    }
}
