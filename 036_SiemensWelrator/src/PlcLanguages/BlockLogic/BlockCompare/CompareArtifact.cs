using System;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.BlockCompare
{
    /// <summary>
    ///     Base class for compare artifacts
    /// </summary>
    public abstract class CompareArtifact : IEquatable<CompareArtifact>
    {
        /// <summary>
        ///     Artifacts <see cref="Type"/>
        /// </summary>
        public abstract Type ArtifactType { get; }

        #region IEquatable<CompareArtifact>

        /// <summary>
        /// Subclasses must define value equality, object equality and hashing consistently with one
        /// another.
        /// </summary>
        public abstract bool Equals(CompareArtifact other);

        public abstract override bool Equals(object otherObj);
        public abstract override int GetHashCode();

        #endregion
    }
}
