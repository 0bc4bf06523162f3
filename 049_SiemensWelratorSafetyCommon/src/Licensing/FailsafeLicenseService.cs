/*
 * Grants a failsafe license for a controller by looking up a license object keyed by the
 * controller's target family. On attach it registers the license factory and builds the full
 * dictionary, so GrantLicense relies on attach having run first. GrantLicense wraps the controller
 * as a programmable device and stores it in a field that TargetFamily reads. It then checks
 * whether the engineering context is in external-application mode and asks the matching license to
 * grant before returning that license's result.
 */
using System;
using System.Collections.Generic;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Safety.Common.Licensing.Factory;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.Utilities;

namespace Siemens.Welrator.Safety.Common.Licensing
{
    internal sealed class FailsafeLicenseService : AbstractDlc, IFailsafeLicenseService
    {
        private IProgrammableDevice m_ProgrammableDevice;
        private IDictionary<string, ILicense> m_AllLicenses;

        private string TargetFamily
        {
            get
            {
                if (m_ProgrammableDevice == null)
                {
                    throw new InvalidOperationException($"{nameof(m_ProgrammableDevice)} is null");
                }
                // Unknown families map to the "Undefined" key, which must then exist in the
                // dictionary or the indexer throws; when the dictionary is null the raw family is
                // returned.
                if (m_AllLicenses != null && !m_AllLicenses.ContainsKey(m_ProgrammableDevice.TargetFamily))
                {
                    return "Undefined";
                }
                return m_ProgrammableDevice.TargetFamily;
            }
        }

        private FailsafeLicenseService()
            : base()
        {
        }

        protected override void OnPostAttach()
        {
            Register<ILicenseBlFactory, LicenseBlFactory>();
            m_AllLicenses = Resolve<ILicenseBlFactory>().CreateAllLicenses();
        }
        
        public LicensingResult GrantLicense(ICoreObject controllerTarget)
        {
            if (controllerTarget == null) throw new ArgumentNullException(nameof(controllerTarget));
            // Stores the wrapped device for TargetFamily to read; a controller of another object
            // type is rejected with an ArgumentException.
            if (!FailsafeObjectFactory.TryCreate(controllerTarget, out m_ProgrammableDevice))
            {
                throw new ArgumentException($"{nameof(controllerTarget)} has wrong ObjectType");
            }
            var isOpennessMode = IsOpennessEngineeringMode(CommonUtilities.GetWorkingContext(controllerTarget));
            // TargetFamily is read twice here and resolves to the same entry both times, since the
            // device field does not change in between.
            m_AllLicenses[TargetFamily].GrantLicense(isOpennessMode);
            return m_AllLicenses[TargetFamily].LicensingResult;
        }

        private bool IsOpennessEngineeringMode(Automation.Basics.IWorkingContext workingContext)
        {
            var engineeringState = OpennessStateFactoryWrapper.GetInstance().CreateEngineeringStateInstance(workingContext, true);
            return engineeringState.ExternalApplicationMode;
        }
    }
}
