/*
 * Collects and classifies the transfer areas of a PN/PN coupler model. Collect returns, for the
 * remote side only, every submodule with addresses that the shared navigator finds below an
 * interface submodule. IsGSDMLPnPnCoupler checks a head module's vendor and device IDs to tell
 * whether it is such a coupler. GetPnPnGsdmlProperties maps a module's ident number and a transfer
 * area's submodule ident number to a TransferTypes value and an IOxS flag, and throws when no rule
 * matches. The two static methods share no state with the collector instance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Acf.Devices.ET200;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.IntItf;
using Siemens.Welrator.HwConfiguration.IntItf.Enums;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.IDevice.TransferAreas
{
    /// <summary>
    /// Collector that TransferAreaCollectorFactory creates for ModelType.GSDMLPnPnCoupler; unlike
    /// the other collectors it does not derive from TransferAreaCollectorBase and asks the
    /// navigator for submodules directly.
    /// </summary>
    internal class GSDTransferAreaCollector : ITransferAreaCollector
    {
        private ITransferAreaProviderNavigatorPN m_TransferAreaProviderNavigatorPN;

        public GSDTransferAreaCollector(ITransferAreaProviderNavigatorPN transferAreaProviderNavigatorPN)
        {
            // A null navigator is rejected here, so Collect can use the field without a null
            // check.
            m_TransferAreaProviderNavigatorPN = transferAreaProviderNavigatorPN ?? throw new System.ArgumentNullException("transferAreaProviderNavigatorPN");
        }

        public IList<ICoreObject> Collect(ICoreObject interfaceSubmodule, bool remote)
        {
            // Only the remote side is collected; a local request gets null, the same result as a
            // missing interface submodule.
            if (interfaceSubmodule == null || !remote)
            {
                return null;
            }

            var pnSubmodules = m_TransferAreaProviderNavigatorPN.GetAllGSDSubmodulesWithAddresses(interfaceSubmodule);
            // A null result from the navigator is passed on as null rather than turned into an
            // empty list.
            if (pnSubmodules == null)
            {
                return null;
            }

            // ToList gives the caller its own list, so changes to it do not reach the navigator's
            // sequence.
            return pnSubmodules.ToList();
        }

        /// <summary>
        /// Returns true only when both IDs read from the head module match the expected pair; the
        /// module must be an IConfigObject or the cast throws.
        /// </summary>
        internal static bool IsGSDMLPnPnCoupler(IConfigBase requestedHeadModule)
        {
            if (requestedHeadModule == null)
            {
                throw new ArgumentNullException("requestedHeadModule");
            }

            var transferAttrAccCode = new AttributeAccessCode();
            // -1 is returned when the attribute cannot be read, so a module without these
            // attributes never counts as a coupler.
            var pnVendorId = ((IConfigObject)requestedHeadModule).AttributeAccess.GetAnyAttribute<int>("PnVendorId", transferAttrAccCode, -1);
            // The second read uses accessCode.GetNew() instead of reusing the code passed to the
            // first read.
            var pnDeviceId = ((IConfigObject)requestedHeadModule).AttributeAccess.GetAnyAttribute<int>("PnDeviceId", transferAttrAccCode.GetNew(), -1);

            return pnVendorId == 42 && pnDeviceId == 1540;
        }

        /// <summary>
        /// Branches are tested in order and the first matching module rule wins, so moving one can
        /// change results; a module with submodules of ident 1 is, for example, InputOutput in the
        /// 1..254 range only when it has more than one submodule.
        /// </summary>
        internal static void GetPnPnGsdmlProperties(IConfigObject localTransferArea, IConfigBase localModule, out bool isIOXSGood, out TransferTypes transferType)
        {
            // Both outputs start at their defaults, so a branch that leaves them alone keeps
            // Unknown and false.
            transferType = TransferTypes.Unknown;
            isIOXSGood = false;
            var accessCode = new AttributeAccessCode();
            // A missing ident number reads as 0, and module 0 passes the first mask test below,
            // giving Output for submodule 0 or 1.
            var pnModuleIdentNumber = localModule.AttributeAccess.GetAnyAttribute<uint>("PnModuleIdentNumber", accessCode, 0);
            var pnSubmoduleIdentNumber = localTransferArea.AttributeAccess.GetAnyAttribute<uint>("PnSubmoduleIdentNumber", accessCode.GetNew(), 0);
            var submodules = localModule.ConfigObject.GetSubModules();
            // Null or empty submodule lists count as one submodule, so they never produce the
            // Mixed or InputOutput variants.
            int noOfSubmodules = (submodules != null && submodules.Count > 0) ? submodules.Count : 1;
            #region Module with static submodule ids Uppercase
            // Example: module 5 with submodule 1 and two submodules gives InputOutput with
            // isIOXSGood false, while module 1030 with the same submodule gives InputOutput with
            // isIOXSGood true.
            if (pnModuleIdentNumber >= 1 && pnModuleIdentNumber <= 254)
            {
                isIOXSGood = false;
                if (pnSubmoduleIdentNumber == 0)
                {
                    transferType = TransferTypes.Input;
                }
                else if (pnSubmoduleIdentNumber == 1)
                {
                    transferType = noOfSubmodules > 1 ? TransferTypes.InputOutput : TransferTypes.Input;
                }
                else if (pnSubmoduleIdentNumber == 256)
                {
                    transferType = TransferTypes.BinaryData;
                }
            }
            else if (pnModuleIdentNumber >= 1025 && pnModuleIdentNumber <= 1277)
            {
                isIOXSGood = true;
                if (pnSubmoduleIdentNumber == 1)
                {
                    transferType = noOfSubmodules > 1 ? TransferTypes.InputOutput : TransferTypes.Input;
                }
                else if (pnSubmoduleIdentNumber == 256)
                {
                    transferType = TransferTypes.BinaryData;
                }
            }
            #endregion Module with static submodule ids Uppercase
            #region Module Uppercase begin
            else if ((pnModuleIdentNumber & 0x00ff0000) == pnModuleIdentNumber) //Mask lower 16 bits
            {
                if (pnSubmoduleIdentNumber == 0)
                {
                    transferType = TransferTypes.Output;
                }
                else if (pnSubmoduleIdentNumber == 1)
                {
                    transferType = TransferTypes.Output;
                }
                else if (pnSubmoduleIdentNumber == 0x01000000)
                {
                    transferType = TransferTypes.OutputInput;
                }
            }
            else if ((pnModuleIdentNumber & 0x04FF0000) == pnModuleIdentNumber)
            {
                if (pnSubmoduleIdentNumber == 1)
                {
                    transferType = TransferTypes.Output;
                }
                else if (pnSubmoduleIdentNumber == 0x01000000)
                {
                    transferType = TransferTypes.OutputInput;
                    isIOXSGood = true;
                }
            }
            #endregion Module Uppercase end
            #region Module with static submodule ids lowercase
            else if (pnModuleIdentNumber == 0x6000C || pnModuleIdentNumber == 0x0C060C0C)
            {
                if (pnSubmoduleIdentNumber == 0)
                {
                    transferType = TransferTypes.Module_0x60000C;
                }
                else if (pnSubmoduleIdentNumber == 1)
                {
                    transferType = TransferTypes.Module_0x60000C;
                }
            }
            else if (pnModuleIdentNumber == 0xC0006 || pnModuleIdentNumber == 0x0C0C0C06)
            {
                if (pnSubmoduleIdentNumber == 0)
                {
                    transferType = TransferTypes.Module_0x0C000006;
                }
                else if (pnSubmoduleIdentNumber == 1)
                {
                    transferType = TransferTypes.Module_0x0C000006;
                }
            }
            else if ((pnModuleIdentNumber & 0x00ff00ff) == pnModuleIdentNumber) //Mask lower 8 bits and higher 16-23 bits
            {
                if (pnSubmoduleIdentNumber == 0)
                {
                    transferType = TransferTypes.Module_0x0100cc_0x00cc00;
                }
                else if (pnSubmoduleIdentNumber == 1)
                {
                    transferType = (noOfSubmodules > 1) ? TransferTypes.Module_0x0100cc_0x00cc00_Mixed : TransferTypes.Module_0x0100cc_0x00cc00;
                }
                else if (pnSubmoduleIdentNumber == 0x01000000)
                {
                    transferType = TransferTypes.OutputInput;
                }
                else if (pnSubmoduleIdentNumber == 0x0100)
                {
                    transferType = TransferTypes.BinaryData;
                }
            }
            else if ((pnModuleIdentNumber & 0x04FF04FF) == pnModuleIdentNumber)
            {
                isIOXSGood = true;
                if (pnSubmoduleIdentNumber == 1)
                {
                    transferType = (noOfSubmodules > 1) ? TransferTypes.Module_0x0100cc_0x00cc00_Mixed : TransferTypes.Module_0x0100cc_0x00cc00;
                }
                else if (pnSubmoduleIdentNumber == 0x01000000)
                {
                    transferType = TransferTypes.OutputInput;
                }
                else if (pnSubmoduleIdentNumber == 0x0100)
                {
                    transferType = TransferTypes.BinaryData;
                }
            }
            else if (pnModuleIdentNumber == 0x01000100)
            {
                // The exact match comes first because 0x01000100 also lies in the
                // 0x01000000..0x1FF0000 range tested further down.
                if (pnSubmoduleIdentNumber == 0x01000100)
                {
                    transferType = TransferTypes.Module_0x01000100;
                }
                else if (pnSubmoduleIdentNumber >= 0x0100 && pnSubmoduleIdentNumber <= 0x1FF)
                {
                    isIOXSGood = true;
                    transferType = TransferTypes.Module_0x01000100_x0100_Modular;
                }
                else if (pnSubmoduleIdentNumber >= 0x01000000 && pnSubmoduleIdentNumber <= 0x1FF0000)
                {
                    transferType = TransferTypes.Module_0x01000100_0x01000100_Modular;
                }
            }
            #endregion Module with static submodule ids lowercase
            #region Module Lowercase begin
            else if ((pnModuleIdentNumber & 0x03FF0000) == pnModuleIdentNumber)
            {
                if (pnSubmoduleIdentNumber == 1)
                {
                    transferType = TransferTypes.Input2byte;
                }
                else if (pnSubmoduleIdentNumber == 0x01000000)
                {
                    transferType = TransferTypes.Module_0x4000300;
                }
            }
            else if ((pnModuleIdentNumber & 0x07FF0000) == pnModuleIdentNumber)
            {
                if (pnSubmoduleIdentNumber == 1)
                {
                    transferType = TransferTypes.Input2byte;
                }
                else if (pnSubmoduleIdentNumber == 0x01000000)
                {
                    transferType = TransferTypes.Module_0x4000300;
                    isIOXSGood = true;
                }
            }
            else if (pnModuleIdentNumber == 0xE0000003)
            {
                // Submodule ident 0 and 1 are treated the same for this fixed module ident and the
                // three that follow.
                if (pnSubmoduleIdentNumber == 1 || pnSubmoduleIdentNumber == 0)
                {
                    transferType = TransferTypes.SlaveSlave;
                }
            }
            else if (pnModuleIdentNumber == 0xC0010005)
            {
                if (pnSubmoduleIdentNumber == 1 || pnSubmoduleIdentNumber == 0)
                {
                    transferType = TransferTypes.MasterSlave;
                }
            }
            else if (pnModuleIdentNumber == 0xA0000001)
            {
                if (pnSubmoduleIdentNumber == 1 || pnSubmoduleIdentNumber == 0)
                {
                    transferType = TransferTypes.SlaveMaster;
                }
            }
            else if (pnModuleIdentNumber == 0x80000002)
            {
                if (pnSubmoduleIdentNumber == 1 || pnSubmoduleIdentNumber == 0)
                {
                    transferType = TransferTypes.MasterMaster;
                }
            }
            else if (pnModuleIdentNumber == 0xB0000000)
            {
                if (pnSubmoduleIdentNumber == 1)
                {
                    transferType = TransferTypes.Module_0xB000000;
                }
                else if (pnSubmoduleIdentNumber == 2)
                {
                    transferType = TransferTypes.Module_0xB000000_Mixed;
                }
            }
            else if (pnModuleIdentNumber == 0x90000000)
            {
                if (pnSubmoduleIdentNumber == 1)
                {
                    transferType = TransferTypes.Module_0xB000100;
                }
                else if (pnSubmoduleIdentNumber == 2)
                {
                    transferType = TransferTypes.Module_0xB000100_Mixed;
                }
            }
            #endregion Module Lowercase End

            // Any combination that no rule covered, including a matching module with an unlisted
            // submodule, ends here; isIOXSGood may already be true when this throws.
            if (transferType == TransferTypes.Unknown)
            {
                throw new System.NotImplementedException(string.Format("Unknown module id {0} and submodule id {1}", pnModuleIdentNumber, pnSubmoduleIdentNumber));
            }
        }
    }
}
