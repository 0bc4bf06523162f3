namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v03
{
    internal class TimeDelayOB : ASOM_v02.TimeDelayOB
    {
        /// <summary>
        /// Initializes a new instance of the TimeDelayOB class.
        /// </summary>
        public TimeDelayOB()
        {
            // Links this block to this format's OB as its parent.
            this.Parent = new OB();
        }
    }
}
