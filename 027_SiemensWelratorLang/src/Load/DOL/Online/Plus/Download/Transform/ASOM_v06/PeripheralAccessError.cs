/*
 * v06 PeripheralAccessError transform whose Parent is a v06 SWEventDefinition.
 */
namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v06
{
	internal class PeripheralAccessError : ASOM_v05.PeripheralAccessError
	{
		public PeripheralAccessError()
		{
			this.Parent = new SWEventDefinition();
		}
	}
}
