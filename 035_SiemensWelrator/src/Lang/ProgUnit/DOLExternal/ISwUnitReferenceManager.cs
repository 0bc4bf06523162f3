using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;
using System;
using System.Collections.Generic;

namespace Siemens.Welrator.Lang.ProgUnit.DOLExternal
{
    /// <summary>
    /// Manages a list of <see cref="ISwUnitReferenceTarget"/> and gives services for creation and deletion.
    /// </summary>
    [PublicUse]
    public interface ISwUnitReferenceManager : ISwUnitBase
    {
        /// <summary>
        /// Return the references to all referenced target objects.
        /// </summary>
        /// <returns>The targets that are referenced by this Unit.</returns>
        IReadOnlyList<ISwUnitReferenceTarget> ReferencedTargets { get; }

        /// <summary>
        /// Return the references to all referencing target objects.
        /// </summary>
        /// <returns>The targets that are referencing this Unit.</returns>
        IReadOnlyList<ISwUnitReferenceTarget> ReferencingTargets { get; }

        /// <summary>
        /// Create a new <see cref="ISwUnitReferenceTarget"/>.
        /// </summary>
        /// <param name="referenceTargetName">The name of the referenced object.</param>
        /// <param name="referenceTargetType">The type of the target Unit. The Default is<see cref="SwUnitReferenceTargetType.Default"/>.</param>
        /// <param name="forceUniqueName">
        /// <para>If a target with the given name and type already exists and <paramref name="forceUniqueName"/> is true then a new uniquename will created.</para>
        /// <para>If a target exists and <paramref name="forceUniqueName"/> is false then the old one will be returned.</para>
        /// </param>
        /// <exception cref="System.InvalidOperationException">If the ReferenceTarget already exist.</exception>
        /// <returns>The <see cref="ISwUnitReferenceTarget"/>, if exist and <paramref name="forceUniqueName"/> is false the existing reference is returned.</returns>
        ISwUnitReferenceTarget CreateReference(string referenceTargetName, SwUnitReferenceTargetType referenceTargetType, bool forceUniqueName = false);

        /// <summary>
        /// Delete the reference.
        /// </summary>
        /// <param name="referenceTarget">The target to be deleted.</param>
        /// <exception cref="ArgumentException">If the referenceTargetObject is <see langword="null"/> .</exception>
        /// <exception cref="ObjectDisposedException">If CodeUnitManager is disposed.</exception>
        void DeleteReference(ISwUnitReferenceTarget referenceTarget);

        /// <summary>
        /// Find a reference for a Unit with the given <paramref name="referenceTargetName"/>.
        /// </summary>
        /// <param name="referenceTargetName">The name of the referenced object.</param>
        /// <exception cref="ArgumentException">If the referenceTargetName is <see langword="null"/> or <see cref="String.Empty"/>.</exception>
        /// <exception cref="ObjectDisposedException">If CodeUnitManager is disposed.</exception>
        /// <returns>The reference or <see langword="null"/> if not found.</returns>
        ISwUnitReferenceTarget FindReference(string referenceTargetName, SwUnitReferenceTargetType referenceTargetType);

        /// <summary>
        /// Get possible reference targets (CFC blocks, global data blocks, technology objects).
        /// </summary>
        /// <param name="referenceTargetType">
        /// The type of referenced target objects.
        /// </param>
        /// <returns>
        /// List of possible names of reference targets.
        /// </returns>
        IEnumerable<string> GetPossibleReferenceTargets(SwUnitReferenceTargetType referenceTargetType);

        /// <summary>
        /// Returns the code elements, whose names are referenced by <paramref name="codeElement"/>.
        /// </summary>
        ISwUnitReferenceTargetInfo GetRequiredReferenceInfo(ISwUnitCodeElement codeElement);
    }
}
