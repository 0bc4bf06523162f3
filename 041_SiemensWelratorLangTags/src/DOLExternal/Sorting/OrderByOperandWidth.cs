/*
 * Sorting key that orders tags by their data type's size in bits, cast to uint so OrderBy.Sort can
 * chain it with the other keys.
 */
using Siemens.Welrator.Lang.Tags.DOLExternal.Tag;

namespace Siemens.Welrator.Lang.Tags.DOLExternal.Sorting
{
    /// <summary>
    /// OrderByOperandWidth-Class for the operand width.
    /// </summary>
    internal class OrderByOperandWidth : OrderBy
    {
        #region C'tor
        public OrderByOperandWidth(bool ascending) : base(ascending) { }
        #endregion

        internal override uint GetKey(ITag tag) => (uint)tag.DataType.SizeInBits;
    }
}
