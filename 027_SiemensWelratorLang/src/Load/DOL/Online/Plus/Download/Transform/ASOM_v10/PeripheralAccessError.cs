/*
 * Extends ASOM_v09.PeripheralAccessError; its constructor assigns this namespace's
 * SWEventDefinition to Parent.
 */
namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v10
{
   internal class PeripheralAccessError : ASOM_v09.PeripheralAccessError
   {
      public PeripheralAccessError()
      {
         Parent = new SWEventDefinition();
      }
   }
}
