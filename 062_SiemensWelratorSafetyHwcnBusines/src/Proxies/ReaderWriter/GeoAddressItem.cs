/*
 * Holds a geographic address as five numeric fields with value equality, so items with the same
 * field values compare equal and hash alike. Equals(object) funnels into the typed Equals, and
 * GetHashCode combines the same five fields.
 */
using System;

namespace Siemens.Welrator.Safety.Hwcn.BusinessLogic.Proxies.ReaderWriter
{
    // The part 053 namespace Siemens.Welrator.Safety.Convert, now in the same assembly, would hide System.Convert here.
    using Convert = global::System.Convert;
    internal class GeoAddressItem : IGeoAddressItem
    {
        #region Constructor
        /// <summary>
        /// A new item starts with every field at zero, and callers set the fields afterwards
        /// through the property setters.
        /// </summary>
        internal GeoAddressItem()
        {
            Api = 0;
            IoDevice = 0;
            IoSystem = 0;
            Slot = 0;
            Subslot = 0;
        }
        #endregion

        #region Properties

        /// <summary>
        /// <see cref="IGeoAddressItem.IoSystem"/>
        /// </summary>
        public ushort IoSystem { get; set; }

        /// <summary>
        /// <see cref="IGeoAddressItem.IoDevice"/>
        /// </summary>
        public ushort IoDevice { get; set; }

        /// <summary>
        /// <see cref="IGeoAddressItem.Slot"/>
        /// </summary>
        public ushort Slot { get; set; }

        /// <summary>
        /// <see cref="IGeoAddressItem.Api"/>
        /// </summary>
        public uint Api { get; set; }

        /// <summary>
        /// <see cref="IGeoAddressItem.Subslot"/>
        /// </summary>
        public ushort Subslot { get; set; }
        #endregion

        #region other Methods
        protected virtual bool Equals(GeoAddressItem other)
        {
            if (other == null)
            {
                return false;
            }
            if (ReferenceEquals(this, other))
            {
                return true;
            }
            // The exact runtime type must match, so a derived instance never equals a base
            // instance, even with identical fields.
            if(other.GetType() != GetType())
            {
                return false;
            }

            return IoSystem == other.IoSystem && IoDevice == other.IoDevice && Slot == other.Slot
                   && Api == other.Api && Subslot == other.Subslot;
        }

        /// <summary>
        /// <see cref="object.Equals(object)"/>
        /// </summary>
        public override bool Equals(object obj)
        {
            // The as cast yields null for null or for any object that is not a GeoAddressItem, and
            // the typed Equals turns that null into false.
            return Equals(obj as GeoAddressItem);
        }

        /// <summary>
        /// <see cref="object.GetHashCode"/>
        /// </summary>
        public override int GetHashCode()
        {
            // XOR lets equal fields cancel: IoSystem 3 and IoDevice 3 with the rest zero hash to
            // 0, the same as an all-zero item.
            return Convert.ToInt32(IoDevice ^ IoSystem ^ Slot ^ Subslot ^ Api);
        }
        #endregion
    }
}
