/*
 * Plain data holder that pairs one instance-to-update info with its list of template values and a
 * PrivateCompilerSelector string.
 */
using System.Collections.Generic;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.UpdateAllCalls
{
  internal class InstanceToUpdateInfoAndTemplateValues
  {
    public IInstanceToUpdateInfo InstanceToUpdateInfo { get; set; }
    public IList<TemplateValue> TemplateValues { get; set; }
    public string PrivateCompilerSelector { get; set; }
  }
}
