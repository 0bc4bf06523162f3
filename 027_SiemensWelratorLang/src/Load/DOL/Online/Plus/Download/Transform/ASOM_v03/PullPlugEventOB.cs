namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v03
{
    internal class PullPlugEventOB : ASOM_v02.PullPlugEventOB
    {
        /// <summary>
        /// Initializes a new instance of the PullPlugEventOB class.
        /// </summary>
        public PullPlugEventOB()
        {
            // Links this block to this format's OB as its parent.
            this.Parent = new OB();
        }
    }
}
