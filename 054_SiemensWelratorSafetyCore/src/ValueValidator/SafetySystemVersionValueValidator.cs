/*
 * Checks whether a proposed safety system version string may be selected for one CPU, using the
 * library know-how source for the applicable and highest versions. The checks run in order. On
 * CPUs whose TypeInformation is IsPlus, each module in FModules must have a cover module that
 * supports the version. Next, the version must be in the applicable list. Finally, a version other
 * than the highest available one is accepted but reported in feedback.
 */
using System;
using System.Linq;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.Feedback;
using Siemens.Welrator.Safety.Interface.FOM.Supplements.DriverConcepts.F_COVER;
using Siemens.Welrator.Safety.Interface.KnowHow;
using Siemens.Welrator.Safety.Interface.ValueValidator;

namespace Siemens.Welrator.Safety.Core.ValueValidator
{
    public class SafetySystemVersionValueValidator : ISafetySystemVersionValueValidator
    {
        private readonly ILibraryKnowHowPlus m_LibraryKnowHowPlus;
        private readonly IFCpu m_FCpu;

        public SafetySystemVersionValueValidator(ILibraryKnowHowPlus fLibraryKnowHowPlus, IFCpu fCpu)
        {
            m_LibraryKnowHowPlus = fLibraryKnowHowPlus;
            m_FCpu = fCpu;
        }

        bool ISafetySystemVersionValueValidator.IsSystemVersionValid(string newVersion, out ValidatorFeedback feedback)
        {
            // Null or empty versions throw before feedback is assigned.
            if (string.IsNullOrEmpty(newVersion))
            {
                throw new ArgumentNullException(nameof(newVersion));
            }

            feedback = null;

            if (CheckIOModules(newVersion))
            {
                feedback = CreateFeedbackMessage("SafetySettingsVersionNotSupportedCoverModules", newVersion);
                return false;
            }

            if (!IsCurrentVersionInApplicableVersions(newVersion))
            {
                feedback = CreateFeedbackMessage("SafetySettingsNoValidVersion");
                return false;
            }

            // Not choosing the highest version is only a notice: feedback is set but true is
            // returned.
            if (!IsCurrentVersionTheHighestVersion(newVersion))
            {
                feedback = CreateFeedbackMessage("SafetySettingsNotTheHighestAvailableVersion");
            }

            return true;
        }

        private bool CheckIOModules(string newVersion)
        {
            if (m_FCpu.TypeInformation.IsPlus && NotAllCoverCriteriasAreSupportedByFailsafeVersion(newVersion))
            {
                return true;
            }

            return false;
        }

        private bool IsCurrentVersionInApplicableVersions(string newVersion)
        {
            // Membership is an exact string match against the list returned for this CPU.
            return m_LibraryKnowHowPlus.GetApplicableSafetySystemVersions(m_FCpu).AsReadOnly().Contains(newVersion);
        }

        private bool IsCurrentVersionTheHighestVersion(string newVersion)
        {
            string maxSafetySystemVersion = m_LibraryKnowHowPlus.GetHighestAvailableSafetySystemVersion(m_FCpu);

            // Versions are compared as text, not as parsed numbers, so a version written
            // differently from the highest one counts as not the highest.
            return newVersion.Equals(maxSafetySystemVersion, StringComparison.InvariantCulture);
        }

        private bool NotAllCoverCriteriasAreSupportedByFailsafeVersion(string newVersion)
        {
            // Returns true as soon as one module's cover module rejects the version; with no
            // modules, it returns false.
            return m_FCpu.FModules.Any(t => !t.GetDriverConceptModule<ICoverModule>().IsSupportedBySafetySystemVersion(newVersion));
        }

        private ValidatorFeedback CreateFeedbackMessage(string ressourceId, params string[] parameters)
        {
            return new ValidatorFeedback("FeedbackSafetyTia", ressourceId, parameters);
        }
    }
}
