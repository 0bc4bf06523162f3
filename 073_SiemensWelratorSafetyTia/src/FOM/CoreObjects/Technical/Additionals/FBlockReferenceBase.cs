using Siemens.Welrator.Safety.Interface.Common;
using Siemens.Welrator.Safety.Interface.Common.Idents;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Tia.Properties;
using Siemens.Welrator.Safety.Versioning.Internal;
using System;

namespace Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Technical.Additionals
{
    /// <summary>
    /// Base FB reference
    /// </summary>
    internal abstract class FBlockReferenceBase<T> : IFBlockReference where T : class, IFBlockReference
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="FBlockReferenceBase{T}"/> class.
        /// </summary>
        /// <param name="ident"></param>
        protected FBlockReferenceBase(IIdentWrapper ident, IFailsafeObjectFactory failsafeObjectFactory)
        {
            // Both arguments are required; Name, equality and hashing rely on Ident being set.
            if (ident is null) throw new ArgumentNullException(nameof(ident));
            if (failsafeObjectFactory is null) throw new ArgumentNullException(nameof(failsafeObjectFactory));

            Ident = ident;
            FailsafeObjectFactory = failsafeObjectFactory;
        }
        
        public string Name => Ident.Name;

        /// <summary>
        /// Determines whether the specified <see cref="IFBlockReference"/>, is equal to this instance.
        /// </summary>
        /// <param name="other">The <see cref="IFBlockReference"/> to compare with this instance.</param>
        /// <returns>
        /// true if the specified <see cref="IFBlockReference"/> is equal to this instance; otherwise, false.
        /// </returns>
        public bool Equals(IFBlockReference other)
        {
            // Only references of the same concrete type T can be equal; null or any other
            // implementation gives false before EqualsInternal is called.
            if (!(other is T otherReference))
            {
                return false;
            }

            return EqualsInternal(otherReference);
        }

        /// <summary>
        /// Determines whether the specified <see cref="object"/> is equal to this instance.
        /// </summary>
        /// <param name="obj">The <see cref="object"/> to compare with this instance.</param>
        /// <returns>
        /// true if the specified <see cref="object"/> is equal to this instance; otherwise, false.
        /// </returns>
        public override bool Equals(object obj)
        {
            // A non-reference object becomes null here and therefore compares unequal.
            return Equals(obj as IFBlockReference);
        }

        /// <summary>
        /// Gets the hash code for the object.
        /// </summary>
        /// <returns>
        /// A hash code for the current <see cref="T:System.Object"/>.
        /// </returns>
        public override int GetHashCode()
        {
            // Subclasses must keep this consistent with EqualsInternal, so that equal references
            // give equal hash codes in dictionaries and sets.
            return GetHashCodeInternal();
        }
        
        /// <see cref="IFBlockReference.Ident"/>
        public IIdentWrapper Ident { get; }

        /// <see cref="IFBlockReference.IsDbOfUdtReference"/>
        public virtual bool IsDbOfUdtReference => false;

        /// <see cref="IFBlockReference.GetDbOfUDtIfIsDbOfUdtReference"/>
        public virtual IOfflineBlockBase GetDbOfUDtIfIsDbOfUdtReference()
        {
            // Callers should check IsDbOfUdtReference first, because the base implementation
            // always throws.
            throw new NotSupportedException();
        }

        protected IFailsafeObjectFactory FailsafeObjectFactory { get; }

        protected abstract bool EqualsInternal(T other);
        protected abstract int GetHashCodeInternal();
    }
}
