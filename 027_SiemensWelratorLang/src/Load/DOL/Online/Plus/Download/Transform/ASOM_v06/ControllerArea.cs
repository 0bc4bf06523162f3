/*
 * Keeps the ASOM_v05 ControllerArea transform; the constructor hands the area name unchanged to
 * the base constructor, then sets Parent to a new DataInterface, replacing any Parent the base
 * assigned.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.OMSPlus.Managed;
using Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.SPLOMSPlus;
using JetBrains.Annotations;
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v05;
using Siemens.Welrator.Lang.Loader.AsomWriter.DACPrivate;
using Siemens.Welrator.Lang.Loader.AsomWriter.DACPrivate.ASOM_v01;
using Siemens.Welrator.Lang.Utilities;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v06
{
  internal class ControllerArea : ASOM_v05.ControllerArea
  {
    public ControllerArea(string areaName) : base(areaName)
    {
      Parent = new DataInterface();
    }
  }
}
