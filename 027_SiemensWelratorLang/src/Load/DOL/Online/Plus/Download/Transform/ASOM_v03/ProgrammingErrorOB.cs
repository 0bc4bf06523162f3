namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v03
{
    internal class ProgrammingErrorOB : ASOM_v02.ProgrammingErrorOB
    {
        /// <summary>
        /// Initializes a new instance of the ProgrammingErrorOB class.
        /// </summary>
        public ProgrammingErrorOB()
        {
            // Links this block to this format's OB as its parent.
            this.Parent = new OB();
        }
    }
}
