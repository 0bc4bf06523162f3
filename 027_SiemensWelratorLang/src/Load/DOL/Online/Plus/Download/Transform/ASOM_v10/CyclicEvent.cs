namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v10
{
    /// <summary>
    /// Element of class Cyclic Event
    /// </summary>
    internal class CyclicEvent : global::Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v09.CyclicEvent
    {
        /// <summary>
        /// constructor
        /// </summary>
        public CyclicEvent()
        {
            // Cyclic events take SWEventDefinition as their parent.
            Parent = new SWEventDefinition();
        }
    }
}
