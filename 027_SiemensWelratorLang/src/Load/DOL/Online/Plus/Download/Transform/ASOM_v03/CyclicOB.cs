namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v03 
{
    /// <summary>
    /// Cyclic block mapping whose parent chain goes through OB.
    /// </summary>
    internal class CyclicOB : Load.DOL.Online.Plus.Download.Transform.ASOM_v02.CyclicOB
    {
        public CyclicOB()
        {
            this.Parent = new OB();
        }
    }
}
