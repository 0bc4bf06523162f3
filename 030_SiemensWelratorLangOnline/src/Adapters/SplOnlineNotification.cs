/*
 * Wraps another online notification receiver and forwards each callback to it after replacing
 * controller targets with their software controller targets. Single-target callbacks pass the
 * target through NavigateToSwTargetIfNeeded. GoingOnline and GoingOffline rebuild the whole list
 * through GetSwTargetCoreObjectCollection, which applies the same mapping to each item. Only
 * objects of type ControllerTargetData are mapped, through the mapper's
 * NavigateToOfflineSwControllerTarget. Any other object reaches the wrapped receiver unchanged.
 */
using System;
using System.Linq;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.DomainServices;
using Siemens.Automation.DomainModel;

namespace Siemens.Welrator.Lang.Online.Adapters
{
    internal class SplOnlineNotification : IOnlineNotification
    {
        #region Fields

        /// <summary>
        /// Receives every callback once its targets have been mapped; apart from the mapper, this
        /// class keeps no other state.
        /// </summary>
        private readonly IOnlineNotification m_OriginalOnlineNotification;
        /// <summary>
        /// Supplies the step from a controller target to its software controller target.
        /// </summary>
        private readonly ISplOfflineOnlineControllerTargetMapper m_TargetMapper;

        #endregion  // Fields

        #region Public methods

        /// <summary>Initializes a new instance of the <see cref="SplOnlineNotification"/> class.</summary>
        /// <param name="onlineNotification">The online notification.</param>
        /// <exception cref="ArgumentNullException">onlineNotification</exception>
        public SplOnlineNotification(IOnlineNotification onlineNotification, ISplOfflineOnlineControllerTargetMapper targetMapper)
        {
            if (onlineNotification == null)
                throw new ArgumentNullException(nameof(onlineNotification));

            if (targetMapper == null)
                throw new ArgumentNullException(nameof(targetMapper));

            m_OriginalOnlineNotification = onlineNotification;
            m_TargetMapper = targetMapper;
        }

        /// <summary>
        /// Determines whether [can go offline] [the specified target].
        /// </summary>
        /// <param name="target">The target.</param>
        /// <returns>
        ///   <c>true</c> if [can go offline] [the specified target]
        /// </returns>
        /// <exception cref="ArgumentNullException">target</exception>
        bool IOnlineNotification.CanGoOffline(ICoreObject target)
        {
            // A null target throws ArgumentNullException here, so the wrapped receiver is not
            // called at all.
            target = NavigateToSwTargetIfNeeded(target);

            return m_OriginalOnlineNotification.CanGoOffline(target);
        }

        /// <summary>
        /// Gets the update priority.
        /// </summary>
        /// <param name="target">The target.</param>
        /// <returns></returns>
        OnlineUpdatePriority IOnlineNotification.GetUpdatePriority(ICoreObject target)
        {
            target = NavigateToSwTargetIfNeeded(target);

            return m_OriginalOnlineNotification.GetUpdatePriority(target);
        }

        /// <summary>
        /// Goings the offline.
        /// </summary>
        /// <param name="targetList">The target list.</param>
        void IOnlineNotification.GoingOffline(ICoreObjectCollection targetList)
        {
            ICoreObjectCollection targetListWithOnlyOnlineTargets = GetSwTargetCoreObjectCollection(targetList);

            m_OriginalOnlineNotification.GoingOffline(targetListWithOnlyOnlineTargets);
        }

        /// <summary>
        /// Goings the online.
        /// </summary>
        /// <param name="targetList">The target list.</param>
        void IOnlineNotification.GoingOnline(ICoreObjectCollection targetList)
        {
            ICoreObjectCollection targetListWithOnlyOnlineTargets = GetSwTargetCoreObjectCollection(targetList);

            m_OriginalOnlineNotification.GoingOnline(targetListWithOnlyOnlineTargets);
        }

        /// <summary>
        /// Goneses the online.
        /// </summary>
        /// <param name="target">The target.</param>
        void IOnlineNotification.GoneOnline(ICoreObject target)
        {
            target = NavigateToSwTargetIfNeeded(target);
            m_OriginalOnlineNotification.GoneOnline(target);
        }
        #endregion  // Public methods

        #region Private methods
        /// <summary>
        /// Returns non-controller targets as they are, so the mapper is only asked about objects
        /// that pass its own ControllerTargetData check, which would otherwise throw
        /// ArgumentException.
        /// </summary>
        ICoreObject NavigateToSwTargetIfNeeded(ICoreObject target)
        {
            if (target == null)
                throw new ArgumentNullException(nameof(target));

            if (!target.IsTypeOf(ControllerTargetData.FullName))
                return target;

            return m_TargetMapper.NavigateToOfflineSwControllerTarget(target);
        }

        internal virtual ICoreObjectCollection GetSwTargetCoreObjectCollection(ICoreObjectCollection sourceCollection)
        {
            // The result collection comes from the same persistence as the source collection and
            // stays empty when the source is empty.
            ICoreObjectCollection result = sourceCollection.CorePersistence.CreateCoreObjectCollection();

            foreach (ICoreObject item in sourceCollection.Cast<ICoreObject>().Select(NavigateToSwTargetIfNeeded))
            {
                // Several controller targets can map to one software target, and the Contains
                // check keeps that target only once, in first-seen order. For example, [A, B, X]
                // with A and B both mapping to S gives [S, X].
                if (!result.Contains(item))
                    result.Add(item);
            }

            return result;
        }
        #endregion  // Private methods
    }
}
