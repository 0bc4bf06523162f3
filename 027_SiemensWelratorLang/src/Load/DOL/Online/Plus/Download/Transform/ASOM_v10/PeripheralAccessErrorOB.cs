/*
 * Extends ASOM_v09.PeripheralAccessErrorOB, replacing Parent with this namespace's OB after base
 * construction.
 */
namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v10
{
   internal class PeripheralAccessErrorOB : ASOM_v09.PeripheralAccessErrorOB
   {
      public PeripheralAccessErrorOB()
      {
         Parent = new OB();
      }
   }
}
