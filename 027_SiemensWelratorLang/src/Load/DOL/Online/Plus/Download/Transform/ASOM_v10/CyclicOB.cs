namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v10
{
    /// <summary>
    /// Element of class Cyclic OB
    /// </summary>
    internal class CyclicOB : global::Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v09.CyclicOB
    {
        /// <summary>
        /// constructor
        /// </summary>
        public CyclicOB()
        {
            // The parent chain for cyclic OBs runs through the generic OB.
            Parent = new OB();
        }
    }
}
