/*
 * Describes a tag-service scope made of one unit's core object paired with a data source type. The
 * two factories differ only in the data source they store: ObjectFrameObjects or ObjectFrameCache.
 * Equality and hashing combine the core object and the data source type, so two scopes over the
 * same unit but with different sources are unequal. The scope is also its own ICoreObjectProvider,
 * exposing the unit as a single object or as a one-element sequence.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.Tags.DOLExternal;

namespace Siemens.Welrator.Lang.Tags.LegacySupport
{
    /// <summary>
    /// Imply a scope on <see cref="ITag"/>s, irrespective of <see cref="ITag.Area"/> that are belonging to the unit.
    /// </summary>
    public class SingleUnitScope : ITagServiceScope, IEquatable<ITagServiceScope>,
        ICoreObjectProvider
    {
        #region C'tor/D'tor
        
        /// <summary>
        /// Private, so instances come only from the two factories, which null-check the core object
        /// first; the private Equals and GetHashCode rely on CoreObject being non-null.
        /// </summary>
        private SingleUnitScope(ICoreObject unitCoreObject, DataSourceType dataSourceType)
        {
            DataSourceType = dataSourceType;
            CoreObject = unitCoreObject;
        }

        #endregion
        #region implements ICoreObjectProvider

        /// <inheritdoc/>
        public ICoreObject CoreObject
        {
            get;
            // Set only in the constructor; because equality and hashing read it, it stays fixed
            // while the scope sits in a hashed collection.
            private set;
        }

        /// <inheritdoc/>
        public IEnumerable<ICoreObject> CoreObjects { 
            // Builds a new one-element sequence on each read, never empty.
            get { return Enumerable.Repeat(CoreObject, 1); }
        }

        #endregion
        #region implements ITagServiceScope

        /// <inheritdoc/>
        public DataSourceType DataSourceType
        {
            get;
            private set;
        }

        #endregion
        #region Static

        /// <summary>
        /// Creates an instance based on <see cref="ICoreObject"/> without using caches.
        /// </summary>
        /// <param name="unitCoreObject"></param>
        /// <returns></returns>
        /// <exception cref="ArgumentNullException">
        /// <paramref name="unitCoreObject"/> is <c>null</c>.
        /// </exception>
        public static SingleUnitScope CreateCoreObjectBasedScope(ICoreObject unitCoreObject)
        {
            if (unitCoreObject == null)
            {
                throw new ArgumentNullException(nameof(unitCoreObject));
            }

            return new SingleUnitScope(unitCoreObject, DataSourceType.ObjectFrameObjects);
        }

        /// <summary>
        /// Creates an instance based on <see cref="ICoreObject"/> using caches.
        /// </summary>
        /// <param name="unitCoreObject"></param>
        /// <returns></returns>
        /// <exception cref="ArgumentNullException">
        /// <paramref name="unitCoreObject"/> is <c>null</c>.
        /// </exception>
        public static SingleUnitScope CreateCachingScope(ICoreObject unitCoreObject)
        {
            if (unitCoreObject == null)
            {
                throw new ArgumentNullException(nameof(unitCoreObject));
            }

            return new SingleUnitScope(unitCoreObject, DataSourceType.ObjectFrameCache);
        }

        #endregion
        #region IEquatable<ITagServiceScope>

        /// <inheritdoc />
        public bool Equals(ITagServiceScope other)
        {
            // Any scope that is not a SingleUnitScope, including null, compares unequal; otherwise
            // the private Equals compares both fields.
            SingleUnitScope scope = other as SingleUnitScope;
            return scope != null && Equals(scope);
        }

        #endregion
        #region Overridden from Object
        
        /// <inheritdoc/>
        public override bool Equals(object obj)
        {
            // The as cast yields null both for null and for other types, so both return false
            // before the reference check.
            SingleUnitScope scope = obj as SingleUnitScope;
            if (scope == null)
            {
                return false;
            }
            // A shortcut only; the private Equals would give the same result for the same
            // instance.
            if (ReferenceEquals(this, obj))
            {
                return true;
            }
            return Equals(scope);
        }

        /// <inheritdoc />
        public override int GetHashCode()
            => CoreObject.GetHashCode() * 397 ^ (int)DataSourceType;

        #endregion
        #region Operators
        
        /// <inheritdoc/>
        public static bool operator ==(SingleUnitScope left, SingleUnitScope right)
            => Object.Equals(left, right);

        /// <inheritdoc/>
        public static bool operator !=(SingleUnitScope left, SingleUnitScope right)
            => !Object.Equals(left, right);

        #endregion
        #region Private Methods
        
        /// <summary>
        /// Both parts must match: the same unit reached through a different data source counts as a
        /// different scope.
        /// </summary>
        private bool Equals(SingleUnitScope other)
            => CoreObject.Equals(other?.CoreObject) 
            && DataSourceType == other.DataSourceType;
        #endregion
    }
}
