/*
 * Extends ASOM_v09.TransformationEvent; its constructor assigns this namespace's SWEventDefinition
 * to Parent.
 */
namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v10
{
   internal class TransformationEvent : ASOM_v09.TransformationEvent
   {
      public TransformationEvent()
      {
         Parent = new SWEventDefinition();
      }
   }
}
