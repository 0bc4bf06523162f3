namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v03
{
    internal class StartupOB : ASOM_v02.StartupOB
    {
        /// <summary>
        /// Initializes a new instance of the StartupOB class.
        /// </summary>
        public StartupOB()
        {
            // Links this block to this format's OB as its parent.
            this.Parent = new OB();
        }
    }
}
