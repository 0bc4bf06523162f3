namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v03
{
    internal class ProgramCycle : ASOM_v02.ProgramCycle
    {
        /// <summary>
        /// Initializes a new instance of the ProgramCycle class.
        /// </summary>
        public ProgramCycle()
        {
            // Links this object to SWEventDefinition as its parent.
            this.Parent = new SWEventDefinition();
        }
    }
}
