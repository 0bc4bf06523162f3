using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Welrator.Lang.Model.Blocks;
using System;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    internal sealed class ManageCopyProtectionBase
    {
        public static bool IsDynamicBindingWithPasswordSupported(IIECPLObject iecplObject)
        {
            if (iecplObject == null)
            {
                throw new ArgumentNullException("iecplObject");
            }
            bool value = false;
            // A missing provider or feature set yields false instead of throwing.
            var featureSetProvider = iecplObject.PLC.FeatureSetProvider;
            var internalFeatureSet = featureSetProvider?.GetFeatureSet<IInternalFeatureSet>();
            if (internalFeatureSet != null)
            {
                value = internalFeatureSet.IsDynamicBindingWithPasswordSupported();
            }

            return value;
        }
        public static bool IsLightWeightDynamicBindingSupported(IIECPLObject iecplObject)
        {
            if (iecplObject == null)
            {
                throw new ArgumentNullException("iecplObject");
            }

            bool value = false;
            var featureSetProvider = iecplObject.PLC.FeatureSetProvider;
            var internalFeatureSet = featureSetProvider?.GetFeatureSet<IInternalFeatureSet>();
            if (internalFeatureSet != null)
            {
                value = internalFeatureSet.IsLightWeightDynamicBindingSupported();
            }

            return value;
        }
        /// <summary>
        /// Returns true when the block's copy-protection settings cannot be honoured by the target;
        /// false when there is no binding data or binding is off.
        /// </summary>
        public static bool Check4Compile(IBlock blObject)
        {
            IGeneralBindingData generalBindingData = blObject.CoreObject.GetAttributeSet<IGeneralBindingData>(false);
            if (generalBindingData == null)
            {
                return false;
            }

            BindingMode protectionMode = generalBindingData.CopyProtectionMode;
            if (protectionMode == BindingMode.None)
            {
                return false;
            }

            VELVOTROInfo plc = blObject.PLC;
            // Unlike the helpers above, this call has no null guard, so a PLC without the feature
            // set makes the calls below throw.
            IInternalFeatureSet featureSet = plc.GetFeatureSet<IInternalFeatureSet>();
            if (generalBindingData.CopyProtectionAssignment == AssignSerialNumber.AutomaticAssignment)
            {
                // With password-based dynamic binding, automatic assignment fails only when no
                // copy-protection password is set; otherwise the binding-type checks below still
                // apply.
                if (featureSet.IsDynamicBindingWithPasswordSupported())
                {
                    if (!IsCopyProtectionPasswordDefined(blObject))
                    {
                        return true;
                    }
                }
                else if (!featureSet.IsLightWeightDynamicBindingSupported())
                {
                    // Without either dynamic binding form, automatic assignment is rejected on
                    // non-Plus PLCs; Plus PLCs pass only when CSI is not supported.
                    return !plc.IsPlusPLC || ((IPlusPlcSecurityInfo)plc.VersionInfo).IsCsiSupported;
                }
            }
            // The binding target must match a capability: memory card binding needs SD card
            // support, module binding needs general binding support.
            if ((protectionMode == BindingMode.MemoryCardProtection && !featureSet.IsBindingToSDCardSupported()) ||
                (protectionMode == BindingMode.ModuleProtection && !featureSet.IsBindingSupported()))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Get Whether Copy protection password is defined or not by password mode
        /// </summary>
        /// <param name="block">The IBlock block</param>
        /// <returns>bool IsCopyProtectionPasswordDefined True if password defined else false</returns>
        public static bool IsCopyProtectionPasswordDefined(IBlock block)
        {
            if (block == null)
            {
                throw new ArgumentNullException("block");
            }
            string passwordHash;
            return IsCopyProtectionPasswordDefined(block, out passwordHash);
        }

        /// <summary>
        /// Get Whether Copy protection password is defined or not by password mode plus args hash
        /// </summary>
        /// <param name="block">The IBlock block</param>
        /// <param name="passwordHash">output hashed password</param>
        /// <returns>bool IsCopyProtectionPasswordDefined</returns>
        public static bool IsCopyProtectionPasswordDefined(IBlock block, out string passwordHash)
        {
            if (block == null)
            {
                throw new ArgumentNullException("block");
            }

            bool passwordDefined = false;

            // A non-string attribute value is read as null through the "as" cast, so it counts as
            // no password.
            passwordHash = ((IExpandoAttributeAccess)block).GetExpandoBlockAttribute("CopyProtectionPassword") as string;

            //Check if password is defined in the block
            if (!string.IsNullOrEmpty(passwordHash))
            {
                passwordDefined = true;
            }

            return passwordDefined;
        }

        /// <summary>
        /// The MAC (the code that binds the block to a device) its loadable binary holds; null where there is none.
        /// </summary>
        public static byte[] GetMAC(IBlock block)
        {
            if (block == null)
            {
                throw new ArgumentNullException("block");
            }

            return ((block as IIECPLObject)?.LoadableBinary as PlusLoadableBinary)?.MAC;
        }

        /// <summary>
        /// Whether the block's loadable binary holds a MAC.
        /// </summary>
        public static bool HasMAC(IBlock block)
        {
            byte[] mac = GetMAC(block);
            return mac != null && mac.Length > 0;
        }
    }
}
