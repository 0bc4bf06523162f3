using System.Globalization;

namespace Siemens.Welrator.Lang.Loader.PlcContent.DOLExternal
{
    /// <summary>
    /// Identifies an entity instance of the PLC content by the RID of its object in the controller; two ids of the same
    /// RID are equal. RID 0 stands for "no object yet".
    /// </summary>
    public sealed class EntityInstanceRid : EntityInstanceId
    {
        /// <summary>
        /// The RID of the controller target's own entity, which no object of the controller has.
        /// </summary>
        private const uint c_TargetRid = uint.MaxValue;

        public EntityInstanceRid(uint rid)
        {
            Rid = rid;
        }

        /// <summary>
        /// The entity of the controller target itself.
        /// </summary>
        public static EntityInstanceRid TargetId { get; } = new EntityInstanceRid(c_TargetRid);

        public uint Rid { get; }

        public static explicit operator EntityInstanceRid(uint rid)
        {
            return new EntityInstanceRid(rid);
        }

        public static explicit operator uint(EntityInstanceRid id)
        {
            return id.Rid;
        }

        public override bool Equals(object obj)
        {
            return obj is EntityInstanceRid other && other.Rid == Rid;
        }

        public override int GetHashCode()
        {
            return Rid.GetHashCode();
        }

        public override string ToString()
        {
            return Rid.ToString(CultureInfo.InvariantCulture);
        }
    }
}
