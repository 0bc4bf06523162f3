/*
 * Extends ASOM_v09.TransformationOB, replacing Parent with this namespace's OB at construction.
 */
namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v10
{
   internal class TransformationOB : ASOM_v09.TransformationOB
   {
      public TransformationOB()
      {
         Parent = new OB();
      }
   }
}
