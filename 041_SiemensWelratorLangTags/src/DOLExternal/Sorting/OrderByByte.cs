/*
 * Sorting key that orders tags by the byte address of their address, in the direction given to the
 * base constructor.
 */
using Siemens.Welrator.Lang.Tags.DOLExternal.Tag;

namespace Siemens.Welrator.Lang.Tags.DOLExternal.Sorting
{
    /// <summary>
    /// OrderByByte-Class
    /// </summary>
    internal class OrderByByte : OrderBy 
    {
        #region C'tor
        public OrderByByte(bool ascending) : base(ascending) { }
        #endregion

        internal override uint GetKey(ITag tag) => tag.Address.ByteAddress;
    }
}
