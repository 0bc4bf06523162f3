/*
 * Contract for checking whether an F-CPU needs a default safety program, and for creating and
 * updating its runtime group and blocks.
 */
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Common.FEngineDlc
{
    public interface ICpuDefaultSafetyProgram
    {
        bool HasDefaultFProgramToGenerate(IFCpu fCpu);
        void CreateDefaultRuntimegroup(IFCpu fCpu);
        void CreateDefaultBlocks(IFCpu fCpu);
        void Update(IFCpu fCpu);
    }
}
