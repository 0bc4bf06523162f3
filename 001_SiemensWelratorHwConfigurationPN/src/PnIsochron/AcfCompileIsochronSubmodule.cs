using Siemens.Automation.Basics;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Acf;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Welrator.HwConfiguration.Basics.Meta;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.Basics.Utilities.BLWrapper;
using Siemens.Welrator.HwConfiguration.PNFunctions.PnIsochron;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.PnIsochron
{
  /// <summary>
  /// Provide the 'GetIsochronousModeData' for the isochronous submodul Acfs.
  /// This is the compile time implementation of the methods.
  /// </summary>
  [Acf("AcfCompileIsochronSubmodule", 15, 1, 0, 0)]
  class AcfCompileIsochronSubmodule : AcfBase
  {
    /// <summary>
    /// Ctor
    /// </summary>
    /// <param name="acfInfo"></param>
    public AcfCompileIsochronSubmodule(IAcfInfo acfInfo)
      : base(acfInfo)
    {
    }

    /// <summary>
    /// Initiate the ACF
    /// </summary>
    /// <param name="mgr"></param>
    public override void InitAcf(IAcfManager mgr)
    {
      base.InitAcf(mgr);
      // Both names are registered on the object the ACF is attached to and must match the names
      // used in PrepareRemove.
      AcfManager.ConfigObject.BaseActions.RegisterMethod("GetIsochronousModeData", GenericMethodGetIsochronousModeData);
      AcfManager.ConfigObject.BaseActions.RegisterMethod("SetIsochronousModeData", GenericMethodSetIsochronousModeData);
    }


    /// <summary>
    /// event directly before ACF removal
    /// </summary>
    public override void PrepareRemove()
    {
      base.PrepareRemove();

      // remove method registrations
      AcfManager.ConfigObject.BaseActions.UnregisterMethod("GetIsochronousModeData");
      AcfManager.ConfigObject.BaseActions.UnregisterMethod("SetIsochronousModeData");
    }

    /// <summary>
    /// Execution of the method for the GetIsochronousModeData method.
    /// </summary>
    /// <param name="methodData">IMethodData</param>
    private void GenericMethodGetIsochronousModeData(IMethodData methodData)
    {
      // ReturnValue is left untouched here, unlike the later early exits, which all return false.
      if (methodData == null || methodData.ConfigObject == null)
      {
        return;
      }

      // by default we return false, if some consistency requirement is not fullfilled we won't calculate
      // the generic isochronous module relevant data
      methodData.ReturnValue = false;
      // Each guard below returns with ReturnValue false, so callers see false whenever the CPU is
      // not isochronous, the submodule is not in clock-sync mode or the compile service cannot be
      // loaded.
      IConfigBase iochronousSubmodule = methodData.ConfigObject;
      IConfigBase cpu = NavigationUtilities.GetCpuOfModule(iochronousSubmodule);
      if (cpu == null)
      {
        return;
      }

      AttributeAccessCode attributeAccessCode = new AttributeAccessCode();
      if (!cpu.AttributeAccess.GetAnyAttribute<bool>("PnIsochron", attributeAccessCode, false))
      {
        return;
      }

      // A fresh access code is taken for the second read rather than reusing the one of the CPU
      // read.
      if (!iochronousSubmodule.AttributeAccess.GetAnyAttribute<bool>("ClockSyncMode", attributeAccessCode.GetNew(), false))
      {
        return;
      }

      IWorkingContextProvider wc = iochronousSubmodule.CoreObject.GetCoreService(typeof(IWorkingContextProvider)) as IWorkingContextProvider;
      if (wc == null)
      {
        return;
      }

      IIsochronCompileServiceDlc iCompileService = wc.WorkingContext.DlcManager.Load("Siemens.Welrator.HwConfiguration.PNFunctions.PnIsochron.IsochronCompileServiceDlc") as IIsochronCompileServiceDlc;
      if (iCompileService == null)
      {
        return;
      }

      methodData.ReturnValue = iCompileService.GetCentralIsochronousModeData(cpu, iochronousSubmodule);
      return;
    }

    /// <summary>
    /// Execution of the method for the SetIsochronousModeData method.
    /// </summary>
    /// <param name="methodData">IMethodData</param>
    private void GenericMethodSetIsochronousModeData(IMethodData methodData)
    {
      if (methodData == null || methodData.ConfigObject == null)
      {
        return;
      }

      IConfigBase iChronousSubmodule = methodData.ConfigObject;

      // The submodule is switched to clock-sync mode before the CPU attributes are set from the
      // data record.
      iChronousSubmodule.AttributeAccess.SetAnyAttribute<bool>("ClockSyncMode", true);
      ICoreObject cpu = NavigationUtilities.GetCpuOfModule(iChronousSubmodule.CoreObject);
      // A missing or non-byte-array "DataRecord" argument is passed on as null.
      IsochronUploadHelper.GetInstance().SetCpuRelevantAttributes(cpu, methodData.Arguments["DataRecord"] as byte[]);   

      methodData.ReturnValue = true;
    }
  }
}
