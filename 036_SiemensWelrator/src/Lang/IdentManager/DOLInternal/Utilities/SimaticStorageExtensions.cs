/*
 * Read-only and aggregation queries for a storage, answered through the parameter attributes
 * service of the storage's member. The private GetParameterAttributesInternal fetches that service
 * with GetService and yields null when GetMember returns null or the lookup finds nothing. The
 * public methods read that null as no read-only code and as MemberAggregationFlags.None.
 */
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.PLInternal.BlockInterface;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;

namespace Siemens.Welrator.Lang.IdentManager.DOLInternal.Utilities
{
    public static class SimaticStorageExtensions
    {
        public static bool HasReadOnlyChildren(this ISimaticStorage simaticStorage)
        {
            IParameterAttributesInternal parameterAttributes = simaticStorage.GetParameterAttributesInternal();
            // Children count as read-only only when the attributes exist and mark the code
            // read-only.
            return parameterAttributes != null && parameterAttributes.IsCodeReadOnly;

        }

        public static bool IsReadOnlyOrHasReadOnlyChildren(this ISimaticStorage simaticStorage)
        {
            // The storage's own read-only flag is checked first, so the attribute lookup runs only
            // when that flag is false.
            return simaticStorage.IsReadOnly || simaticStorage.HasReadOnlyChildren();
        }

        /// <summary>
        /// Retrieves the <see cref="MemberAggregationFlags"/> for the given <see cref="ISimaticStorage"/>.
        /// </summary>
        /// <param name="simaticStorage">
        /// The <see cref="ISimaticStorage"/> for which to retrieve the <see cref="MemberAggregationFlags"/>.
        /// </param>
        /// <returns>
        /// The <see cref="MemberAggregationFlags"/> for the given <see cref="ISimaticStorage"/>.
        /// </returns>
        public static MemberAggregationFlags GetMemberAggregationFlags(this ISimaticStorage simaticStorage)
        {
            IParameterAttributesInternal parameterAttributes = simaticStorage.GetParameterAttributesInternal();
            return parameterAttributes?.AggregationFlags ?? MemberAggregationFlags.None;
        }

        private static IParameterAttributesInternal GetParameterAttributesInternal(this ISimaticStorage simaticStorage)
        {
            IMember member = simaticStorage.GetMember();
            // The cast throws InvalidCastException if the returned service is not an
            // IParameterAttributesInternal.
            return (IParameterAttributesInternal)member?.GetService(typeof(IParameterAttributesInternal));
        }
    }
}
