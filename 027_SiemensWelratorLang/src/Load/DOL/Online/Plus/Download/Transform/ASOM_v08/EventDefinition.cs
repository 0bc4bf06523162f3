/*
 * Reuses the ASOM_v07 EventDefinition class for ASOM_v08 and changes only which object sits above
 * it in the parent chain.
 */
using Siemens.Automation.OMSPlus.Managed;
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v02;


namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v08
{
    /// <summary>
    /// Wrapper class for OMspObject::OmspObjectId_EventDefinition
    /// </summary>
    class EventDefinition : Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v07.EventDefinition
    {
        #region Constructors/Destructor
        /// <summary>
        /// Constructor
        /// </summary>
        public EventDefinition() 
        {
            // This runs after the v07 constructor, so the v08 ASObjectSimple set here is the
            // parent that stays, and that parent's own Parent is null.
            Parent = new ASObjectSimple();
        }

        #endregion

    }
}
