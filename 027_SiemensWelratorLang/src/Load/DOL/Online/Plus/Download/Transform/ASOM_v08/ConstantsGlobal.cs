/*
 * Reuses the ASOM_v07 ConstantsGlobal class. Once the base constructor has run, its Parent is
 * replaced with a new SWObject instance, so that link is the one that stays.
 */
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.Transformator;


namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v08
{
    class ConstantsGlobal : Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v07.ConstantsGlobal
    {
         
        #region Constructors/Destructor
        /// <summary>
        /// Constructor
        /// </summary>
        public ConstantsGlobal() 
        {
            Parent = new SWObject();
        }

        #endregion

    }
}
