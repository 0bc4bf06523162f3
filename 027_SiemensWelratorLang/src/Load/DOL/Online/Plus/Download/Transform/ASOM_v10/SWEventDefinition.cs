/*
 * Extends ASOM_v09.SWEventDefinition and sets Parent to a new EventDefinition instance.
 */
namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v10
{
   internal class SWEventDefinition : ASOM_v09.SWEventDefinition
   {
      public SWEventDefinition()
      {
         Parent = new EventDefinition();
      }
   }
}
