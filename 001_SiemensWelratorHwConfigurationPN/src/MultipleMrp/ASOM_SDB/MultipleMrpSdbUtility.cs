/*
 * Builds the byte payloads of the MRP interface and port records for an interface submodule, with
 * one or several MRP instances. GetPDInterfaceMultipleMrpDataAdjust and
 * GetPDInterfaceMultipleMrpDataCheck each create an outer V1_1 block and build one per-instance
 * struct per instance. A role switch then decides whether that struct is appended as a sub-block.
 * The count of appended sub-blocks is written into NumberOfMrpInstances before serialising. Every
 * instance carries a domain UUID from GenerateMrpUuid, which hashes the encoded domain name, and
 * manager roles also get a parameter sub-block whose priority comes from manufacturer-specific
 * attributes or from GetMrpPriority.
 */
#region Using declarations
using System.Collections.Generic;
using Siemens.Automation.DomainServices;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.LifeTime;
using Siemens.Welrator.HwConfiguration.Basics.SmartConfigAccess;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.Model;
using Siemens.Welrator.HwConfiguration.PNFunctions.Common;
using Siemens.Welrator.HwConfiguration.PNFunctions.Mrp.ASOM_SDB;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues;
using Siemens.Automation.ObjectFrame;
using System.Text;
#endregion

namespace Siemens.Welrator.HwConfiguration.PNFunctions.MultipleMrp.ASOM_SDB
{
    /// <summary>
    /// Holds no state; every method works only on its arguments and on attributes read from the
    /// submodule.
    /// </summary>
    static class MultipleMrpSdbUtility
    {

        /// <summary>
        /// Loops with a zero-based index up to the count from GetNumberOfInstances, while domain,
        /// role and, in multi-instance mode, UUID lookups use the one-based number index + 1.
        /// Example: with two active instances, index 1 yields MrpInstance 1 and reads the domain
        /// and role of instance 2. Only instances whose role adds a sub-block raise the count, so
        /// NumberOfMrpInstances can be smaller than the loop length.
        /// </summary>
        internal static byte[] GetPDInterfaceMultipleMrpDataAdjust(IConfigBase interfaceSubmodule)
        {
            PDInterfaceMrpDataAdjustStructV1_1 pdInterfaceMrpData = new PDInterfaceMrpDataAdjustStructV1_1();
            byte numberOfActiveInstances = 0x00;
            uint maxInstances = GetNumberOfInstances(interfaceSubmodule);
            for (int instanceNumber = 0; instanceNumber < maxInstances; instanceNumber++)
            {
                PDInterfaceMrpDataAdjustStruct pdInterfaceMrpDataAdjustStruct = new PDInterfaceMrpDataAdjustStruct();
                pdInterfaceMrpDataAdjustStruct.MrpInstance = (byte)instanceNumber;
                // Without multiple instances, the UUID comes from the interface's own media
                // redundancy domain (instance number 0) rather than from a per-instance domain.
                if (!MultipleMrpUtilities.AreMultipleInstancesAvailable(interfaceSubmodule))
                {
                    pdInterfaceMrpDataAdjustStruct.MrpDomainUUID = GenerateMrpUuid(interfaceSubmodule, 0);
                }
                else
                {
                    pdInterfaceMrpDataAdjustStruct.MrpDomainUUID = GenerateMrpUuid(interfaceSubmodule, instanceNumber + 1);
                }
                // get domain
                IConfigBase domain = MultipleMrpDataUtilities.GetDomainOfInstance(interfaceSubmodule, instanceNumber + 1);
                // A missing domain, or a name that the converter turns into an empty string, falls
                // back to the default media redundancy domain name.
                if (domain == null)
                {
                    pdInterfaceMrpDataAdjustStruct.MrpDomainName = PNFunctions.NT_DefaultMediaRedDomainName;
                }
                else
                {
                    string domainname = string.Empty;
                    PnNameOfStationConverter.EncodePnNameOfStation(domain.ConfigObject.GetName(), null, null, out domainname, false);
                    pdInterfaceMrpDataAdjustStruct.MrpDomainName = string.IsNullOrEmpty(domainname) ? PNFunctions.NT_DefaultMediaRedDomainName : domainname;
                }
                // The generator sets the role on this struct and appends it to the outer block, or
                // drops it for roles it does not handle.
                GeneratePDInterfaceMultipleMrpDataAdjustSubBlocks(interfaceSubmodule, pdInterfaceMrpData, pdInterfaceMrpDataAdjustStruct, ref numberOfActiveInstances, instanceNumber);
            }
            // Set after the loop because it counts only the sub-blocks that were actually
            // appended.
            pdInterfaceMrpData.NumberOfMrpInstances = numberOfActiveInstances;
            return pdInterfaceMrpData.ToByteArray;
        }

        /// <summary>
        /// In single-instance mode one check entry is built for instance 1 using the caller's
        /// mrpDiagnosis flag. In multi-instance mode each linked domain-instance object supplies
        /// its own PnInstanceNumber, and its PnInstanceDiagnostics value replaces the caller's flag
        /// for that entry.
        /// </summary>
        internal static byte[] GetPDInterfaceMultipleMrpDataCheck(IConfigBase interfaceSubmodule, bool mrpDiagnosis)
        {
            PDInterfaceMrpDataCheckStructV1_1 pdInterfaceMrpData = new PDInterfaceMrpDataCheckStructV1_1();
            byte numberOfActiveInstances = 0x00;
            if (!MultipleMrpUtilities.AreMultipleInstancesActive(interfaceSubmodule, 0))
            {
                SetMrpDataCheck(interfaceSubmodule, ref numberOfActiveInstances, mrpDiagnosis,
                    pdInterfaceMrpData, 1);
            }
            else
            {
                // The AutomaticallyCreateMissingLinkedObjects flag asks the object frame to create
                // missing linked instance objects, so this read can add objects to the model.
                ICoreObjectCollection children = interfaceSubmodule.CoreObject.GetLinkedObjects(DeviceItemBaseData.InterfaceToDomainInstances, Automation.ObjectFrame.GetLinkedObjectsFlags.AutomaticallyCreateMissingLinkedObjects);

                foreach (ICoreObject child in children)
                {
                    int instanceNo  = child.GetAttribute<int>(typeof(IPersistentExpandoData).FullName, "PnInstanceNumber");
                    mrpDiagnosis = child.GetAttribute<bool>(typeof(IPersistentExpandoData).FullName, "PnInstanceDiagnostics");
                    SetMrpDataCheck(interfaceSubmodule, ref numberOfActiveInstances, mrpDiagnosis,
                    pdInterfaceMrpData, instanceNo);
                }
            }
            pdInterfaceMrpData.NumberOfMrpInstances = numberOfActiveInstances;
            return pdInterfaceMrpData.ToByteArray;
        }

        /// <summary>
        /// returnValueOk is false, with an empty array, only when the port is null; otherwise it is
        /// true even if the port has no instance.
        /// </summary>
        internal static byte[] GetPDPortMrpDataAdjust(IConfigBase portSubmodule, IConfigObject interfaceSubmodule, out bool returnValueOk)
        {
            if (portSubmodule == null)
            {
                returnValueOk = false;
                return new byte[0];
            }

            PDPortMrpDataAdjustStruct pdPortMrpDataAdjust = new PDPortMrpDataAdjustStruct();

            // The port's instance number is one-based, so 2 becomes MrpInstance 1; zero or a
            // negative value maps to MrpInstance 0.
            int portInstanceNumber = MultipleMrpDataUtilities.GetInstanceNumberOfPort(portSubmodule, interfaceSubmodule);
            returnValueOk = true;
            if (portInstanceNumber > 0)
            {
                pdPortMrpDataAdjust.MrpInstance = (byte)(portInstanceNumber - 1);
            }
            else
            {
                pdPortMrpDataAdjust.MrpInstance = 0;
            }

            // In multi-instance mode the raw port instance number goes to GenerateMrpUuid, so a
            // port with instance 0 gets the interface's own domain UUID.
            if (!MultipleMrpUtilities.AreMultipleInstancesAvailable(interfaceSubmodule))
            {
                pdPortMrpDataAdjust.MrpDomainUUID = GenerateMrpUuid(interfaceSubmodule, 0);
            }
            else
            {
                pdPortMrpDataAdjust.MrpDomainUUID = GenerateMrpUuid(interfaceSubmodule, portInstanceNumber);
            }
            return pdPortMrpDataAdjust.ToByteArray;
        }

        /// <summary>
        /// Returns true when PnMrpMaxInstances is above 0, or when the enumerated role list
        /// contains Redundancy. A null submodule or a missing role list yields false.
        /// </summary>
        internal static bool IsMrpBlocksV11(IConfigBase interfaceSubmodule)
        {
            if (interfaceSubmodule == null)
            {
                return false;
            }
            if (interfaceSubmodule.AttributeAccess.GetAnyAttribute<uint>("PnMrpMaxInstances", new AttributeAccessCode(), 0) > 0)
            {
                return true;
            }
            ICompositeAttribute pnMrpRoleCompositeAttribute = interfaceSubmodule.AttributeAccess.GetAnyAttribute<ICompositeAttribute>("Xdd:PnMrpRole/Enumerated", new AttributeAccessCode(), null);
            if (pnMrpRoleCompositeAttribute == null)
            {
                return false;
            }
            foreach (ICompositeAttribute child in pnMrpRoleCompositeAttribute.Children)
            {
                // Each enumerated value is parsed case-insensitively into PnMrpRole, and the first
                // Redundancy entry ends the search.
                if ((PnMrpRole)System.Enum.Parse(typeof(PnMrpRole), child.Value, true) == PnMrpRole.Redundancy)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Instance number 0 selects the interface's media redundancy domain, and any other value
        /// selects the domain of that instance. The domain's Name attribute is encoded as a station
        /// name, turned into UTF-8 bytes and passed to MD5Encryptor, whose output becomes the UUID.
        /// When there is no domain or no Name, the default name is used instead.
        /// </summary>
        static byte[] GenerateMrpUuid(IConfigBase interfaceSubmodule, int instanceNumber)
        {
            IConfigBase mediaRedDomain;
            if (instanceNumber == 0)
            {
                mediaRedDomain = interfaceSubmodule.GetMediaRedundancyDomainOfInterface();
            }
            else
            {
                mediaRedDomain = MultipleMrpDataUtilities.GetDomainOfInstance(interfaceSubmodule, instanceNumber);
            }
            string name;
            PnNameOfStationConverter.DnsNameConvertStatus status = PnNameOfStationConverter.EncodePnNameOfStation(mediaRedDomain == null
                                                            ? PNFunctions.NT_DefaultMediaRedDomainName
                                                            : mediaRedDomain.AttributeAccess.GetAnyAttribute<string>("Name",
                                                      new AttributeAccessCode(), PNFunctions.NT_DefaultMediaRedDomainName),
                                                      null, null, out name, false); 
            // If encoding fails or yields null, the UUID is sixteen 0xff bytes; the same value is
            // returned when hashing fails.
            if (status != PnNameOfStationConverter.DnsNameConvertStatus.NoError || name == null)
            {
                return new byte[] { 0xff, 0xff, 0xff, 0xff, 0xff, 0xff, 0xff, 0xff, 0xff, 0xff, 0xff, 0xff, 0xff, 0xff, 0xff, 0xff };
            }
            System.Text.UTF8Encoding encoding = new System.Text.UTF8Encoding();
            byte[] data;
            if (MD5Encryptor.Encrypt(encoding.GetBytes(name), out data))
            {
                return data;
            }
            return new byte[] { 0xff, 0xff, 0xff, 0xff, 0xff, 0xff, 0xff, 0xff, 0xff, 0xff, 0xff, 0xff, 0xff, 0xff, 0xff, 0xff };
        }

        /// <summary>
        /// instanceNumber is one-based here: MrpInstance gets instanceNumber minus one, while the
        /// UUID and role lookups use it unchanged. The counter is passed by ref so the caller can
        /// total appended sub-blocks across calls.
        /// </summary>
        static void SetMrpDataCheck(IConfigBase interfaceSubmodule, ref byte numberOfActiveInstances, bool mrpDiagnosis,
                                PDInterfaceMrpDataCheckStructV1_1 pdInterfaceMrpData, int instanceNumber)
        {
            PDInterfaceMrpDataCheckStruct pdInterfaceMrpDataCheckStruct = new PDInterfaceMrpDataCheckStruct();
            pdInterfaceMrpDataCheckStruct.MrpInstance = (byte)(instanceNumber - 1);
            pdInterfaceMrpDataCheckStruct.MrpDomainUUID = GenerateMrpUuid(interfaceSubmodule, instanceNumber);

            PnMrpRole pnMrpRole = MultipleMrpUtilities.GetMultipleRole(interfaceSubmodule, instanceNumber);
            // After this decrement the switch compares against the zero-based index.
            if (instanceNumber > 0) instanceNumber--;

            switch (pnMrpRole)
            {
                // RingClosed adds an entry with both checks off, and only for the first instance;
                // later RingClosed instances are neither added nor counted.
                case PnMrpRole.RingClosed:
                    // For ring closed default instance needs to be set
                    if (instanceNumber == 0)
                    {
                        pdInterfaceMrpDataCheckStruct.MrpCheckMediaRedundancyManager = false;
                        pdInterfaceMrpDataCheckStruct.MrpCheckMrpDomainUUID = false;
                        pdInterfaceMrpData.AddSubblock(pdInterfaceMrpDataCheckStruct.ToByteArray);
                        numberOfActiveInstances++;
                    }
                    break;
                case PnMrpRole.Client:
                    pdInterfaceMrpDataCheckStruct.MrpCheckMediaRedundancyManager = false;
                    // Clients never check the manager, while the domain UUID check follows the
                    // diagnostics flag.
                    pdInterfaceMrpDataCheckStruct.MrpCheckMrpDomainUUID = mrpDiagnosis;
                    pdInterfaceMrpData.AddSubblock(pdInterfaceMrpDataCheckStruct.ToByteArray);
                    numberOfActiveInstances++;
                    break;
                case PnMrpRole.Manager:
                case PnMrpRole.ManagerAuto:
                // Manager-like roles turn both checks on or off together with the diagnostics
                // flag.
                case PnMrpRole.Redundancy:
                    pdInterfaceMrpDataCheckStruct.MrpCheckMediaRedundancyManager = mrpDiagnosis;
                    pdInterfaceMrpDataCheckStruct.MrpCheckMrpDomainUUID = mrpDiagnosis;
                    pdInterfaceMrpData.AddSubblock(pdInterfaceMrpDataCheckStruct.ToByteArray);
                    numberOfActiveInstances++;
                    break;
                // Any other role, such as NotInRing, adds no entry and does not raise the count.
                default:
                    break;
            }
        }

        /// <summary>
        /// PnMrpMaxInstances falls back to 0. When multiple instances are not active, the result is
        /// forced to 1, so single-instance devices still produce one entry. When they are active
        /// and the attribute is 0, the caller's loop does not run.
        /// </summary>
        static uint GetNumberOfInstances(IConfigBase interfaceSubmodule)
        {
            uint maxInstances = interfaceSubmodule.AttributeAccess.GetAnyAttribute<uint>("PnMrpMaxInstances", new AttributeAccessCode(), 0);
            // If multiple instances are not active, only one instance is used.
            if (!MultipleMrpUtilities.AreMultipleInstancesActive(interfaceSubmodule, 0))
            {
                maxInstances = 1;
            }
            return maxInstances;
        }

        /// <summary>
        /// i is the zero-based index and the role lookup uses i + 1. Each handled role appends the
        /// per-instance struct to the outer block and raises the count by one.
        /// </summary>
        static void GeneratePDInterfaceMultipleMrpDataAdjustSubBlocks(IConfigBase interfaceSubmodule, PDInterfaceMrpDataAdjustStructV1_1 mrpDataAdjustBlock, PDInterfaceMrpDataAdjustStruct mrpInstanceDataAdjustBlock,
                                                                ref byte numberOfActiveInstances, int i)
        {
            PnMrpRole pnMrpRole = MultipleMrpUtilities.GetMultipleRole(interfaceSubmodule, i + 1);
            switch (pnMrpRole)
            {
                case PnMrpRole.RingClosed:
                    // For ring closed default instance needs to be set
                    if (i == 0)
                    {
                        MrpRoleIsNotInRing(mrpDataAdjustBlock, mrpInstanceDataAdjustBlock);
                        numberOfActiveInstances++;
                    }
                    break;
                case PnMrpRole.Client:
                    MrpRoleIsClient(mrpDataAdjustBlock, mrpInstanceDataAdjustBlock);
                    numberOfActiveInstances++;
                    break;
                case PnMrpRole.Manager:
                case PnMrpRole.ManagerAuto:
                    // Manager and ManagerAuto both write role value 2, and Redundancy writes 3.
                    MrpRoleIsManager(mrpDataAdjustBlock, mrpInstanceDataAdjustBlock, interfaceSubmodule, 2);
                    numberOfActiveInstances++;
                    break;
                case PnMrpRole.Redundancy:
                    MrpRoleIsManager(mrpDataAdjustBlock, mrpInstanceDataAdjustBlock, interfaceSubmodule, 3);
                    numberOfActiveInstances++;
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Writes role 0 and appends the instance with no parameter sub-block.
        /// </summary>
        static void MrpRoleIsNotInRing(PDInterfaceMrpDataAdjustStructV1_1 mrpDataAdjustBlock,
            PDInterfaceMrpDataAdjustStruct mrpInstanceDataAdjustBlock)
        {
            mrpInstanceDataAdjustBlock.MrpRole = 0;
            mrpDataAdjustBlock.AddSubblock(mrpInstanceDataAdjustBlock.ToByteArray);
        }

        /// <summary>
        /// Writes role 1 and adds a client parameter sub-block with fixed link down and up times of
        /// 20 and a link maximum of 4. The parameter sub-block must be added to the instance struct
        /// before that struct is serialised into the outer block, or it would be missing from the
        /// bytes.
        /// </summary>
        static void MrpRoleIsClient(PDInterfaceMrpDataAdjustStructV1_1 mrpDataAdjustBlock,
            PDInterfaceMrpDataAdjustStruct mrpInstanceDataAdjustBlock)
        {
            mrpInstanceDataAdjustBlock.MrpRole = 1;
            MrpClientParamsSubBlockStruct clientParamsSubBlock = new MrpClientParamsSubBlockStruct();
            clientParamsSubBlock.MrpLNKdownT = 20;
            clientParamsSubBlock.MrpLNKupT = 20;
            clientParamsSubBlock.MrpLNKNRmax = 4;
            mrpInstanceDataAdjustBlock.AddSubblock(clientParamsSubBlock.ToByteArray);
            mrpDataAdjustBlock.AddSubblock(mrpInstanceDataAdjustBlock.ToByteArray);
        }

        /// <summary>
        /// Writes roleId as the instance role and adds a manager parameter sub-block with the
        /// computed priority and fixed topology and test timing values. The instance is serialised
        /// into the outer block only after that.
        /// </summary>
        static void MrpRoleIsManager(PDInterfaceMrpDataAdjustStructV1_1 mrpDataAdjustBlock,
                                    PDInterfaceMrpDataAdjustStruct mrpInstanceDataAdjustBlock, IConfigBase interfaceSubmodule, int roleId)
        {
            mrpInstanceDataAdjustBlock.MrpRole = roleId;
            AttributeAccessCode attrCode = new AttributeAccessCode();
            MrpManagerParamsSubBlockStruct managerParamsSubBlockStruct = new MrpManagerParamsSubBlockStruct();
            int manufacturerMrpPrioManager;
            int manufacturerMrpPrioNormManagerAuto;

            // Manufacturer-specific values are used only when IsManufacturerSpecificPriority
            // reports its attribute reads as okay.
            managerParamsSubBlockStruct.MrpPrio = IsManufacturerSpecificPriority(interfaceSubmodule, out manufacturerMrpPrioManager,
                                                            out manufacturerMrpPrioNormManagerAuto)
                                                      ? GetManufacturerSpecificPriority(interfaceSubmodule, manufacturerMrpPrioManager,
                                                          manufacturerMrpPrioNormManagerAuto)
                                                      : GetMrpPriority(interfaceSubmodule);
            managerParamsSubBlockStruct.MrpTOPchgT = 1;
            managerParamsSubBlockStruct.MrpTOPNRmax = 3;
            managerParamsSubBlockStruct.MrpTSTshortT = 10;
            managerParamsSubBlockStruct.MrpTSTdefaultT = 20;
            managerParamsSubBlockStruct.MrpTSTNRmax = 3;
            mrpInstanceDataAdjustBlock.AddSubblock(managerParamsSubBlockStruct.ToByteArray);
            mrpDataAdjustBlock.AddSubblock(mrpInstanceDataAdjustBlock.ToByteArray);
        }

        /// <summary>
        /// Starts from PnMrpManagerPriority with fallback 32768. Only when that read fails and
        /// PnVendorId equals 42 (also its fallback) does the operating mode decide: 2 gives 40960
        /// and any other readable value gives 36864. If the mode cannot be read, the value stays
        /// 32768.
        /// </summary>
        static int GetMrpPriority(IConfigBase interfaceSubmodule)
        {
            AttributeAccessCode attrCode = new AttributeAccessCode();
            int mrpPrio = interfaceSubmodule.AttributeAccess.GetAnyAttribute<int>("PnMrpManagerPriority", attrCode, 32768);
            if (!attrCode.IsOkay && (interfaceSubmodule.AttributeAccess.GetAnyAttribute<int>("PnVendorId", new AttributeAccessCode(), 42) == 42))
            {
                uint pnIoOperatingMode = interfaceSubmodule.AttributeAccess.GetAnyAttribute<uint>("PnIoOperatingMode", attrCode.GetNew(), 0);
                if (attrCode.IsOkay)
                {
                    if (pnIoOperatingMode == 2)
                    {
                        mrpPrio = 40960;
                    }
                    else
                    {
                        mrpPrio = 36864;
                    }
                }
            }
            return mrpPrio;
        }

        /// <summary>
        /// Returns the manager priority unless the operating mode reads as okay and above 0 and the
        /// interface's PnMrpRole attribute is ManagerAuto or Redundancy. In that case the
        /// NormManagerAuto priority is returned. The role is read from the interface attribute, not
        /// from the instance being built.
        /// </summary>
        static int GetManufacturerSpecificPriority(IConfigBase interfaceSubmodule, int manufacturerMrpPrioManager, int manufacturerMrpPrioNormManagerAuto)
        {
            AttributeAccessCode attrCode = new AttributeAccessCode();
            int mrpPrio = manufacturerMrpPrioManager;
            int pnIoModeSupported = (int)interfaceSubmodule.AttributeAccess.GetAnyAttribute<int>("PnIoOperatingMode", attrCode.GetNew(), 0);
            if (attrCode.IsOkay && pnIoModeSupported > 0)
            {
                uint role = interfaceSubmodule.AttributeAccess.GetAnyAttribute<uint>("PnMrpRole", attrCode.GetNew(), (uint)PnMrpRole.NotInRing);
                if (attrCode.IsOkay)
                {
                    if (role == (uint)PnMrpRole.Manager)
                    {
                        mrpPrio = manufacturerMrpPrioManager;
                    }
                    else if (role == (uint)PnMrpRole.ManagerAuto || role == (uint)PnMrpRole.Redundancy)
                    {
                        mrpPrio = manufacturerMrpPrioNormManagerAuto;
                    }
                }
            }
            return mrpPrio;
        }

        /// <summary>
        /// Reads both manufacturer-specific priorities with fallbacks 32768 and 40960 passed, then
        /// returns the access code status after the reads. Both out values are assigned in either
        /// case.
        /// </summary>
        static bool IsManufacturerSpecificPriority(IConfigBase interfaceSubmodule, out int manufacturerMrpPrioManager, out int manufacturerMrpPrioNormManagerAuto)
        {
            AttributeAccessCode attrCode = new AttributeAccessCode();
            // This means the interface module should have the attribute PnMrpManufacturerSpecificManagerPriority and PnMrpManufacturerSpecificNormManagerAutoPriority.
            manufacturerMrpPrioManager = interfaceSubmodule.AttributeAccess.GetAnyAttribute<int>("PnMrpManufacturerSpecificManagerPriority", attrCode.GetNew(), 32768);
            manufacturerMrpPrioNormManagerAuto = interfaceSubmodule.AttributeAccess.GetAnyAttribute<int>("PnMrpManufacturerSpecificNormManagerAutoPriority", attrCode.GetNew(), 40960);
            return attrCode.IsOkay;
        }
    }
}
