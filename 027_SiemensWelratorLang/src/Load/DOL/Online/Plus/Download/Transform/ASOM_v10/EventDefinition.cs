namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v10
{
    /// <summary>
    /// Element of class Event Definition ES
    /// </summary>
    internal class EventDefinition : global::Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v09.EventDefinition
    {
        /// <summary>
        /// constructor
        /// </summary>
        public EventDefinition()
        {
            // Event definitions take ASObjectSimple as their parent.
            Parent = new ASObjectSimple();
        }
    }
}
