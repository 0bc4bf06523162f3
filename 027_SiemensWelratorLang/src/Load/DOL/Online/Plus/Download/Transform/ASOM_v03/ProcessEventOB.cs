namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v03
{
    internal class ProcessEventOB : ASOM_v02.ProcessEventOB
    {
        /// <summary>
        /// Initializes a new instance of the ProcessEventOB class.
        /// </summary>
        public ProcessEventOB()
        {
            // Links this block to this format's OB as its parent.
            this.Parent = new OB();
        }
    }
}
