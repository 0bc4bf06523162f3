using System;

namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v04 {
    /// <summary>
    /// Represents the Object ASObjectSimple from ASOM
    /// </summary>
    class ASObjectSimple : ASOM_v03.ASObjectSimple {
        /// <summary>
        /// A null Parent ends the version-specific parent chain at this type.
        /// </summary>
        public ASObjectSimple() {
            Parent = null;
        }
    }
}
