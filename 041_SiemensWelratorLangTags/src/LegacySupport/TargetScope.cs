using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.BusinessLogic;
using Siemens.Welrator.Lang.ProgUnit.DOLInternal;
using Siemens.Welrator.Lang.Tags.DOLExternal;

namespace Siemens.Welrator.Lang.Tags.LegacySupport
{
    /// <summary>
    /// Is a scope on <see cref="Tag.ITag"/>s, irrespective of <see cref="Tag.ITag.Area"/>,
    /// that are belonging to the targetObject and all units within.
    /// </summary>
    public class TargetScope : ITagServiceScope, IEquatable<ITagServiceScope>, ICoreObjectProvider
    {
        #region Private Fields
        private readonly GetUnitManager m_GetUnitManager;
        private readonly ICoreObject m_TargetCoreObject;
        #endregion
        #region C'tors
        /// <summary>
        /// The constructor is private and has no null check; GetTarget is called on
        /// targetCoreObject directly.
        /// </summary>
        private TargetScope(ICoreObject targetCoreObject,
            GetUnitManager getUnitManager, DataSourceType dataSourceType)
        {
            // A unit object is normalised to its target, so scopes built from a unit and from its
            // target compare and hash the same.
            m_TargetCoreObject = targetCoreObject.GetTarget() ?? targetCoreObject;
            m_GetUnitManager = getUnitManager;
            DataSourceType = dataSourceType;
        }
        #endregion
        #region Static

        /// <summary>
        /// Gives the unit manager of a target to the scopes the factories create; it is set by the
        /// service that manages the units. Unset, or giving null, a scope holds its target alone.
        /// </summary>
        public static GetUnitManager UnitManagerProvider { get; set; }

        /// <summary>
        /// Creates an instance based on <see cref="ICoreObject"/> without using caches.
        /// </summary>
        /// <exception cref="ArgumentNullException">
        /// <paramref name="targetCoreObject"/> is <c>null</c>.
        /// </exception>
        public static TargetScope CreateCoreObjectBasedScope(ICoreObject targetCoreObject)
            => Create(targetCoreObject, DataSourceType.ObjectFrameObjects);

        /// <summary>
        /// Creates an instance based on <see cref="ICoreObject"/> using caches.
        /// </summary>
        /// <exception cref="ArgumentNullException">
        /// <paramref name="targetCoreObject"/> is <c>null</c>.
        /// </exception>
        public static TargetScope CreateCachingScope(ICoreObject targetCoreObject)
            => Create(targetCoreObject, DataSourceType.ObjectFrameCache);

        private static TargetScope Create(ICoreObject targetCoreObject, DataSourceType dataSourceType)
        {
            if (targetCoreObject == null)
            {
                throw new ArgumentNullException(nameof(targetCoreObject));
            }

            return new TargetScope(targetCoreObject, target => UnitManagerProvider?.Invoke(target), dataSourceType);
        }

        #endregion
        #region ITagServiceScope

        /// <inheritdoc/>
        public DataSourceType DataSourceType
        {
            get;
            private set;
        }

        #endregion
        #region ICoreObjectProvider

        /// <see cref="ICoreObjectProvider.CoreObject"/>
        public ICoreObject CoreObject 
        {
            // A target scope spans several objects; callers must use CoreObjects instead.
            get { throw new InvalidOperationException("The TargetScope may has multiple coreObjects"); }
        }
		/// <see cref="ICoreObjectProvider.CoreObjects"/>
        public IEnumerable<ICoreObject> CoreObjects
        {
            // Evaluated on every access through the delegate, so the unit list follows the current
            // state of the target.
            get
            {
                ISplSwUnitManager manager = m_GetUnitManager(m_TargetCoreObject);
                // The target always comes first; without a unit manager the scope holds the target
                // alone.
                return manager == null
                    ? Enumerable.Repeat(m_TargetCoreObject, 1)
                    : Enumerable.Repeat(m_TargetCoreObject, 1)
                        .Concat(manager.GetUnits(true)
                            .Select(u => u.CoreObject));
            }
        }
        #endregion
        #region IEquatable<ITagServiceScope>
        /// <see cref="IEquatable{T}"/>
        public bool Equals(ITagServiceScope other)
        {
            TargetScope scope = other as TargetScope;
            return scope != null && Equals(scope);
        }
        #endregion
        #region object
        /// <see cref="Object"/>
        public override bool Equals(object obj)
        {
            TargetScope scope = obj as TargetScope;
            if (scope == null)
            {
                return false;
            }
            if (ReferenceEquals(this, obj))
            {
                return true;
            }
            return Equals(scope);
        }
        #endregion
        #region Object
        /// <see cref="Object"/>
        public override int GetHashCode()
            => m_TargetCoreObject.GetHashCode() * 397 ^ (int)DataSourceType;
        #endregion
        #region Operators

        /// <see cref="IEquatable{T}"/>
        public static bool operator ==(TargetScope left, TargetScope right)
            => Object.Equals(left, right);
        /// <see cref="IEquatable{T}"/>
        public static bool operator !=(TargetScope left, TargetScope right)
            => !Object.Equals(left, right);
        #endregion
        #region Private Methods
        /// <summary>
        /// The unit-manager delegate is not compared, so two scopes built with different delegates
        /// still count as equal.
        /// </summary>
        private bool Equals(TargetScope other)
            => m_TargetCoreObject.Equals(other?.m_TargetCoreObject) 
            && DataSourceType == other.DataSourceType;
        #endregion
    }
}
