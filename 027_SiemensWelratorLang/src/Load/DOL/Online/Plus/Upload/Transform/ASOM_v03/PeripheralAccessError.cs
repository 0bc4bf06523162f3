/*
 * Inherits the v02 PeripheralAccessError unchanged except that its parent transformer is a freshly
 * created v03 SWEventDefinition.
 */
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v02;



namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v03
{
	internal class PeripheralAccessError : Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v02.PeripheralAccessError
	{
		public PeripheralAccessError()
		{
            this.Parent = new SWEventDefinition();
		}

	}
}
