/*
 * Keeps the ASOM_v07 ASObjectES behaviour but re-links Parent to the v08 ASObjectSimple after the
 * base constructor, and that parent's own Parent is null.
 */
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v02;

namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v08
{
    class ASObjectES : Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v07.ASObjectES
    {
        #region Constructors/Destructor
        /// <summary>
        /// Constructor
        /// </summary>
        public ASObjectES()
        {
            Parent = new ASObjectSimple();
        }
        #endregion

    }
}
