using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v07;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v08
{
	/// <summary>
	/// Tranformer for Transformation OB
	/// </summary>
	internal class TransformationOB : Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v07.TransformationOB
	{
		/// <summary>
		/// Constructor of Transformation OB
		/// </summary>
		public TransformationOB()
		{
			// The parent is this version's OB, so the transformation block sits under
			// FunctionalObjectWithDB.
			Parent = new OB();
		}
	}
}
