/*
 * Marks an F-CPU's hardware configuration as needing compilation again after conversion. Run skips
 * contexts without an F-CPU; otherwise it resets the CPU's signatures through the signing service
 * and then flags the same core object as dirty with the change observer.
 */
using System;
using Siemens.Welrator.HwConfiguration.Basics.Services.ChangeObserver;
using Siemens.Welrator.HwConfiguration.FHwcn.Safety;
using Siemens.Welrator.Safety.Convert.Services;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Convert.ConvertTasks.PostConvert
{
  internal class ResetHwccAndMakeHwCompileNecessaryTask : BaseConvertTask<MainConvertContext>
  {
    private readonly IFCpuSigning m_FCpuSigning;
    private readonly IHwcnChangeObserver m_HwcnChangeObserver;

    public ResetHwccAndMakeHwCompileNecessaryTask(IFCpuSigning fCpuSigning, IHwcnChangeObserver hwcnChangeObserver)
    {
      // Both dependencies are required, so a null one fails at construction rather than later in
      // Run.
      m_FCpuSigning = fCpuSigning ?? throw new ArgumentNullException(nameof(fCpuSigning));
      m_HwcnChangeObserver = hwcnChangeObserver ?? throw new ArgumentNullException(nameof(hwcnChangeObserver));
    }

    public override void Run()
    {
      if (!Context.IsFCpu)
        return;

      m_FCpuSigning.ResetSignatures(Context.FCpu.ExtractEncapsulatedCoreObject());
      m_HwcnChangeObserver.SetDirty(Context.FCpu.ExtractEncapsulatedCoreObject());
    }
  }
}
