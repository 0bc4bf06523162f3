namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v03
{
    internal class TechnologyEventOB : ASOM_v02.TechnologyEventOB
    {
        /// <summary>
        /// Initializes a new instance of the TechnologyEventOB class.
        /// </summary>
        public TechnologyEventOB()
        {
            // Links this block to this format's OB as its parent.
            this.Parent = new OB();
        }
    }
}
