using System.Diagnostics.CodeAnalysis;

namespace Siemens.Welrator.Safety.Interface.KnowHow
{
    /// <summary>
    /// Contains the value and the index of a value supply group.
    /// </summary>
    public interface IMemberName
    {
        [SuppressMessage("Microsoft.Naming", "CA1720:IdentifiersShouldNotContainTypeNames", MessageId = "int")]
        [SuppressMessage("Microsoft.Naming", "CA1720:IdentifiersShouldNotContainTypeNames", MessageId = "bool")]
        int Index { get; }

        /// <summary>
        /// Value of the value supply group member. Index gives its position in the group.
        /// </summary>
        string Value { get; }
    }
}
