/*
 * Inherits the ASOM_v07 FunctionalObject and re-links Parent to the v08 Block. This gives the
 * chain FunctionalObject, Block, DataInterface, SWObject.
 */
using Siemens.Automation.OMSPlus.Managed;
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v02;


namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v08
{
    class FunctionalObject : Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v07.FunctionalObject
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public FunctionalObject()
        {
            Parent = new Block();
        }
    }
}
