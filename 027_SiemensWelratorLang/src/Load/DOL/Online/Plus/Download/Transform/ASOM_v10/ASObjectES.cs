/*
 * Reuses the v09 ASObjectES, changing only its Parent link.
 */
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v09;

namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v10
{
    /// <summary>
    /// Element of class ASObjectES 
    /// </summary>
    internal class ASObjectES : global::Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v09.ASObjectES
    {
        /// <summary>
        /// constructor
        /// </summary>
        public ASObjectES()
        {
            // Runs after the v09 base constructor, so it replaces any Parent the base set; the v10
            // ASObjectSimple found here has a null Parent of its own.
            Parent = new ASObjectSimple();
        }
    }
}
