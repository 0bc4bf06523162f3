/*
 * Keeps the v02 IOaccessError behaviour and only sets a new v03 SWEventDefinition as its parent
 * transformer.
 */
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v02;



namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v03
{
	internal class IOaccessError : Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v02.IOaccessError
	{
		public IOaccessError()
		{
            this.Parent = new SWEventDefinition();
		}
	}
}
