/*
 * Extends ASOM_v09.SynchronousCycleEvent; its constructor sets Parent to this namespace's
 * SWEventDefinition.
 */
namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v10
{
   internal class SynchronousCycleEvent : ASOM_v09.SynchronousCycleEvent
   {
      public SynchronousCycleEvent()
      {
         Parent = new SWEventDefinition();
      }
   }
}
