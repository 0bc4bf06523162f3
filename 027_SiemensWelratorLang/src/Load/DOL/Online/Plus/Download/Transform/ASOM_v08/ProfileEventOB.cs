using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v07;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v08
{
	/// <summary>
	/// Tranformer class for Profile Event OB
	/// </summary>
	internal class ProfileEventOB : Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v07.ProfileEventOB
  {
		/// <summary>
		/// Constructor of Profile Event OB
		/// </summary>
		public ProfileEventOB()
    {
      // The parent is this version's OB, so the profile event block sits under
      // FunctionalObjectWithDB.
      Parent = new OB();
    }
  }
}
