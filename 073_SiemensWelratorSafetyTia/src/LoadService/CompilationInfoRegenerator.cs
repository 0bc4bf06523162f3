/*
 * Creates a new failsafe compilation-info object under the F-CPU's failsafe info core, then zeroes
 * its compilation type, both signatures and its last generation time. The F-CPU is captured once
 * in the constructor, and each call to Regenerate creates another instance and reports success.
 */
using Siemens.Automation.CommonServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Model;

namespace Siemens.Welrator.Safety.Tia.LoadService
{
    /// <summary>
    /// Regenerate the compilation info based on offline FProgram
    /// </summary>
    internal class CompilationInfoRegenerator : IDataRegenerator
    {
        private readonly IFCpu m_FCpu;
        public CompilationInfoRegenerator(IOnlineRegenerationData onlineRegenerationData)
        {
            m_FCpu = onlineRegenerationData.FCpu;
        }

        public bool Regenerate()
        {
            CreateCompiliationInfo(m_FCpu.CpuModel.FailsafeInfoCore);
            return true;
        }

        private void CreateCompiliationInfo(ICoreObject failsafeInfoCore)
        {
            // The new object is created in the context of the failsafe info core, which is also
            // handed to the factory.
            ICoreObject failsafeCompilationInfo = FailsafeCompilationInfo.CreateInstance(failsafeInfoCore.Context, failsafeInfoCore);
            this.CleanModelAttributeSets(failsafeCompilationInfo.GetAttributeSet<IFailsafeCompilationInfo>());
        }

        private void CleanModelAttributeSets(IFailsafeCompilationInfo failsafeCompilationInfo)
        {
            // All four values are set to 0, so the new info carries no signature and no generation
            // time.
            failsafeCompilationInfo.CompilationType = 0;
            failsafeCompilationInfo.OverallSignature = 0;
            failsafeCompilationInfo.TimeLastGen = 0;
            failsafeCompilationInfo.OverallSystemSignature = 0;
        }
    }
}
