/*
 * A Transformer for ASObjectES whose constructor assigns a new ASObjectES as its Parent.
 */
namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v01
{
	internal class SWObject: Transformer<ASObjectES>
	{
		public SWObject(): base()
		{
			this.Parent = new ASObjectES();
		}
	}
}
