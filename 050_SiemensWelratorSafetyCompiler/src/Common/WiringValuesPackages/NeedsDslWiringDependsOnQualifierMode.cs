/*
 * Decides whether a DSL wiring applies to a cover, from a constraint name and the cover's
 * criteria. NeedsDslWiring stores the criteria in instance state and then matches the constraint
 * against RioConstraint members in a fixed chain. Each matched member maps to a boolean formula
 * over the RioMode, SiemensQualifier and ChannelGranularPassivation flags. An unknown constraint
 * name raises FailsafeException.
 */
using System;
using System.Linq;
using Siemens.Welrator.Safety.Flx.Compiler.Plus.MainCompile.FailsafeMake.FrameMake.Tasks;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM.Supplements.DriverConcepts.F_COVER;

namespace Siemens.Welrator.Safety.Compiler.Common.WiringValuesPackages
{
    internal class NeedsDslWiringDependsOnQualifierMode : INeedsDslWiringDependsOnQualifierMode
    {
        /// <summary>
        /// The result depends on the criteria that this same call stores. Concurrent calls on one
        /// instance share the CoverCriteria property.
        /// </summary>
        public bool NeedsDslWiring(ICoverCriteria coverCriteria, string constraint)
        {
            Init(coverCriteria);
            return NeedsWiringForAttribute(constraint);
        }

        private bool NeedsWiringForAttribute(string attributeValue)
        {
            // For Rio=false, SiemensQualifier=true and passivation=true, CompactFlx gives true,
            // SiemensQualifierEnabled gives false and FReadModeEnabled gives true. CompactFlx and
            // SiemensQualifierEnabled differ only in the passivation flag.
            if (WiringOnlyIf(RioConstraint.CompactFlx, attributeValue))
            {
                return ModuleIsInSiemensQualifierModeAndChannelPassivationMode;
            }

            if (WiringOnlyIf(RioConstraint.FReadModeEnabled, attributeValue))
            {
                return ModuleIsInRioModeOrSiemensQualifierSupportedMode;
            }

            if (WiringOnlyIf(RioConstraint.FReadModeDisabled, attributeValue))
            {
                return !ModuleIsInRioModeOrSiemensQualifierSupportedMode;
            }

            if (WiringOnlyIf(RioConstraint.RioEnabled, attributeValue))
            {
                return ModuleIsInRioMode;
            }

            if (WiringOnlyIf(RioConstraint.RioDisabled, attributeValue))
            {
                return !ModuleIsInRioMode;
            }

            if (WiringOnlyIf(RioConstraint.SiemensQualifierEnabled, attributeValue))
            {
                return ModuleIsInSiemensQualifierModeAndNotChannelPassivationMode;
            }

            if (WiringOnlyIf(RioConstraint.None, attributeValue))
            {
                return true;
            }

            // Reached only when the name is a defined RioConstraint member other than the seven
            // tested above.
            throw new InvalidOperationException("Wiring does not match WiringQualifierModes");
        }

        private void Init(ICoverCriteria coverCriteria)
        {
            CoverCriteria = coverCriteria;
        }

        /// <summary>
        /// Set by Init on each NeedsDslWiring call. It is read by the mode properties below.
        /// </summary>
        private ICoverCriteria CoverCriteria { get; set; }

        private bool ModuleIsInRioMode
        {
            get { return CoverCriteria.RioMode; }
        }

        private bool ModuleIsInRioModeOrSiemensQualifierSupportedMode
        {
            get { return ModuleIsInRioMode || CoverCriteria.SiemensQualifier; }
        }

        private bool ModuleIsInSiemensQualifierModeAndChannelPassivationMode
        {
            get { return (!ModuleIsInRioMode) && CoverCriteria.SiemensQualifier && CoverCriteria.ChannelGranularPassivation; }
        }

        private bool ModuleIsInSiemensQualifierModeAndNotChannelPassivationMode
        {
            get { return (!ModuleIsInRioMode) && CoverCriteria.SiemensQualifier && !CoverCriteria.ChannelGranularPassivation; }
        }

        /// <summary>
        /// Re-validates and re-parses the same string on every call in the chain. An undefined name
        /// therefore already fails at the first comparison.
        /// </summary>
        private bool WiringOnlyIf(RioConstraint constraint, string attributeValue)
        {
            Type type = typeof(RioConstraint);

            // With a string, Enum.IsDefined matches member names exactly and case-sensitively, so
            // a numeric string such as "1" is rejected. The listed names start with a comma
            // because the Aggregate seed is empty.
            if (!Enum.IsDefined(type, attributeValue))
            {
                throw new FailsafeException("The value " + attributeValue + " is not defined on enum " + type.FullName +
                                            " with possible values" + Enum.GetNames(type).Aggregate("", (s, e) => s + "," + e));
            }
            
            // After the IsDefined check, Parse cannot fail. Equals compares enum values, so
            // members sharing an underlying value would match each other.
            RioConstraint fromAttribute = (RioConstraint) Enum.Parse(type, attributeValue);

            return constraint.Equals(fromAttribute);
        }
    }
}
