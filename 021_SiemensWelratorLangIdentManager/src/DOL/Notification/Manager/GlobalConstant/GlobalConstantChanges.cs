using System.Collections.Generic;

using static Siemens.Welrator.Lang.IdentManager.DOL.DependencyAbstraction.GlobalConstant.ConstantsSubsystem;
using Siemens.Welrator.Lang.IdentManager.DOL.Notification.Broker;
using Siemens.Welrator.Lang.IdentManager.DOL.DependencyAbstraction.Tag.Interfaces;
using Siemens.Welrator.Lang.Tags.DOLExternal.GlobalConst;
using Siemens.Welrator.Lang.SwTarget.Internal;
using Siemens.Welrator.Lang.IdentManager.DOL.Notification.Manager.Interfaces;
using Siemens.Welrator.Lang.Tags.DOLExternal;
using Siemens.Welrator.Lang.Tags.DOLExternal.Notification;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.Tags.LegacySupport;

namespace Siemens.Welrator.Lang.IdentManager.DOL.Notification.Manager.GlobalConstant
{
    /// <summary>
    /// Central description of all changed global constants. Is filled inside the <see cref="GlobalConstantCreatedDeletedChangedNotificationManager"/>.
    /// </summary>
    internal class GlobalConstantChanges
    {
        /// <summary>
        /// Stores the relevant constant change type within each imConstant.
        /// </summary>
        private readonly Dictionary<IIMConstant, IList<NotificationChangeTypes>> m_ChangedConstants;

        public GlobalConstantChanges()
        {
            // Keys use the default equality of IIMConstant, so duplicates are detected only as far
            // as that equality recognises them.
            m_ChangedConstants = new Dictionary<IIMConstant, IList<NotificationChangeTypes>>();
        }

        /// <summary>
        /// Adds a changed constant together with its change types, if it is not yet registered.
        /// </summary>
        /// <param name="constant">the changed constant</param>
        /// <param name="changeTypes">the relevant change types</param>
        /// <param name="containsNameChanges">whether the changes contain a name change</param>
        public void AddChangedTagConstant(IIMConstant constant, IList<NotificationChangeTypes> changeTypes, bool containsNameChanges)
        {
            // A constant already present keeps its first list of change types; later calls for it
            // are ignored, and their name-change flag is not merged in either.
            if (!m_ChangedConstants.ContainsKey(constant))
            {
                m_ChangedConstants.Add(constant, changeTypes);
                // The flag is only ever raised, never cleared, so one renamed constant marks the
                // whole set as containing name changes.
                ContainsNameChanges |= containsNameChanges;
            }
        }

        /// <summary>
        /// Represents all changed constants
        /// </summary>
        public Dictionary<IIMConstant, IList<NotificationChangeTypes>> ChangedConstants
        {
            // The live dictionary is returned, not a copy; changes made by a caller show up here.
            get { return m_ChangedConstants; }
        }

        /// <summary>
        /// Indicates, whether some of the constants contain name changes.
        /// </summary>
        public bool ContainsNameChanges { get; private set; }
    }
}
