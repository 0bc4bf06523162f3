using System;
using System.Collections.Generic;
using System.Globalization;

namespace Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus
{
    /// <summary>
    /// Two lists count as equal by their cultures, which are also written out as LCIDs for the
    /// controller.
    /// </summary>
    public interface ITargetCultureList : ICollection<CultureInfo>, IEquatable<ITargetCultureList>
    {
        /// <summary>
        /// Returns the collection of cultureinfos as LCID in an array. (e.g. 1031, 1036).
        /// </summary>
        ushort[] ToLCIDArray();

        /// <summary>
        /// Returns a string formatted for the OMS. (e.g. 1031; 1036)
        /// </summary>
        string ToString();
    }
}
