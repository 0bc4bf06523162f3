using System.Linq;
using Siemens.Welrator.Safety.Convert.Services;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.Utilities;

namespace Siemens.Welrator.Safety.Convert.ConvertTasks.PostConvert
{
  /// <summary>
  /// This class is used to prepare FLast-CompileSignatures for runtimegroups that use F-Proxy.
  /// F-Proxy uses the compile signature of all fobs to assemble the Profibus CRC.
  /// If a flexi F-Link was present in older versions, the compile signature might not be up to date, and the device would incorrectly deploy device switching.
  /// --> Reset CompileSignature to distract device switching.
  /// </summary>
  internal class ResetFobCompileSignatureIfFlexiFLinkUsedTask : BaseConvertTask<MainConvertContext>
  {
    public override void Run()
    {
      // Only Plus F-CPUs that have at least one F-communication are affected. All others keep
      // their compile signatures.
      if (Context.IsFCpu && Context.FCpu.TypeInformation.IsPlus && Context.FCpu.FCommunications.Any())
      {
        foreach (IFRuntimegroup runtimegroup in Context.FCpu.FailsafeProgram.Runtimegroups)
        {
          IFOrganisationBlock fob;
          if (TryGetFOrganisationBlock(runtimegroup, out fob))
          {
            // Zero marks the signature as not current, so the next compile has to produce a fresh
            // one.
            fob.CompileSignature = 0;
          }
        }
      }
    }

    /// <summary>
    /// Returns true only when the runtime group has a valid F-OB and its safety main caller really
    /// is an organisation block.
    /// </summary>
    private bool TryGetFOrganisationBlock(IFRuntimegroup rtg, out IFOrganisationBlock fob)
    {
      fob = null;
      if (rtg.HasValidFob)
      {
        // A null MainBlocks or a caller of another type leaves fob null, and the method then
        // returns false.
        fob = rtg.MainBlocks?.SafetyMainCaller as IFOrganisationBlock;
      }

      return fob != null;
    }
  }
}
