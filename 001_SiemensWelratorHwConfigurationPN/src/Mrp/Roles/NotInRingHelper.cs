namespace Siemens.Welrator.HwConfiguration.PNFunctions.Mrp.Roles
{
    #region using directives

    using System;

    using Siemens.Welrator.HwConfiguration.Basics.Basics;

    #endregion using directives

    internal class NotInRingHelper
    {
        /// <summary>
        /// WELRATORHW-11338
        /// Prior to WELRATORHW-11338 we hard coded the rule that devices which are not in ring are always supported.
        /// The ASAM mirror now contains the same value as the old hard coded rule, but on Interface submodule level.
        /// The old solution had the advantage that it even works for devices which were configured in old TIAs.
        /// </summary>
        const bool s_IsSupportedByDefault = true;

        public bool IsSupported(IConfigBase interfaceSubmodule)
        {
            if (interfaceSubmodule == null)
            {
                throw new ArgumentNullException("interfaceSubmodule");
            }
            AttributeAccessCode ac = new AttributeAccessCode();
            // This reads ac when it is called, so it is only meaningful after GetAnyAttribute has
            // filled ac.
            bool IsExplicitlySet() => ac.IsOkay;
            var value = interfaceSubmodule.AttributeAccess.GetAnyAttribute<bool>(
                "PnMrpRoleNotDeviceInTheRingIsSupported",
                ac,
                s_IsSupportedByDefault);
            // A device is unsupported only when the attribute was read successfully and holds
            // false. A failed read counts as supported, whatever fallback value was passed.
            return !IsExplicitlySet() || value;
        }
    }
}
