/*
 * Project repair step that makes the online language manager load all its objects, using the
 * manager host found in the repair context. The conversion flag and the lists are not read, and
 * Chain does nothing.
 */
namespace Siemens.Welrator.Hmi.Utah.Text
{
  using System.Collections.Generic;
  using System.Windows.Forms;
  using Siemens.Welrator.Hmi.Utah.Common.Base;
  using Siemens.Welrator.Hmi.Utah.Common.Utils.Helpers;
  using Siemens.Welrator.Hmi.Utah.Project;
  using Siemens.Welrator.Hmi.Utah.Device;

  public class RepairOnlineLanguages : IProjectRepairService
  {
    public RepairOnlineLanguages()
    {
    }

    public void Repair(IContext context, bool wasConverted, System.Collections.IList conversionInfo, System.Collections.IList openInfo)
    {
      // Needed to initialize the AttachedObjects
      IManagerHost managerHost = context.GetService(typeof(IManagerHost)) as IManagerHost;
      if (null != managerHost)
      {
        OnlineLanguageManager onlineLanguageMgr = managerHost[TypeResolver.OnlineLanguage] as OnlineLanguageManager;
        if (null != onlineLanguageMgr)
        {
          // A missing host, or a host without an OnlineLanguageManager, skips the load without any
          // message.
          onlineLanguageMgr.EnsureObjectsLoaded(MemberSelector.Default);
        }
      }
    }

    public void Chain(IContext context, System.Collections.IList actTypes)
    {
    }
  }
}
