/*
 * Reuses the v02 OB and chains it under a new v03 FunctionalObjectWithDB, so OB-based transformers
 * sit on the block chain.
 */
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v02;


namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v03
{
	internal class OB : Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v02.OB
	{
        public OB()
        {
            this.Parent = new FunctionalObjectWithDB();
        }
    }
}
