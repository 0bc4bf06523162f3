namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v03
{
    internal class SWEventDefinition : ASOM_v02.SWEventDefinition
    {
        /// <summary>
        /// Initializes a new instance of the SWEventDefinition class.
        /// </summary>
        public SWEventDefinition()
        {
            // Links this object to EventDefinition as its parent.
            this.Parent = new EventDefinition();
        }
    }
}
