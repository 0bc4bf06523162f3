using System;
using Siemens.Automation.Basics.Extensions;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.Additionals
{
    internal class CompileTimeUpdateClient : IUpdateFCompileInfo
    {
        public void Update(IFCpu fCpu)
        {
            // One timestamp is shared so the program and all its runtime groups carry the same
            // compile time, in UTC.
            var now = DateTime.UtcNow;
            fCpu.FailsafeProgram.CompileTime = now;
            fCpu.FailsafeProgram.Runtimegroups.ForEach(t => { t.CompileTime = now; });
        }
    }
}
