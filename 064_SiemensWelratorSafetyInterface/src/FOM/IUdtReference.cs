using System.Collections.Generic;

namespace Siemens.Welrator.Safety.Interface.FOM
{
    /// <summary>
    /// Represents a reference to a user data type.
    /// </summary>
    public interface IUdtReference : IFBlockReference
    {
        /// <summary>
        /// The UDTs that contain this reference.
        /// </summary>
        IEnumerable<IUdt> ParentUdts { get; }

        /// <summary>
        /// Returns true and sets udt only when the reference resolves to a type.
        /// </summary>
        bool HasUdt(out IUdt udt);
    }
}
