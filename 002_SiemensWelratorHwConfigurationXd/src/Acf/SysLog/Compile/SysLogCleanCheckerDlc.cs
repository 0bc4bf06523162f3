/*
 * Decides whether the syslog setup of a device's first CPU is clean. ICleanChecker.IsClean finds
 * that CPU and its CPU common submodule, loads the syslog container through SysLogAsomHandler and
 * passes both to SyslogContainerCleanChecker. That checker validates each server's address and
 * port and compares certificate roles read from the submodule with the server's transport type. A
 * null device, a device without a CPU, or a container with logging switched off counts as clean;
 * otherwise the first failed check makes the result false.
 */
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Welrator.HwConfiguration.Basics.Services.ChangeObserver;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.OmsCommunication.DataAccess;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.SysLog.Constant;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.SysLog.DomainLogic;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.SysLog.DomainLogic.Asom;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.SysLog.DomainLogic.Validator;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.SysLog.DomainLogic._Factory;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.SysLog.DomainLogic._Interface;
using System;
using System.Linq;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Properties;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.SysLog.Compile
{
    /// <summary>
    /// Clean ship checker for syslog feature.
    /// </summary>
    internal class SysLogCleanCheckerDlc : DlcBase, ICleanChecker
    {
        #region IICleanChecker Members

        public override Automation.Basics.IDlc Clone(Automation.Basics.IWorkingContext workingContext)
        {
            return null;
        }

        bool ICleanChecker.IsClean(Automation.ObjectFrame.ICoreObject centralDevice, System.Collections.Generic.IEnumerable<Siemens.Automation.ObjectFrame.ObjectId> referenceObjects, DateTime timestamp)
        {
            if (centralDevice != null)
            {
                IConfigObject cpu = GetCpu(centralDevice);
                if (cpu != null)
                {
                    // GetCpuCommonSubmodule yields null when no submodule has the CpuCommon
                    // subtype, and that null is passed on unchanged to the handler and the
                    // checker.
                    IConfigObject cpuCommon = GetCpuCommonSubmodule(cpu);
                    ISysLogAsomHandler syslogAsomHandler = new SysLogAsomHandler(cpuCommon);
                    ISysLogContainer syslogContainer = syslogAsomHandler.GetSysLogContainer();

                    ISysLogContainerCleanChecker syslogContainerCleanChecker = new SyslogContainerCleanChecker(cpuCommon, syslogContainer);
                    return IsClean(syslogContainerCleanChecker, syslogContainer);
                }
            }
            return true;
        }

        /// <summary>
        /// Checks run in a fixed order: logging off ends early as clean, then the container-wide
        /// server count check runs, then the per-server checks, where the transport type chosen in
        /// the UI selects which certificate rules apply.
        /// </summary>
        private bool IsClean(ISysLogContainerCleanChecker sysLogContainerCleanChecker, ISysLogContainer sysLogContainer)
        {
            if (!sysLogContainer.IsLoggingEnabled)
            {
                return true;
            }

            if (!sysLogContainerCleanChecker.IsSyslogConfigurationConsistent()) return false;

            var isConsistent = true;
            foreach (ISysLogAsomServer sysLogServer in sysLogContainer.SysLogServers)
            {
                // The three certificate checks take only this transport type and read their roles
                // from the CPU common submodule, so they test CPU-wide certificate settings
                // against each server's transport.
                SysLogTransportProtocolTypes uiTransportType = sysLogServer.ConnectionServerInfo.UiTransportType;

                // The || chain short-circuits: after the first failing check, the remaining checks
                // for that server are not run.
                if (!sysLogContainerCleanChecker.IsSyslogServerPortConsistent(sysLogServer)
                    || !sysLogContainerCleanChecker.IsSyslogServerAddressConsistent(sysLogServer)
                    || !sysLogContainerCleanChecker.IsSyslogClientCertificateConfigurationConsistent(uiTransportType)
                    || !sysLogContainerCleanChecker.IsSyslogTrustedCertificateOnlyConsistent(uiTransportType)
                    || !sysLogContainerCleanChecker.IsSyslogClientAndServerConfigurationConsistent(uiTransportType))
                {
                    isConsistent = false;
                    // One inconsistent server decides the result, so later servers are not
                    // checked.
                    break;
                }
            }

            return isConsistent;
        }

        /// <summary>
        /// Returns the first submodule whose subtype flags CpuCommon, or null when none does.
        /// </summary>
        private IConfigObject GetCpuCommonSubmodule(IConfigBase plc)
        {
            foreach (IConfigObject config in plc.ConfigObject.GetSubModules())
            {
                if (Subtype.Get(config).CpuCommon)
                {
                    return config;
                }
            }

            return null;
        }

        /// <summary>
        /// Only the first entry of the CPU collection is used; a null collection or a null first
        /// entry gives null.
        /// </summary>
        private IConfigObject GetCpu(Automation.ObjectFrame.ICoreObject centralDevice)
        {
            IConfigObjectCollection cpus = NavigationUtilities.GetCpus(centralDevice.GetConfigObject());
            if (cpus != null && cpus[0] != null)
            {
                return cpus[0];
            }
            return null;
        }
        #endregion

    }

    /// <summary>
    /// Holds the CPU common submodule and the container for one check run. The validator is created
    /// once per instance, while each certificate check builds its role anew from the submodule, so
    /// role values are read at call time.
    /// </summary>
    class SyslogContainerCleanChecker : ISysLogContainerCleanChecker
    {
        private readonly IConfigObject m_CpuCommon;
        private readonly IValidate m_SyslogValidator;
        private readonly ISysLogContainer m_SyslogContainer;

        internal SyslogContainerCleanChecker(IConfigObject cpuCommon, ISysLogContainer syslogContainer)
        {
            m_CpuCommon = cpuCommon;
            m_SyslogContainer = syslogContainer;
            m_SyslogValidator = new SysLogValidator();
        }

        bool ISysLogContainerCleanChecker.IsSyslogConfigurationConsistent()
        {
            // Returns false only when logging is on and the server list exists but is empty; a
            // null list, or logging off, passes.
            if (m_SyslogContainer.IsLoggingEnabled && m_SyslogContainer.SysLogServers != null && m_SyslogContainer.SysLogServers.Count() == 0)
            {
                return false;
            }
            return true;
        }

        bool ISysLogContainerCleanChecker.IsSyslogServerAddressConsistent(ISysLogAsomServer syslogServer)
        {
            // A fresh error holder per call keeps an error from one check from affecting another;
            // the address passes only if the validator returns true and ErrorState is not Error.
            Automation.Basics.DataBinding.IErrorInfo errorInfo = new ErrorInfo();
            SysLogAddressType addressType;
            return m_SyslogValidator.ValidateSysLogAddress(syslogServer.ConnectionServerInfo.RemoteAddress, null, null, errorInfo, out addressType)
                && errorInfo.ErrorState != Automation.Basics.DataBinding.ErrorState.Error;
        }

        bool ISysLogContainerCleanChecker.IsSyslogServerPortConsistent(ISysLogAsomServer syslogServer)
        {
            Automation.Basics.DataBinding.IErrorInfo errorInfo = new ErrorInfo();
            // Same pattern as the address check: the port passes only if the return value is true
            // and ErrorState is not Error.
            return m_SyslogValidator.ValidateSysLogPort(syslogServer.ConnectionServerInfo.RemotePort, null, null, errorInfo)
                && errorInfo.ErrorState != Automation.Basics.DataBinding.ErrorState.Error;
        }

        bool ISysLogContainerCleanChecker.IsSyslogClientCertificateConfigurationConsistent(
            SysLogTransportProtocolTypes UiTransportType)
        {
            IRoleFactory<ISysLogClientCertificateRole> cpuRoleFactory = new SysLogClientCertificateRoleFactory(m_CpuCommon);
            var clientRole = cpuRoleFactory.CreateRole();

            // A ClientCertificate of 0 fails only with TLSServerAndClientAuthentication; any other
            // transport passes whatever the value.
            if (clientRole.ClientCertificate == 0 && UiTransportType == SysLogTransportProtocolTypes.TLSServerAndClientAuthentication)
            {
                return false;
            }

            return true;
        }

        bool ISysLogContainerCleanChecker.IsSyslogTrustedCertificateOnlyConsistent(
            SysLogTransportProtocolTypes UiTransportType)
        {
            IRoleFactory<ISysLogTrustedCertificateAccessRole> cpuRoleFactory = new SysLogTrustedCertificateRoleFactory(m_CpuCommon);
            var trustedRole = cpuRoleFactory.CreateRole();

            // Fails only with TLSOnlyServerAuthentication when no trusted certificate ids are set
            // and auto-accept is off; trusted ids or auto-accept alone is enough to pass.
            if (string.IsNullOrEmpty(trustedRole.TrustedCertificateIds)
                && !m_SyslogContainer.IsSysLogAutoAcceptEnabled
                && UiTransportType == SysLogTransportProtocolTypes.TLSOnlyServerAuthentication)
            {
                return false;
            }

            return true;
        }

        bool ISysLogContainerCleanChecker.IsSyslogClientAndServerConfigurationConsistent(
            SysLogTransportProtocolTypes UiTransportType)
        {
            IRoleFactory<ISysLogTrustedCertificateAccessRole> cpuRoleFactory = new SysLogTrustedCertificateRoleFactory(m_CpuCommon);
            var trustedRole = cpuRoleFactory.CreateRole();

            // Same rule as the trusted-certificate check, applied to
            // TLSServerAndClientAuthentication, so between the two checks both TLS modes need
            // trusted certificates or auto-accept.
            if (string.IsNullOrEmpty(trustedRole.TrustedCertificateIds)
                && !m_SyslogContainer.IsSysLogAutoAcceptEnabled
                && UiTransportType == SysLogTransportProtocolTypes.TLSServerAndClientAuthentication)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Minimal error holder handed to the validator; the checks read back only its ErrorState.
        /// </summary>
        private sealed class ErrorInfo : Automation.Basics.DataBinding.IErrorInfo
        {
            Automation.Basics.DataBinding.ErrorState Automation.Basics.DataBinding.IErrorInfo.ErrorState { get; set; }
            string Automation.Basics.DataBinding.IErrorInfo.ErrorDescription { get; set; }
        }

    }
}
