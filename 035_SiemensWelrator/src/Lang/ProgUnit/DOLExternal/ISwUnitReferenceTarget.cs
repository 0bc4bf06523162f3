using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;
using System;

namespace Siemens.Welrator.Lang.ProgUnit.DOLExternal
{
    /// <summary>
    /// Represents a Unit that is referenced.
    /// </summary>
    [PublicUse]
    public interface ISwUnitReferenceTarget : ISwUnitChangeable, ISwUnitBase
    {
        /// <summary>
        /// Gets/Sets the name of the target.
        /// </summary>
        string Name { get; set; }

        /// <summary>
        /// Gets/Sets the type of the target.
        /// </summary>
        SwUnitReferenceTargetType Type { get; set; }

        /// <summary>
        /// Returns whether the target is a placeholder.
        /// Unit Back filled when project is loaded but not Opened.
        /// </summary>
        /// <value><c>true</c> if this instance is place holder; otherwise, <c>false</c>.</value>
        bool IsPlaceholder { get; }

        /// <summary>
        /// The manager that created this reference.
        /// </summary>
        ISwUnitReferenceManager ReferenceManager { get; }
    }
}
