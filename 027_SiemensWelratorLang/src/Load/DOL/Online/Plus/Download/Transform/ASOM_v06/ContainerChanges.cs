/*
 * Keeps the ASOM_v05 ContainerChanges transform and only replaces its Parent with a new
 * ASObjectSimple.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.Loader.AsomWriter.DACPrivate;
using Siemens.Welrator.Lang.Loader.AsomWriter.DACPrivate.ASOM_v01;
using Siemens.Welrator.Lang.Loader.AsomWriter.DACPrivate.Internal;
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v05;
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.Transformator;
using Siemens.Welrator.Lang.Utilities;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v06
{
  internal class ContainerChanges : ASOM_v05.ContainerChanges
  {
    public ContainerChanges()
    {
      // This runs after the base constructor, so the ASObjectSimple set here replaces any Parent
      // assigned there.
      Parent = new ASObjectSimple();
    }
  }
}
