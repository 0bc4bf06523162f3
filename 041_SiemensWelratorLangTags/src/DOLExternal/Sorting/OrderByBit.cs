/*
 * Sorting key that orders tags by the bit offset of their address, in the direction given to the
 * base constructor.
 */
using Siemens.Welrator.Lang.Tags.DOLExternal.Tag;

namespace Siemens.Welrator.Lang.Tags.DOLExternal.Sorting
{
    /// <summary>
    /// OrderByBit-Class
    /// </summary>
    internal class OrderByBit : OrderBy 
    {
        #region C'tor
        public OrderByBit(bool ascending) : base(ascending) { }
        #endregion

        internal override uint GetKey(ITag tag) => tag.Address.BitOffset;
    }
}
