using System;
using Siemens.Welrator.Safety.Interface.FOM.KnowHowProtection;

namespace Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Technical.Additionals
{
    /// <summary>
    /// Class, which can hold an F-module identifier.
    /// </summary>
    /// <remarks>The identifier is the ObjectId of the F-module.</remarks>
    internal class FModuleReferenceStorage : IFModuleReferenceStorage, IModifiableFModuleReferenceStorage
    {
        /// <summary>
        /// Creates a new instances of the <see cref="FModuleReferenceStorage"/> class.
        /// </summary>
        /// <param name="objectId">Defines the Object ID of the F-module.</param>
        public FModuleReferenceStorage(string objectId)
        {
            // The ID is stored unchecked. Equals and GetHashCode call methods on it, so it must be
            // non-null whenever either of them runs.
            ObjectId = objectId;
        }

        /// <summary>
        /// Gets or sets the object ID.
        /// </summary>
        public string ObjectId { get; set; }

        /// <summary>
        /// Determines if the instance equals an other object or not.
        /// </summary>
        /// <param name="other">Specifies the other object</param>
        /// <returns>Returns true, if the instance equals the other object. Otherwise false.</returns>
        public bool Equals(IFModuleReferenceStorage other)
        {
            // Object IDs are compared ordinally and case-sensitively.
            return other != null && other.ObjectId.Equals(ObjectId);
        }

        /// <summary>
        /// Determines if the instance equals an other object or not.
        /// </summary>
        /// <param name="obj">Specifies an object to compare.</param>
        /// <returns>Returns true, if the instance equals the other object. Otherwise false.</returns>
        public override bool Equals(object obj)
        {
            return Equals(obj as IFModuleReferenceStorage);
        }

        /// <summary>
        /// Gets the hash code.
        /// </summary>
        /// <returns>Returns the hash code.</returns>
        public override int GetHashCode()
        {
            // The hash follows the current ObjectId, which can be set after construction. Change
            // it only while the instance is not held as a key in a hashed collection, or it can no
            // longer be found there.
            return ObjectId.GetHashCode();
        }
    }
}
