/*
 * Inherits the ASOM_v07 ASObjectSimple but sets Parent to null after the base constructor runs, so
 * parent chains that reach this class stop here.
 */
using Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.SPLOMSPlus;


namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v08
{
    class ASObjectSimple : Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v07.ASObjectSimple
    {
        #region Constructors/Destructor
        /// <summary>
        /// Constructor
        /// </summary>
        public ASObjectSimple()
        {
            Parent = null;
        }
        #endregion

    }
}
