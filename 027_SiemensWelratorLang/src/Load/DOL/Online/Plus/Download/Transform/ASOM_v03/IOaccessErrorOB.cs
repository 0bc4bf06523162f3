/*
 * Extends the ASOM_v02 transformation of the same name and only sets a new OB as its parent.
 */
namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v03 
{
    internal class IOaccessErrorOB : Load.DOL.Online.Plus.Download.Transform.ASOM_v02.IOaccessErrorOB
    {
        public IOaccessErrorOB()
        {
            this.Parent = new OB();
        }
    }
}
