using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Lang.Tags.DOLExternal.Address;
using Siemens.Welrator.Lang.Tags.DOLExternal.Navigation.Filters;
using Siemens.Welrator.Lang.Tags.DOLExternal.Tag;

namespace Siemens.Welrator.Lang.Tags.DOLExternal.Navigation
{
    /// <summary>
    /// Helper extensions for <see cref="ITag"/>.
    /// </summary>
    public static class TagFilterExtensions
    {
        #region Public static Methods
        /// <summary>
        /// Filters a sequence by the <see cref="ITag.Name"/> property.
        /// </summary>
        /// <param name="tagName">The name to be filtered.</param>
        /// <param name="tags">The input to be filtered.</param>
        /// <returns>The filtered sequence.</returns>
        /// <exception cref="ArgumentNullException"><paramref name="tagName"/> is <c>null</c>.</exception>
        public static IEnumerable<ITag> FilterByName(this IEnumerable<ITag> tags, string tagName)
        {
            if (tagName == null)
            {
                throw new ArgumentNullException(nameof(tagName));
            }

            // Filtering is deferred and exact (ordinal ==); a null tags sequence throws from Where
            // at call time.
            return tags.Where(t => t.Name == tagName);
        }

        /// <summary>
        /// Filters a sequence by the logical address of the tags.
        /// </summary>
        /// <param name="logicalTagAddress">The logicalTagAddress to be filtered.</param>
        /// <param name="tags">The input to be filtered.</param>
        /// <returns>The filtered sequence.</returns>
        /// <exception cref="ArgumentNullException"><paramref name="logicalTagAddress"/> is <c>null</c>.</exception>
        public static IEnumerable<ITag> FilterByLogicalAddress(
            this IEnumerable<ITag> tags, string logicalTagAddress)
        {
            if (logicalTagAddress == null)
            {
                throw new ArgumentNullException(nameof(logicalTagAddress));
            }

            // Deferred; tags with a null Address throw only when the result is enumerated.
            return tags.Where(t => t.Address.LogicalAddress == logicalTagAddress);
        }
        
        /// <summary>
        /// Filters a sequence by the address area of the tags.
        /// </summary>
        /// <param name="tagAddressArea">The <see cref="TagAddressArea"/> to be filtered.</param>
        /// <param name="tags">The input to be filtered.</param>
        /// <returns>The filtered sequence.</returns>
        public static IEnumerable<ITag> FilterByArea(
            this IEnumerable<ITag> tags, TagAddressArea tagAddressArea)
        {
            return tags.Where(t => t.Address.Area == tagAddressArea);
        }
        
        /// <summary>
        /// Sorts a sequence by the <see cref="ITag.Name"/> property.
        /// </summary>
        /// <param name="ascending"><c>True</c>, if ascending order.</param>
        /// <param name="tags">The input to be sorted.</param>
        /// <returns>The filtered sequence.</returns>
        public static IEnumerable<ITag> OrderByName(this IEnumerable<ITag> tags, bool ascending = true)
        {
            // OrderBy is stable, so tags with equal names keep their input order.
            return ascending
                ? tags.OrderBy(t => t.Name)
                : tags.OrderByDescending(t => t.Name);
        }

        /// <summary>
        /// Byte range taken up by the tag. Example: a 16-bit tag at byte 4 gives 4-5, and a 1-bit
        /// tag at byte 4 gives 4-4.
        /// </summary>
        internal static Range GetRange(this ITag tag)
        {
            if (tag == null)
            {
                throw new ArgumentNullException(nameof(tag));
            }

            uint offset = tag.Address.ByteAddress;

            // Math.Max keeps a zero-size tag at a one-byte range: its length counts as one byte,
            // so the end stays at offset.
            return new Range(offset, Math.Max(offset, 
                offset + Math.Max(1u, GetTagLengthInFullBytes(tag)) - 1));
        }
        #endregion
        #region Private methods

        /// <summary>
        /// Rounds the bit size up to whole bytes. Example: 1 bit gives 1, 8 bits give 1, 9 bits
        /// give 2.
        /// </summary>
        private static uint GetTagLengthInFullBytes(ITag tag)
        {
            int tagSize = tag.DataType.SizeInBits;
            // Masking with 0x07 gives size mod 8; any remainder adds one partial byte.
            bool isNotByteAlligned = (tagSize & 0x07) != 0;

            return ((uint)tagSize >> 3) + (uint) (isNotByteAlligned ? 1 : 0);
        }
        #endregion
    }
}
