namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v03
{
    internal class StatusEventOB : ASOM_v02.StatusEventOB
    {
        /// <summary>
        /// Initializes a new instance of the StatusEventOB class.
        /// </summary>
        public StatusEventOB()
        {
            // Links this block to this format's OB as its parent.
            this.Parent = new OB();
        }
    }
}
