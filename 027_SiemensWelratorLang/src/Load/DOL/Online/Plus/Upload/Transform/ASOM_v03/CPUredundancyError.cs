/*
 * Keeps the v02 CPUredundancyError behaviour and only sets a new v03 SWEventDefinition as its
 * parent transformer.
 */
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v02;



namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v03
{
	internal class CPUredundancyError : Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v02.CPUredundancyError
	{
		public CPUredundancyError()
		{
            this.Parent = new SWEventDefinition();
		}
	}
}
