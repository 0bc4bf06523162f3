/*
 * v06 QArea transform whose Parent is a ControllerArea named "QArea".
 */
namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v06
{
	internal class QArea : ASOM_v05.QArea
	{
		public QArea()
		{
			this.Parent = new ControllerArea("QArea");
		}
	}
}
