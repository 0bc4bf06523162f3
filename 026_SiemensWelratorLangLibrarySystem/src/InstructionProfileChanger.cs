/*
 * Works out which instruction profile is active after a model change and reports the result
 * through two callbacks supplied at construction. Each strategy starts from the current active
 * profile, derives a candidate from the change set or from the profile's deletion state, and
 * passes both to TryExecuteCallbackMethods. That method calls the update callback and then the
 * notify callback only when the candidate is a different reference. The notification type given at
 * construction is passed to every notify call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Notification;
using Siemens.Welrator.Lang.Model.Libraries;
using Siemens.Welrator.PlcLanguages.Utilities;


namespace Siemens.Welrator.Lang.Library.SystemLibrary.DOL
{
    internal class InstructionProfileChanger : IInstructionProfileChanger
    {
        /// <summary>
        /// Name of the attribute whose old value decides whether a profile is losing or gaining the
        /// default flag.
        /// </summary>
        private const String c_IsActive = "Default";
        private const String c_ProfileData = "ProfileData";
        private readonly NotificationType m_NotificationType;
        private readonly IInstructionProfileModelChanges m_ModelChanges;
        private readonly Action<ICoreObject> m_UpdateActiveProfile;
        private readonly Action<NotificationType> m_NotifyActiveProfileChanged;
        private readonly IIecplWorkingContextScopeFacade m_IecplFacade;


        /// <summary>
        /// The callbacks are stored without null checks, and the strategies invoke them directly.
        /// </summary>
        internal InstructionProfileChanger(IIecplWorkingContextScopeFacade iecplFacade, IInstructionProfileModelChanges modelChanges, NotificationType notificationType,
            Action<ICoreObject> activeProfileChangeMethod, Action<NotificationType> internalLibNotificationMethod)
        {
            m_UpdateActiveProfile = activeProfileChangeMethod;
            m_NotificationType = notificationType;
            m_NotifyActiveProfileChanged = internalLibNotificationMethod;
            m_ModelChanges = modelChanges;
            m_IecplFacade = iecplFacade;
        }

        public void ProfileDeletedStrategy(ICoreObject activeProfile)
        {
            // A null active profile passes through unchanged, so no callback fires; a deleted or
            // deleting one becomes null, so the update callback receives null.
            ICoreObject newActiveProfile = activeProfile;
            if (activeProfile != null)
            {
                if (activeProfile.IsDeleted || activeProfile.IsDeleting)
                {
                    newActiveProfile = null;
                }
            }
            TryExecuteCallbackMethods(activeProfile, newActiveProfile);
        }


        public void ProfileAttributeChangedStrategy(ICoreObject activeProfile)
        {
            ICoreObject newActiveProfile = activeProfile;

            // Example: A is active, A's "Default" goes true to false and B's goes false to true;
            // processing A then B gives null then B, and B then A keeps B because the candidate no
            // longer equals A, so B wins either way.
            foreach (ObjectId objectId in m_ModelChanges.GetChangedObjects())
            {
                foreach (IAttributeChange attributeChanges in m_ModelChanges.GetObjectChanges(objectId).GetChangedAttributes())
                {
                    if (attributeChanges.AttributeName.Equals(c_IsActive))
                    {
                        // The old value of "Default" is cast to Boolean.
                        if ((Boolean) attributeChanges.GetOldValue())
                        {
                            // Reset only while the candidate is still the old active profile, so a
                            // newly found default is not wiped out by a later reset.
                            if (newActiveProfile == activeProfile) // active profile is going to be reset -> newActiveProfile will initialize(null check)
                                newActiveProfile = null;
                        }
                        else
                        {
                            newActiveProfile = m_ModelChanges.LookupInstance(objectId); // lookup instance of profile that has changed from not default to default
                        }
                    }
                    else if (activeProfile != null && activeProfile.Id == objectId && attributeChanges.AttributeName.Equals(c_ProfileData))
                    {
                        // This notify call is made directly, in addition to any notify from the
                        // final comparison.
                        m_NotifyActiveProfileChanged(m_NotificationType);
                    }
                }
            }
            TryExecuteCallbackMethods(activeProfile, newActiveProfile);
        }


        public void ProfileCreatedStrategy(ICoreObject activeProfile)
        {
            ICoreObject newActiveProfile = activeProfile;

            // If several changed profiles outside the library environment are marked Default, the
            // last one enumerated wins; if none is marked, the active profile is kept and nothing
            // fires.
            foreach (ICoreObject coreObject in LookupChangedInstructionProfiles())
            {
                if (!m_IecplFacade.IsInsideLibraryEnvironment(coreObject)) // filter out profile objects lying in the Base Support Library scope
                {
                    var profileAttr = coreObject.GetAttributeSet(typeof(IInstructionProfileAttributes)) as IInstructionProfileAttributes;
                    if (profileAttr.Default)
                    {
                        newActiveProfile = coreObject;
                    }
                }
            }

            TryExecuteCallbackMethods(activeProfile, newActiveProfile);
        }


        /// <summary>
        /// tries to execute set and notify methods of old and new active profiles if both exist
        /// </summary>
        private void TryExecuteCallbackMethods(ICoreObject activeProfile, ICoreObject newInstrProfile)
        {
            // This is a reference comparison, so two null values fire nothing.
            if (activeProfile != newInstrProfile)
            {
                m_UpdateActiveProfile(newInstrProfile);
                m_NotifyActiveProfileChanged(m_NotificationType);
            }
        }

        // core objects might be null at runtime, so the method filters those out and returns only instances that are not null
        IEnumerable<ICoreObject> LookupChangedInstructionProfiles()
        {
            // This is a lazy iterator, so each lookup happens as the caller enumerates.
            foreach (ObjectId objectId in m_ModelChanges.GetChangedObjects())
            {
                ICoreObject coreObject = m_ModelChanges.LookupInstance(objectId);
                if (coreObject != null)
                {
                    yield return coreObject;
                }
            }
        }
    }
}
