namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v03
{
    internal class ProgramCycleOB : ASOM_v02.ProgramCycleOB
    {
        /// <summary>
        /// Initializes a new instance of the ProgramCycleOB class.
        /// </summary>
        public ProgramCycleOB()
        {
            // Links this block to this format's OB as its parent.
            this.Parent = new OB();
        }
    }
}
