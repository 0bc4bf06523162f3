/*
 * Keeps the ASOM_v05 DataType transform and only sets Parent to a new DataInterface.
 */
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v05;
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.Transformator;

namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v06
{
  internal class DataType : ASOM_v05.DataType
  {
    public DataType()
    {
      Parent = new DataInterface();
    }
  }
}
