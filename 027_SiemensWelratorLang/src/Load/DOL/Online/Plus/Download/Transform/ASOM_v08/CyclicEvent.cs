using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v06;


namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v08
{
    /// <summary>
    /// The class simulates the old OM
    /// CyclicEvent class.
    /// </summary>
    class CyclicEvent : Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v07.CyclicEvent
    {
        #region Constructors/Destructor
        /// <summary>
        /// Constructor
        /// </summary>
        public CyclicEvent()
        {
            // Cyclic events chain to SWEventDefinition rather than to the EventDefinition wrapper.
            Parent = new SWEventDefinition();
        }

        #endregion

    }
}
