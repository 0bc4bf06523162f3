using System.Collections.Generic;

namespace Siemens.Welrator.Safety.Interface.FOM
{
    /// <summary>
    /// Represents the interface of a user data type.
    /// </summary>
    public interface ITypeInterface : IInterface, IContainedMembers
    {
        /// <summary>
        /// Udt is the type that owns this interface; AllNestedUdts also lists the UDTs nested
        /// inside it.
        /// </summary>
        IUdt Udt { get; }

        IEnumerable<IUdt> AllNestedUdts { get; }
    }
}
