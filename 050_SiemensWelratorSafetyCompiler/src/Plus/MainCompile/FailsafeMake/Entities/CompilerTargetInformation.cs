/*
 * Wraps an F-CPU and, once in the constructor, derives the target PLC type and the safety system
 * version from its settings, exposing all three read-only through ICompilerMacroTargetInformation.
 */
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.Safety.Interface.CodeGeneration;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.Entities
{
    internal class CompilerTargetInformation : ICompilerMacroTargetInformation
    {
        public CompilerTargetInformation(IFCpu cpu)
        {
            FCpu = cpu;
            // Only three PLC scopes map to a target; for example, CPU_1500 gives PlcType._1500.
            switch (cpu.TypeInformation.PlcType)
            {
                case PlcScope.WELRATOR_S7_1500_SW: // the software S7-1500
                    TargetType = PlcType.WinAC;
                    break;
                case PlcScope.CPU_1500:
                    TargetType = PlcType._1500;
                    break;
                case PlcScope.Cpu_1516pro:
                    TargetType = PlcType._1500_TF;
                    break;
                default:
                    // Any other scope makes construction fail, so no instance exists with an unset
                    // TargetType.
                    throw new System.InvalidOperationException("Cpu Target type invalid.");
            }

            SafetySystemVersion = new MacroSafetySystemVersion(cpu.FProgramSettings.SafetySystemVersion);
        }

        public IFCpu FCpu { get; }

        public PlcType TargetType { get; }


        public MacroSafetySystemVersion SafetySystemVersion { get; }
    }
}
