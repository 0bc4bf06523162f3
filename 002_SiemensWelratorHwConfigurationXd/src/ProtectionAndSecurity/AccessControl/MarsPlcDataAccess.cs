/*
 * Answers two questions about a CPU, starting from its CPU common module: whether the parent CPU
 * is flagged as a MARS PLC, and whether legacy access via access levels is supported. The
 * constructor resolves the parent config object once. IsMarsPlc reads from that parent, while the
 * feature check reads the common module's own attributes.
 */
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants;
using AttributeValues = Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.ProtectionAndSecurity.UMC;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.ProtectionAndSecurity.UMC.DataAccess;
using System;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.ProtectionAndSecurity.AccessControl
{
    /// <summary>
    /// Data access class for accessing a MARS PLC.
    /// </summary>
    internal class MarsPlcDataAccess : IMarsPlcDataAccess
    {
        private readonly IConfigObject m_Cpu;
        private readonly IConfigObject m_CpuCommon;

        /// <summary>
        /// Constructs the data access object.
        /// </summary>
        /// <param name="cpuCommonModule">Config object.</param>
        internal MarsPlcDataAccess
        (
            IConfigObject cpuCommonModule
        )
        {
            m_CpuCommon = cpuCommonModule ??
                throw new ArgumentNullException(nameof(cpuCommonModule));
            // Walks from the common module's core object to its parent, so the module must have a
            // parent that has a config object.
            m_Cpu = m_CpuCommon
                .ConfigObject
                .CoreObject
                .GetParent()
                .GetConfigObject();
        }

        bool IMarsPlcDataAccess.IsMarsPlc
        {
            get
            {
                return m_Cpu.AttributeAccess.GetAnyAttribute
                (
                    "IsMarsPlc",
                    new AttributeAccessCode(), 
                    false
                );
            }
        }

        bool IMarsPlcDataAccess.IsLegacyAccessViaAccessLevelSupported
        {
            get
            {
                return IsLegacyAccessViaAccessLevelSupported();
            }
        }

        /// <summary>
        /// Returns false only for a MARS PLC whose feature set lacks MarsSupportsOnlyLegacyAccess.
        /// For example, a non-MARS PLC gives true whatever its features, and a MARS PLC that has
        /// the feature also gives true.
        /// </summary>
        private bool IsLegacyAccessViaAccessLevelSupported()
        {
            // A new feature support object is built on each call.
            IHwSecurityFeatureSupport hwSecurityFeatureSupport =
                new HwSecurityFeatureSupport
                (
                    m_CpuCommon.AttributeAccess
                );

            if 
            (
                ((IMarsPlcDataAccess)this).IsMarsPlc &&
                !hwSecurityFeatureSupport.IsSupported(AttributeValues.HwSecurityFeatures.MarsSupportsOnlyLegacyAccess)
            )
            {
                return false;
            }

            return true;
        }
    }
}
