/*
 * Extends ASOM_v09.ProfileEventOB, assigning this namespace's OB to Parent.
 */
namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v10
{
   internal class ProfileEventOB : ASOM_v09.ProfileEventOB
   {
      public ProfileEventOB()
      {
         Parent = new OB();
      }
   }
}
