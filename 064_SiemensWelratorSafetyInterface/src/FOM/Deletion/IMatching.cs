using System.Collections.Generic;
using Siemens.Automation.Basics.Browsing;

namespace Siemens.Welrator.Safety.Interface.FOM.Deletion
{
    /// <summary>
    /// The compare service's matching of left to right objects (the members the safety compare implements).
    /// </summary>
    public interface IMatching
    {
        void Initialize(IBrowsable left, IBrowsable right, string filterId, string strategy);

        bool IsResponsible(IBrowsable right);

        IBrowsable GetRightBrowsable(object rightObjectId);

        NameObjectIdPair GetRightMatch(IBrowsable left);

        IEnumerable<NameObjectIdPair> GetUnmatchedRights(IBrowsable right);
    }
}
