/*
 * Extends ASOM_v08.TransformationOB with a new OB as Parent, replacing any Parent the base
 * constructor set.
 */
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v08;

namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v09
{
	internal class TransformationOB : ASOM_v08.TransformationOB
	{
		#region Constructors
		public TransformationOB()
		{
			Parent = new OB();
		}// TransformationOB
		#endregion
	}// class TransformationOB
}// namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v09
