/*
 * Names a value supply target by its own name and by the member it refers to.
 */
using System.Diagnostics.CodeAnalysis;

namespace Siemens.Welrator.Safety.Interface.KnowHow
{
    public interface IValueSupplyTarget
    {
        [SuppressMessage("Microsoft.Naming", "CA1720:IdentifiersShouldNotContainTypeNames", MessageId = "int")]
        [SuppressMessage("Microsoft.Naming", "CA1720:IdentifiersShouldNotContainTypeNames", MessageId = "bool")]
        string Name { get; }

        /// <summary>
        /// IValueSupplySource exposes this type as Target, next to its HasTarget flag.
        /// </summary>
        string MemberName { get; }
    }
}
