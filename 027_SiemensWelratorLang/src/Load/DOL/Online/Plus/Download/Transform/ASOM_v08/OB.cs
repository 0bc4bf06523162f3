/*
 * Inherits ASOM_v07.OB and adds only a constructor setting Parent to a new FunctionalObjectWithDB;
 * ASOM_v08 OB transformers use this as Parent.
 */
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v07;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v08
{
  internal class OB : Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v07.OB
  {
    public OB()
    {
      Parent = new FunctionalObjectWithDB();
    }
  }
}
