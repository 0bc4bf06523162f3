/*
 * Keeps the ASOM_v07 Documents behaviour for ASOM_v08. Its constructor runs after the base one and
 * points Parent at a new SWObject, so the inherited assignment is discarded.
 */
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v06;


namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v08
{
    /// <summary>
    /// class Documents
    /// </summary>
    class Documents : Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v07.Documents
    {
        #region Constructors/Destructor
        /// <summary>
        /// Constructor
        /// </summary>
        public Documents() 
        {
            Parent = new SWObject();
        }

        #endregion

    }
}
