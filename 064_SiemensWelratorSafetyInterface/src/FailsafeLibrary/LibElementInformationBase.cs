namespace Siemens.Welrator.Safety.Interface.FailsafeLibrary
{
	using System;

	/// <summary>
	/// Class for encapsulation of the failsafe library element data.
	/// </summary>
	public abstract class LibElementInformationBase : IEquatable<LibElementInformationBase>
    {
        /// <summary>
        /// The "real" compare of the objects.
        /// </summary>
        /// <param name="other">Object to compare to.</param>
        /// <returns>True if <paramref name="other"/> and this instance are equal.</returns>
        protected abstract bool ObjectEquals(LibElementInformationBase other);

        /// <summary>
        /// Gets the identifier of the object.
        /// </summary>
        /// <returns>Gets the identifier of the object.</returns>
        internal abstract int GetIdentificator();

        #region IEquatable<LibElementInformationBase> members

        /// <summary>
        /// Determines if object is equal to the other object.
        /// </summary>
        /// <param name="other">
        /// The object to compare it to.
        /// </param>
        /// <returns>
        /// True if objects are equal. False if not.
        /// </returns>
        public bool Equals(LibElementInformationBase other)
        {
            // Because of this check, ObjectEquals never receives null.
            if (other == null)
            {
                return false;
            }

            if (object.ReferenceEquals(this, other))
            {
                return true;
            }

            return this.ObjectEquals(other);
        }
        #endregion

        #region System.Object overrides

        /// <summary>
        /// Determines whether the specified object is equal to the current object. TRUE if the specified object is equal to the current object; otherwise, FALSE.
        /// </summary>
        /// <param name="obj">The object to compare with the current object.</param>
        /// <returns>Returns TRUE if the specified object  is equal to the current object, otherwise FALSE.</returns>
        public override bool Equals(object obj)
        {
            // The cast yields null for any object that is not a LibElementInformationBase, so such
            // objects compare unequal instead of throwing.
            return this.Equals(obj as LibElementInformationBase);
        }

        /// <summary>
        /// Gets the hash code of this object.
        /// </summary>
        /// <returns>The identifier of this object.</returns>
        public override int GetHashCode()
        {
            // Equal objects must return the same identifier, so a derived ObjectEquals may only
            // return true when both identifiers match; otherwise hash-based collections will miss
            // entries.
            return GetIdentificator();
        }
        #endregion

        /// <summary>
        /// Return an exemplary of the <typeparamref name="T"/> class while checking the type.
        /// </summary>
        /// <typeparam name="T">The type for which to check and return.</typeparam>
        /// <param name="other">The object to check.</param>
        /// <returns>An exemplary of the <typeparamref name="T"/> class.</returns>
        /// <exception cref="InvalidOperationException">If the type is not compatible.</exception>
        protected T GetToCompare<T>(LibElementInformationBase other)
            where T : class
        {
            // A derived type that passes another LibElementInformationBase type here gets
            // InvalidOperationException, so Equals between two different derived types throws
            // instead of returning false.
            if (!(other is T))
            {
                throw new InvalidOperationException("The type of the parameter and that of the resent class must correspond.");
            }

            // The type check above means this never returns null.
            return other as T;
        }
    }
}
