/*
 * Declares the equality side of a comparison between two trees of browsable objects. Initialize
 * takes both roots, a filter id and the names of the equality criteria. The other members then
 * decide, per left object, whether the implementation is responsible for it, and give the
 * criteria, the properties and the comparison of containers and leaves as CompareResults.
 */
using System.Collections.Generic;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.CommonServices.Compare.Core;

namespace Siemens.Welrator.Safety.Interface.FOM.Deletion
{
    /// <summary>
    /// The compare service's equality of matched objects (the members the safety compare implements).
    /// </summary>
    public interface IEquality
    {
        void Initialize(IBrowsable leftRoot, IBrowsable rightRoot, string filterId, IEnumerable<string> equalityCriteria);

        bool IsResponsible(IBrowsable left);

        /// <summary>
        /// Criteria groups for the two roots, keyed by string.
        /// </summary>
        Dictionary<string, EqualityCriteriaGroup> GetCriteria(IBrowsable leftRoot, IBrowsable rightRoot);

        IBrowsableCollection GetProperties(IBrowsable left, IBrowsable right);

        /// <summary>
        /// Out parameters tell the caller whether the sub tree must still be compared, whether
        /// container and leaf states are combined, and a details text.
        /// </summary>
        CompareResults ContainerEquals(IBrowsable left, object rightId, out bool needSubTreeComparison, out bool needCombinedContainerLeafState, out MultiLanguageString detailsText);

        /// <summary>
        /// A leaf comparison gives its result and a details text, with no sub tree flags.
        /// </summary>
        CompareResults LeafEquals(IBrowsable left, object rightObject, out MultiLanguageString detailsText);
    }
}
