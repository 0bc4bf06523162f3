/*
 * Reuses the ASOM_v07 Block class and, after the base constructor, links Parent to the v08
 * DataInterface. That DataInterface in turn sets its own Parent to a new SWObject.
 */
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v06;


namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v08
{
    /// <summary>
    /// Block CPlcObject Family class.
    /// </summary>
    class Block : Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v07.Block
    {
        #region Constructors/Destructor
        /// <summary>
        /// Constructor
        /// </summary>
        public Block()
        {
            Parent = new DataInterface();
        }
        #endregion
    }
}
