namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v10
{
    /// <summary>
    /// Element of class IpoEvent
    /// </summary>
    internal class IpoEvent : Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v09.IpoEvent
    {
        /// <summary>
        /// constructor
        /// </summary>
        public IpoEvent()
        {
            // IPO events take SWEventDefinition as their parent.
            Parent = new SWEventDefinition();
        }
    }
}
