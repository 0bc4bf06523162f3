/*
 * Adapts the PN IO device SDB strategy to one device family. The choice is made by m_IsPdev, which
 * InitAcf reads after the base initialization. When it is true, nearly every override hands the
 * work to the base strategy. When it is false, the module list is the interface owner plus its
 * ports, slots come from position numbers, and address, subslot and related IO entries are built
 * here. InitAcf also registers a get and a set handler for the MRP alternative redundancy
 * parameter block and a multicast consistency check that logs unsupported ports and SFP order
 * numbers; PrepareRemove unregisters all three.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.CommonServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Acf;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Welrator.HwConfiguration.Basics.Meta;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.Basics.Utilities.Addresses;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants;
using Siemens.Welrator.HwConfiguration.PNFunctions.Common;
using Siemens.Welrator.HwConfiguration.PNFunctions.IODevice.SdbStrategy;
using Siemens.Welrator.HwConfiguration.Model;
using AttributeValues = Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.Calratia
{
    [Acf("AcfPnDeviceSdbStrategyCalratia", 11, 0, 0, 0)]
    internal class AcfPnDeviceSdbStrategyCalratia : AcfPnDeviceSdbStrategy
    {
        /// <summary>
        /// Set once in InitAcf and false before that. When true, most overrides forward to the base
        /// class. When false, the interface-owner-plus-ports layout built below is used.
        /// GetDeviceAddressMode, InterpretPnIODeviceDataBlock, CreateRelatedIOEntriesNoApi and the
        /// port branch of GetPnSubmoduleIdentNumber ignore it.
        /// </summary>
        bool m_IsPdev;
        /// <summary>
        /// Values of the NodeIPConfiguration attribute. GetDeviceAddressMode treats 1, 2 and 3 as
        /// "address set outside the project". InterpretPnIODeviceDataBlock rewrites 0 and 3 to 3.
        /// The value 3 is also passed as the argument of interfaceSubmodule.GetNode.
        /// </summary>
        const int NodeIpConfigurationProject = 0;
        const int NodeIpConfigurationDhcp = 1;
        const int NodeIpConfigurationFunctionBlock = 2;
        const int NodeIpConfigurationViaOtherPath = 3;
        /// <summary>
        /// Compared with a port's ConfigObjectTypeName after both sides are lowered with
        /// ToLowerInvariant, so a difference only in letter case still matches.
        /// </summary>
        const string CompPnio_ConfigObjectTypeName = "CALRATIA\\BasicComponents\\Comp_PnIoPort";
        const string Comp_RJ4510GB_LDPM_ConfigObjectTypeName = "CALRATIA\\SFP900Identification\\Comp_SubmoduleID_PORT_10G_RJ45_LDPM";

        public AcfPnDeviceSdbStrategyCalratia(IAcfInfo acfInfo)
            : base(acfInfo)
        {
        }

        /// <summary>
        /// The base initialization runs first and the actions are registered next. Only then is
        /// m_IsPdev read, and from that point it steers every override that tests it.
        /// </summary>
        public override void InitAcf(IAcfManager mgr)
        {
            base.InitAcf(mgr);

            InitActions();

            // Read once. A later change of PnIoSubmoduleModelSupp does not switch the branch the
            // overrides take, because they all test this cached field.
            m_IsPdev = interfaceSubmodule.AttributeAccess.GetAnyAttribute("PnIoSubmoduleModelSupp", new AttributeAccessCode(), true);
        }

        /// <summary>
        /// Undoes the registrations made in InitActions, so the handlers are not left on the config
        /// object's action table after removal.
        /// </summary>
        public override void PrepareRemove()
        {
            base.PrepareRemove();

            CloseActions();
        }

        /// <summary>
        /// Each name registered here must be unregistered in CloseActions with the same string. The
        /// multicast check must also be unregistered with the same 5000 and the same handler, or it
        /// is not matched.
        /// </summary>
        private void InitActions()
        {
            IBaseActions actions = AcfManager.ConfigObject.BaseActions;

            actions.RegisterMethod("GetSlotBlock", GenericMethodGetSlotBlock);
            actions.RegisterMethod("SetParameterBlock", GenericMethodSetParameterBlock);

            actions.RegisterMulticastMethod("CheckConsistency", 5000, MethodConsistencyCheck);
        }

        private void CloseActions()
        {
            IBaseActions actions = AcfManager.ConfigObject.BaseActions;

            actions.UnregisterMethod("GetSlotBlock");
            actions.UnregisterMethod("SetParameterBlock");

            actions.UnregisterMulticastMethod("CheckConsistency", 5000, MethodConsistencyCheck);
        }

        /// <summary>
        /// Answers "GetSlotBlock" for the config object the method is invoked on. Only an interface
        /// submodule that is a decentral PDEV can get data. For it, a parameter slot block holding
        /// the alternative redundancy dataset (number 3) is built and serialized. In every other
        /// case the caller receives an empty array, never null.
        /// </summary>
        private void GenericMethodGetSlotBlock(IMethodData methodData)
        {
            var submodule = methodData.ConfigObject;
            methodData.ReturnValue = new byte[0];

            if (DeviceItemType.IsInterfaceSubmodule(submodule) && AttributeUtilities.IsDecentralPDEV(submodule))
            {
                ParameterSlotBlockStruct paramSlotBlock = new ParameterSlotBlockStruct();
                AddPDInterfaceMrpAlternativeRedundancy(ref paramSlotBlock);

                // ParamBlockCount stays 0 when GetPDInterfaceMrpAlternativeRedundancy could not
                // read its attributes. The caller then gets the empty array set above rather than
                // a serialized block with no datasets.
                if (paramSlotBlock.ParamBlockCount > 0)
                {
                    methodData.ReturnValue = paramSlotBlock.ToByteArray();
                }
            }
        }

        /// <summary>
        /// Counterpart of GenericMethodGetSlotBlock. It parses a block handed in under the
        /// "ParameterBlock" argument and takes the redundancy flag from dataset 3. ReturnValue is
        /// set to false only for a null block and to true once dataset 3 is found. Otherwise,
        /// including for objects that are not decentral PDEV interface submodules, ReturnValue is
        /// never assigned.
        /// </summary>
        private void GenericMethodSetParameterBlock(IMethodData methodData)
        {
            var submodule = methodData.ConfigObject;

            if (DeviceItemType.IsInterfaceSubmodule(submodule) && AttributeUtilities.IsDecentralPDEV(submodule))
            {
                // The argument must be a byte[] or null; any other object stored under this key
                // makes the cast throw InvalidCastException.
                byte[] paraBlock = (byte[])methodData.Arguments["ParameterBlock"];
                if (paraBlock == null)
                {
                    methodData.ReturnValue = false;
                    return;
                }

                ParameterSlotBlockStruct paramSlotBlock = new ParameterSlotBlockStruct(paraBlock, false);

                foreach (ParameterSlotDatasetStruct slot in paramSlotBlock.Datasets)
                {
                    // Dataset number 3 and byte index 9 are the number and flag position that
                    // AddPDInterfaceMrpAlternativeRedundancy and
                    // GetPDInterfaceMrpAlternativeRedundancy use when building the block.
                    if (slot.ParaDSNumber == 3)
                    {
                        // The length test guards index 9; the 10-byte dataset built below passes
                        // it. Example: net data whose byte 9 is 1 sets PnAlternativeRedundancy to
                        // true, while a 0 leaves the attribute as it already is.
                        if (slot.NettoDataByteArray.Length > 9 && slot.NettoDataByteArray[9] == 1)
                        {
                            interfaceSubmodule.AttributeAccess.SetAnyAttribute("PnAlternativeRedundancy", true);
                        }
                        // Set to true whenever a dataset 3 is present, even when its data is too
                        // short or its flag byte is 0.
                        methodData.ReturnValue = true;
                    }
                }
            }
        }

        /// <summary>
        /// Multicast consistency handler. It checks only decentral PDEV interface submodules whose
        /// parent module has one of six listed invariant type names and firmware "V2.2" or "V2.4".
        /// For each port of such a submodule it applies two independent rules, a port-position rule
        /// and an SFP order-number rule. Each hit logs a Mib2Mdd message and marks the interface
        /// submodule with InconsistentStandard. Any missing piece along the way ends the check
        /// silently.
        /// </summary>
        private void MethodConsistencyCheck(IMethodData methodData)
        {
            if (methodData == null)
            {
                return;
            }

            // Any OfflineSpecial bit in the operational mode skips the whole check.
            if ((methodData.ConfigObject.OperationalMode & HwConstants.OperationalModes.OfflineSpecial) != 0)
            {
                return;
            }

            // The cast relies on "CheckConsistency" calls delivering ICheckConsistencyMethodData;
            // any other IMethodData would throw InvalidCastException here.
            ICheckConsistencyMethodData data = (ICheckConsistencyMethodData)methodData;
            IConfigBase submodule = data.ConfigObject;

            if (DeviceItemType.IsInterfaceSubmodule(submodule) && AttributeUtilities.IsDecentralPDEV(submodule))
            {
                // The parent module supplies the invariant type name, the firmware version and the
                // name shown in the log messages; without a parent nothing is checked.
                IConfigBase module = submodule.LinkAccess.GetLinkedObject((int)DeviceData.Parent);
                if (module == null)
                {
                    return;
                }

                string invariantName = module.AttributeAccess.GetAnyAttribute("InvariantTypeName", new AttributeAccessCode(), "");
                if (string.IsNullOrEmpty(invariantName))
                {
                    return;
                }
                // The comparison uses exact, case-sensitive string equality, so a name that
                // differs only in letter case or spacing leaves the check.
                if ((!invariantName.Equals("CALRATIA XRM334")) &&
                    (!invariantName.Equals("CALRATIA XRH334")) &&
                    (!invariantName.Equals("CALRATIA XCM323")) &&
                    (!invariantName.Equals("CALRATIA XCM324")) &&
                    (!invariantName.Equals("CALRATIA XCM328")) &&
                    (!invariantName.Equals("CALRATIA XCH328")))
                {
                    return;
                }

                string fwVersion = module.AttributeAccess.GetAnyAttribute("FwVersion", new AttributeAccessCode(), "");
                if (string.IsNullOrEmpty(fwVersion))
                {
                    return;
                }

                // Only these two exact strings continue. For example, "V2.3" or "v2.2" returns
                // without logging anything.
                if (!fwVersion.Equals("V2.2") && !fwVersion.Equals("V2.4"))
                {
                    return;
                }

                // Both rules run for every port, so one port can produce two messages and set the
                // return code twice.
                foreach (IConfigBase port in submodule.GetPortModules())
                {
                    // One access code is shared by the two ConfigObjectTypeName reads and the
                    // PositionNumber reads below. IsOkay at the next test therefore reflects the
                    // type-name reads, and those reads must stay ahead of the test.
                    var attributeAccessCode = new AttributeAccessCode();
                    // Both type-name reads run, and each result is lowered before the equality
                    // test. The port passes if its type matches either constant.
                    bool isCompPnIoOrCompRJ45LDPM =
                        port.AttributeAccess.GetAnyAttribute<string>(
                            "ConfigObjectTypeName", attributeAccessCode, string.Empty).
                            ToLowerInvariant().Equals(CompPnio_ConfigObjectTypeName.ToLowerInvariant()) |
                            port.AttributeAccess.GetAnyAttribute<string>("ConfigObjectTypeName", attributeAccessCode, string.Empty).ToLowerInvariant().Equals(Comp_RJ4510GB_LDPM_ConfigObjectTypeName.ToLowerInvariant());
                    if (isCompPnIoOrCompRJ45LDPM && attributeAccessCode.IsOkay)
                    {
                        // Mib2Mdd does not support CALRATIA XRM/XCM 334 FW V2.2/CALRATIA XCxx 328/323 or FW V2.0 Ports from V51 onwards
                        var coreObject = methodData.ConfigObject.CoreObject;
                        if (coreObject != null)
                        {
                            // Uses case-sensitive Contains, so any type name that has one of the
                            // seven strings inside it also matches.
                            if (coreObject.GetConfigObjectTypeName().Contains(
                                    "MDD_6GK5_334_2TS01_2AR3_InterfaceV2_2") ||
                                coreObject.GetConfigObjectTypeName().Contains(
                                    "MDD_6GK5_334_2TS01_2ER3_InterfaceV2_2") ||
                                coreObject.GetConfigObjectTypeName().Contains(
                                    "MDD_6GK5_334_2TS01_3AR3_InterfaceV2_2") ||
                                coreObject.GetConfigObjectTypeName().Contains(
                                    "MDD_6GK5_334_2TS01_4AR3_InterfaceV2_2") ||
                                coreObject.GetConfigObjectTypeName().Contains(
                                    "MDD_6GK5_334_3TS01_2AR3_InterfaceV2_2") ||
                                coreObject.GetConfigObjectTypeName().Contains(
                                    "MDD_6GK5_334_3TS01_3AR3_InterfaceV2_2") ||
                                coreObject.GetConfigObjectTypeName().Contains(
                                    "MDD_6GK5_334_3TS01_4AR3_InterfaceV2_2"))
                            {
                                // Ports whose PositionNumber is 33 or 34 are reported for the
                                // seven interface types above. When the attribute is missing, the
                                // int.MaxValue passed as the default matches neither number.
                                int positionNr = port.AttributeAccess.GetAnyAttribute("PositionNumber",
                                    attributeAccessCode, int.MaxValue);

                                if (positionNr == 33 || positionNr == 34)
                                {
                                    // The message cells carry the module name, the firmware
                                    // version and the port's ACC name. The return code is set on
                                    // the interface submodule, not on the port.
                                    data.Log(port.ConfigObject, "Mib2Mdd",
                                        "FB_ERR_PORT_NOT_SUPPORTED",
                                        new MessageCellParameters(null, module.GetName(), fwVersion,
                                            port.ConfigObject.GetACCName()));
                                    data.SetReturnCode(submodule, ActionReturnCode.InconsistentStandard);
                                }
                            }

                            // Tested on its own, not as an else branch. For this single interface
                            // type the rejected port positions are 17, 18 and 19.
                            if (coreObject.GetConfigObjectTypeName().Contains("MDD_6GK5_323_4TS01_2AC2_InterfaceV2_2"))
                            {
                                int positionNr = port.AttributeAccess.GetAnyAttribute("PositionNumber",
                                    attributeAccessCode, int.MaxValue);

                                if (positionNr == 17 || positionNr == 18 || positionNr == 19)
                                {
                                    data.Log(port.ConfigObject, "Mib2Mdd",
                                        "FB_ERR_PORT_NOT_SUPPORTED",
                                        new MessageCellParameters(null, module.GetName(), fwVersion,
                                            port.ConfigObject.GetACCName()));
                                    data.SetReturnCode(submodule, ActionReturnCode.InconsistentStandard);
                                }
                            }
                        }
                    }

                    // Mib2Mdd does not support SFP 980-3CB00-0AAx (Lx ERH)
                    string orderNumber = port.AttributeAccess.GetAnyAttribute("OrderNumber", new AttributeAccessCode(), "");
                    // A fresh access code is used here; an empty or missing order number skips the
                    // SFP rule for this port.
                    if (!string.IsNullOrEmpty(orderNumber))
                    {
                        // Exact string matching. The first three order numbers are reported for
                        // any of the six module types. The second group is reported only when the
                        // parent's invariant type name equals the first name accepted by the check
                        // above; for the other five the case just breaks.
                        switch (orderNumber)
                        {
                            case "6GK5 980-3CB00-0AA1":
                            case "6GK5 980-3CB00-0AA2":
                            case "6GK5 980-3CB00-0AA7":
                                // Unlike the port-position message, the cells here are port name,
                                // module name and firmware version, in that order.
                                data.Log(port.ConfigObject, "Mib2Mdd",
                                    "FB_ERR_SFP_NOT_SUPPORTED",
                                    new MessageCellParameters(null, port.ConfigObject.GetPortName(), module.GetName(), fwVersion));
                                data.SetReturnCode(submodule, ActionReturnCode.InconsistentStandard);
                                break;

                            // Mib2Mdd does not support RJ45_10/100 MM PN/PN and SFP OLx in CALRATIA XRM and XRH 334 FW V2.0 and V1.0 bei V51 onwards
                            case "6GK5 991-1AD00-8GA0":
                            case "6GK5 991-1AF00-8GA0":
                            case "6GK6 000-8FE50-0AA0":
                            case "6GK6 000-8FE60-8AA0":
                            case "6GK6 000-8FE62-8AA0":
                                if (invariantName.Equals("CALRATIA XRM334"))
                                {
                                    data.Log(port.ConfigObject, "Mib2Mdd",
                                        "FB_ERR_SFP_NOT_SUPPORTED",
                                        new MessageCellParameters(null, port.ConfigObject.GetPortName(), module.GetName(), fwVersion));
                                    data.SetReturnCode(submodule, ActionReturnCode.InconsistentStandard);
                                }
                                break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Non-PDEV path. It takes the submodule's PnSubslotNumber (1 when absent) and looks up the
        /// stored subslot list under the module's core object id. It returns the first entry whose
        /// subslot number and API both match. Ports are re-numbered to subslot 1 and head modules
        /// get submodule ident 1 before serialization. When there is no list or no match, an empty
        /// array is returned and subslotNumber keeps the value read.
        /// </summary>
        public override byte[] GetConfigurationSubslotData(object module, object submodule, long api, out int subslotNumber)
        {
            if (m_IsPdev)
            {
                return base.GetConfigurationSubslotData(module, submodule, api, out subslotNumber);
            }

            // Example: a port submodule stored with subslot 2 and API 0 is found with these
            // values, then reported back through subslotNumber as 1.
            subslotNumber = ((IConfigObject)(IConfigBase)submodule).AttributeAccess.GetAnyAttribute("PnSubslotNumber", new AttributeAccessCode(), 1);

            List<ARConfigSubslotStruct> subslotList;
            if (configData.TryGetValue(((IConfigBase)module).CoreObject.Id, out subslotList))
            {
                foreach (ARConfigSubslotStruct arConfigSubslotStruct in subslotList)
                {
                    if (arConfigSubslotStruct.SubslotNumber == subslotNumber && arConfigSubslotStruct.api == api)
                    {
                        if (!m_IsPdev)
                        {
                            if (DeviceItemType.IsPort(module as IConfigObject))
                            {
                                // The entry sits in a List and C# only allows field writes on a
                                // foreach variable of a reference type, so these writes change the
                                // object kept in configData. A later lookup with the old subslot
                                // number no longer finds it.
                                subslotNumber = 1;
                                arConfigSubslotStruct.SubslotNumber = 1;
                            }

                            if (DeviceItemType.IsHeadmodule(module as IConfigObject))
                            {
                                arConfigSubslotStruct.SubmoduleIdentNr = 1u;
                            }
                        }

                        return arConfigSubslotStruct.ToByteArray;
                    }
                }
            }
            return new byte[0];
        }

        /// <summary>
        /// Non-PDEV: the list is the owner of the interface first, followed by the port modules in
        /// the order GetPortModules yields them. Nothing is sorted or filtered here.
        /// </summary>
        protected override IList<IConfigBase> GetModulesInternal()
        {
            if (!m_IsPdev)
            {
                IList<IConfigBase> moduleList = new List<IConfigBase>();
                moduleList.Add(interfaceSubmodule.GetOwnerOfInterface());
                foreach (IConfigBase port in interfaceSubmodule.GetPortModules()) //Assign the list of port modules to the module list
                {
                    moduleList.Add(port);
                }

                return moduleList;
            }
            else
            {
                return base.GetModulesInternal();
            }
        }

        /// <summary>
        /// Core-object version of GetModulesInternal. The non-PDEV branch has the same layout. The
        /// PDEV branch does not use the base class but the position-sorted list from
        /// GetModulesInternalCoreCalratia.
        /// </summary>
        protected override IList<ICoreObject> GetModulesInternalCore()
        {
            if (!m_IsPdev)
            {
                IList<ICoreObject> moduleList = new List<ICoreObject>();
                moduleList.Add(interfaceSubmodule.CoreObject.GetOwnerOfInterface());
                foreach (IConfigBase port in interfaceSubmodule.GetPortModules()) //Assign the list of port modules to the module list
                {
                    moduleList.Add(port.CoreObject);
                }
                return moduleList;
            }
            else
            {
                return GetModulesInternalCoreCalratia();
            }
        }

        #region Calratia's Alias and DAP

        /// <summary>
        /// Specific ordering for Calratia concerning alias-number.
        /// The modules are returned in ascending order of their position numbers; keyplugs are skipped.
        /// </summary>
        private IList<ICoreObject> GetModulesInternalCoreCalratia()
        {
            var modules = PnNavigationUtility.GetModulesFromInterfaceSubmodule(interfaceSubmodule.CoreObject, null);

            // The dictionary keys are position numbers, so Values come out in ascending order.
            // Example: positions 3, 1, 2 yield modules 1, 2, 3. Two non-keyplug modules with the
            // same position number make Add throw ArgumentException.
            var sortedDict = new SortedDictionary<int, ICoreObject>();
            foreach (var item in modules)
            {
                // Keyplugs are recognized by an exact subtype string and never get a place in the
                // alias ordering.
                if (PnIsochronUtilities.GetSubType(item) == "CALRATIA.Keyplug")
                    continue;

                int positionNumber = item.GetPositionNumber();
                sortedDict.Add(positionNumber, item);
            }

            return sortedDict.Values.ToList();
        }

        #endregion //Calratia's Alias and DAP

        /// <summary>
        /// Non-PDEV: returns the linked elements that are submodules but not interface submodules.
        /// Elements without a ConfigObjectType or a DeviceItemType are left out. A null module or a
        /// null link collection gives an empty list. A module without linked elements gives an
        /// empty list too, unless its Subtype contains the port subtype text; then it is returned
        /// as its own only submodule.
        /// </summary>
        protected override IList<IConfigBase> GetSubmodulesInternal(IConfigBase module)
        {
            if (!m_IsPdev)
            {
                IList<IConfigBase> submodules = new List<IConfigBase>();

                if (module == null)
                {
                    return submodules;
                }

                IConfigObjectCollection tempSubmoduleList = module.AcfManager.LinkAccess.GetLinkedObjects((int)DeviceItemData.Elements, null);
                if (tempSubmoduleList == null)
                {
                    return submodules;
                }
                if (tempSubmoduleList.Count == 0)
                {

                    // This self-reference is the case that CreateModuleSubmoduleAddressEntries
                    // recognizes by module == submodule, and that gives CreateRelatedIOEntries a
                    // submodule count of 1.
                    if (module.AttributeAccess.GetAnyAttribute("Subtype", new AttributeAccessCode(), string.Empty).Contains("CALRATIA.Port"))
                    {
                        // Special case for Port(s) and EMs where the placeholder of the Port or the EM is used
                        return new List<IConfigBase> { module };
                    }
                    return submodules;
                }
                foreach (IConfigBase item in tempSubmoduleList)
                {
                    if (item.ConfigObject.ConfigObjectType != null)
                    {
                        DeviceItemType tempDevItemType = DeviceItemType.Get(item);
                        if (tempDevItemType != null)
                        {
                            if (tempDevItemType.Submodule && !tempDevItemType.InterfaceSubmodule)
                            {
                                submodules.Add(item);
                            }
                        }
                    }
                }
                return submodules;
            }
            return base.GetSubmodulesInternal(module);
        }

        /// <summary>
        /// Non-PDEV: only the interface submodule is uploaded dataset by dataset.
        /// DeviceItemType.Get is dereferenced directly, so it must return a value for every object
        /// passed in.
        /// </summary>
        protected override bool UploadDatasetByDataset(IConfigObject currentObject)
        {
            if (m_IsPdev)
            {
                return base.UploadDatasetByDataset(currentObject);
            }
            return DeviceItemType.Get(currentObject).InterfaceSubmodule;
        }

        #region GetIdentNumber of module
        /// <summary>
        /// Returns the module ident number of the module
        /// </summary>
        /// <param name="module">the module</param>
        /// <returns>the module ident number</returns>
        public override uint GetIdentNumber(object module)
        {
            // Non-PDEV ports: PnModuleIdentNumber is read first as uint. If the stored attribute
            // is an int, the read reports DataTypeMismatch and the value is read again as int and
            // converted. Any other access failure, and every non-port or PDEV case, falls through
            // to the base implementation.
            IConfigObject portModule = module as IConfigObject;
            if (portModule != null && !m_IsPdev && DeviceItemType.IsPort(portModule))
            {
                AttributeAccessCode validCheck = new AttributeAccessCode();
                uint ident = portModule.AttributeAccess.GetAnyAttribute("PnModuleIdentNumber", validCheck, (uint)0);
                if (validCheck.IsOkay)
                {
                    return ident;
                }

                if (validCheck.Code == AttributeAccessCode.AccessCode.DataTypeMismatch)
                {
                    // Reset clears the mismatch result, so the int read's outcome is not mixed
                    // with the failed uint read.
                    validCheck.Reset();
                    int identInt = portModule.AttributeAccess.GetAnyAttribute("PnModuleIdentNumber", validCheck, 0);
                    // Convert.ToUInt32 throws OverflowException for a negative stored int; a
                    // stored 16386 is returned as 16386u.
                    return Convert.ToUInt32(identInt);
                }
            }
            return base.GetIdentNumber(module);
        }
        #endregion

        /// <summary>
        /// A non-PDEV head module reports its module ident number as its submodule ident. A port
        /// whose type name contains the text named in the comment below gets a fixed ident chosen
        /// by its parent's order number, unless its container names an alternative bus adapter
        /// container. The port branch does not test m_IsPdev. Every case not listed ends in the
        /// base implementation.
        /// </summary>
        public override uint GetPnSubmoduleIdentNumber(IConfigBase submodule)
        {
            if (!m_IsPdev && DeviceItemType.IsHeadmodule(submodule))
            {
                return base.GetIdentNumber(submodule);
            }
            if (DeviceItemType.IsPort(submodule))
            {
                // ET200SP M12 and ET200SP RJ45 UMTS in combination with a ET200SP CPU needs a special identNumber
                if (submodule.ConfigObject.ConfigObjectType.Name.Contains("ET200SP"))
                {
                    var container = submodule.LinkAccess.GetLinkedObject((int)DeviceItemData.Container);
                    // A non-empty HasAlternativeBusAdapterContainer value on the container
                    // bypasses the table and uses the base ident.
                    if (container != null && !string.IsNullOrEmpty(container.AttributeAccess.GetAnyAttribute("HasAlternativeBusAdapterContainer", new AttributeAccessCode(), "")))
                    {
                        return base.GetPnSubmoduleIdentNumber(submodule);
                    }
                    var parent = submodule.LinkAccess.GetLinkedObject((int)DeviceData.Parent);
                    if (parent != null)
                    {
                        var orderNumber = parent.AttributeAccess.GetAnyAttribute("OrderNumber", new AttributeAccessCode(), "");
                        if (!string.IsNullOrEmpty(orderNumber))
                        {
                            var positionNumber = submodule.AttributeAccess.GetAnyAttribute("PositionNumber",
                                new AttributeAccessCode(), 0);

                            // Exact, case-sensitive order-number match. An unlisted order number
                            // or a missing parent leads to the base call at the end.
                            switch (orderNumber)
                            {
                                case "6ES7 193-6AR00-0AA0":
                                    return 0x4002;
                                case "6AG1 193-6AR00-7AA0":
                                    return 0x4102;
                                case "6ES7 193-6AF00-0AA0":
                                    return 0x4022;
                                case "6AG1 193-6AF00-7AA0":
                                    return 0x4122;
                                case "6ES7 193-6AP00-0AA0":
                                    return 0x4005;
                                case "6AG1 193-6AP00-2AA0":
                                    return 0x4105;
                                case "6ES7 193-6AG00-0AA0":
                                    return 0x4003;
                                case "6ES7 193-6AP20-0AA0":
                                    // For the four position-dependent order numbers, positions 1
                                    // and 3 share one ident and positions 2 and 4 share another.
                                    // Example: position 2 under this order number returns the same
                                    // 0x4002 as the first plain case. Position 0 (the default) or
                                    // 5 breaks out to the base call.
                                    switch (positionNumber)
                                    {
                                        case 1:
                                        case 3:
                                            return 0x4005;
                                        case 2:
                                        case 4:
                                            return 0x4002;
                                    }
                                    break;
                                case "6ES7 193-6AP40-0AA0":
                                    switch (positionNumber)
                                    {
                                        case 1:
                                        case 3:
                                            return 0x4005;
                                        case 2:
                                        case 4:
                                            return 0x4022;
                                    }
                                    break;
                                case "6ES7 193-6AG20-0AA0":
                                    switch (positionNumber)
                                    {
                                        case 1:
                                        case 3:
                                            return 0x4003;
                                        case 2:
                                        case 4:
                                            return 0x4002;
                                    }
                                    break;
                                case "6ES7 193-6AG40-0AA0":
                                    switch (positionNumber)
                                    {
                                        case 1:
                                        case 3:
                                            return 0x4003;
                                        case 2:
                                        case 4:
                                            return 0x4022;
                                    }
                                    break;
                            }
                        }
                    }
                }
            }

            return base.GetPnSubmoduleIdentNumber(submodule);
        }

        /// <summary>
        /// Used without API tagging, and run in both the PDEV and non-PDEV cases. For each module,
        /// only the first IO-sorted address object counts; for a head module it is taken from the
        /// first sorted head submodule. Every entry uses subslot 1 and the slot from GetSlotNumber.
        /// Modules without address objects, and head modules without head submodules, are skipped.
        /// </summary>
        protected override void CreateRelatedIOEntriesNoApi(IPnFrameData inputPnFrameData, IPnFrameData outputPnFrameData, out byte[] inputRelatedObjects, out byte[] outputRelatedObjects, bool isAPDU)
        {
            IOCRRelatedSubblockStructV1_0 ioRelatedObjectsInput = new IOCRRelatedSubblockStructV1_0();
            IOCRRelatedSubblockStructV1_0 ioRelatedObjectsOutput = new IOCRRelatedSubblockStructV1_0();

            foreach (ICoreObject module in Modules)
            {
                IConfigBase realModule = interfaceSubmodule.ConfigObject.HwcnBasicsFacade.GetConfigObject(module);
                List<IPropertyContainer> sortedAddresses;
                if (DeviceItemType.IsHeadmodule(realModule))
                {
                    IList<IConfigBase> submodules = realModule.ConfigObject.GetHeadSubmodulesSorted();
                    if (submodules == null || submodules.Count < 1)
                    {
                        continue;
                    }
                    sortedAddresses = SdbUtility.GetAddressObjectsSorted(submodules[0], SortOrder.IO, false);
                }
                else
                {
                    sortedAddresses = SdbUtility.GetAddressObjectsSorted(realModule, SortOrder.IO, false);
                }

                if (sortedAddresses == null || sortedAddresses.Count < 1)
                {
                    continue;
                }
                // Only the first address decides both direction and length. An address whose type
                // has none of the Diagnosis, Input or Output flags adds no entry on either side.
                var type = sortedAddresses[0].GetIoType();
                int length = sortedAddresses[0].GetLengthInByte(0);
                // create input info
                if (type.HasFlag(AttributeValues.IoType.Diagnosis) || type.HasFlag(AttributeValues.IoType.Input))
                {
                    //One Slot with input length + 1
                    CreateRelatedIOEntry(GetSlotNumber(realModule), 1, length + 1, ioRelatedObjectsInput, type, inputPnFrameData);
                }
                else if (type.HasFlag(AttributeValues.IoType.Output))
                {
                    // Example: an input address of 4 bytes gives an input entry of 5 and an output
                    // entry of 1. An output address of 4 bytes gives an input entry of 1 and an
                    // output entry of 5.
                    CreateRelatedIOEntry(GetSlotNumber(realModule), 1, 1, ioRelatedObjectsInput, type, inputPnFrameData);
                }

                // create output info
                if (type.HasFlag(AttributeValues.IoType.Diagnosis) || type.HasFlag(AttributeValues.IoType.Input))
                {
                    CreateRelatedIOEntry(GetSlotNumber(realModule), 1, 1, ioRelatedObjectsOutput, type, outputPnFrameData);
                }
                else if (type.HasFlag(AttributeValues.IoType.Output))
                {
                    CreateRelatedIOEntry(GetSlotNumber(realModule), 1, length + 1, ioRelatedObjectsOutput, type, outputPnFrameData);
                }
            }
            inputRelatedObjects = ioRelatedObjectsInput.ToByteArray;
            outputRelatedObjects = ioRelatedObjectsOutput.ToByteArray;
        }

        /// <summary>
        /// Non-PDEV: both subblocks are tagged with the requested API. An Asom-based controller
        /// gets slot and subslot entries for each module and submodule on that API. Otherwise the
        /// single-entry-per-module scheme of CreateRelatedIOEntriesNoApi is repeated into API
        /// subblocks.
        /// </summary>
        protected override void CreateRelatedIOEntries(IPnFrameData inputPnFrameData, IPnFrameData outputPnFrameData, out byte[] inputRelatedObjects, out byte[] outputRelatedObjects, uint api, bool isAPDU)
        {
            if (m_IsPdev)
            {
                base.CreateRelatedIOEntries(inputPnFrameData, outputPnFrameData, out inputRelatedObjects, out outputRelatedObjects, api, isAPDU);
                return;
            }

            IOCRAPISubblockStruct ioRelatedObjectsInput = new IOCRAPISubblockStruct();
            IOCRAPISubblockStruct ioRelatedObjectsOutput = new IOCRAPISubblockStruct();
            ioRelatedObjectsInput.API = ioRelatedObjectsOutput.API = api;

            // The slot number is the module's PositionNumber, 0 when the attribute is missing.
            if (IsControllerAsomBased)
            {
                // Got through all modules and use the position number for the slot number
                var sortedModules = PnNavigationUtility.GetModulesFromCoreObjectsSorted(Modules, interfaceSubmodule);
                foreach (var module in sortedModules)
                {
                    var checkConfiguration = new AttributeAccessCode();
                    // Get the position number of the current module
                    int positionNumber = module.AttributeAccess.GetAnyAttribute("PositionNumber", checkConfiguration, 0);
                    bool hasAddress = SdbUtility.HasModuleInOutOrDiagAddress(module);
                    // Virtual modules never get a module-level entry, even when they carry
                    // addresses.
                    if (hasAddress && !DeviceItemType.IsVirtual(module))
                    {
                        //The first subslot is always defined as subslotnummer is 1
                        int subslotNumber = 1;

                        // The continue skips the rest of this module, including its submodules,
                        // when the module has an address but a PnAPI other than the requested one.
                        // A module without an address is still checked per submodule below.
                        if (module.AttributeAccess.GetAnyAttribute("PnAPI", checkConfiguration.GetNew(), 0u) != api)
                        {
                            continue;
                        }

                        CreateRelatedEntries(module, positionNumber, subslotNumber, inputPnFrameData, outputPnFrameData, ioRelatedObjectsInput, ioRelatedObjectsOutput, isAPDU);
                    }

                    // Past the PDEV return this is the non-PDEV GetSubmodulesInternal, so a port
                    // without elements comes back as a list holding only itself.
                    IList<IConfigBase> submodules = GetSubmodulesInternal(module);
                    // generate a subslot to a module with no address
                    if (submodules.Count == 1 && !hasAddress)
                    {
                        //The first subslot is always defined as subslotnummer is 1
                        int subslotNumber = 1;

                        if (module.AttributeAccess.GetAnyAttribute("PnAPI", checkConfiguration.GetNew(), 0u) == api)
                        {
                            CreateRelatedEntries(module, positionNumber, subslotNumber, inputPnFrameData, outputPnFrameData, ioRelatedObjectsInput, ioRelatedObjectsOutput, isAPDU);
                        }
                    }
                    else
                    {
                        // The API filter reads the module's PnAPI, not the submodule's, so all
                        // submodules of a module stand or fall together. An empty list adds
                        // nothing.
                        foreach (IConfigBase subModule in submodules)
                        {
                            int subslotNumber = subModule.AttributeAccess.GetAnyAttribute("PnSubslotNumber", checkConfiguration.GetNew(), 1);

                            if (module.AttributeAccess.GetAnyAttribute("PnAPI", checkConfiguration.GetNew(), 0u) == api)
                            {
                                CreateRelatedEntries(subModule, positionNumber, subslotNumber, inputPnFrameData, outputPnFrameData, ioRelatedObjectsInput, ioRelatedObjectsOutput, isAPDU);
                            }
                        }
                    }
                }
            }
            else //Controller is not Asom compatible ==> An special Addressentry for the diagnostic interrupt has to be created
            {
                // Same scheme as CreateRelatedIOEntriesNoApi, including length + 1 on the side
                // matching the address direction; only the target subblocks carry the API.
                foreach (ICoreObject module in Modules)
                {
                    IConfigBase realModule = interfaceSubmodule.ConfigObject.HwcnBasicsFacade.GetConfigObject(module);
                    List<IPropertyContainer> sortedAddresses;
                    if (DeviceItemType.IsHeadmodule(realModule))
                    {
                        IList<IConfigBase> submodules = realModule.ConfigObject.GetHeadSubmodulesSorted();
                        if (submodules == null || submodules.Count < 1)
                        {
                            continue;
                        }
                        sortedAddresses = SdbUtility.GetAddressObjectsSorted(submodules[0], SortOrder.IO, false);
                    }
                    else
                    {
                        sortedAddresses = SdbUtility.GetAddressObjectsSorted(realModule, SortOrder.IO, false);
                    }
                    if (sortedAddresses == null || sortedAddresses.Count < 1)
                    {
                        continue;
                    }
                    var type = sortedAddresses[0].GetIoType();
                    int length = sortedAddresses[0].GetLengthInByte(0);
                    // create input info
                    if (type.HasFlag(AttributeValues.IoType.Diagnosis) || type.HasFlag(AttributeValues.IoType.Input))
                    {
                        //One Slot with input length + 1
                        CreateRelatedIOEntry(GetSlotNumber(realModule), 1, length + 1, ioRelatedObjectsInput, type, inputPnFrameData);
                    }
                    else if (type.HasFlag(AttributeValues.IoType.Output))
                    {
                        CreateRelatedIOEntry(GetSlotNumber(realModule), 1, 1, ioRelatedObjectsInput, type, inputPnFrameData);
                    }

                    // create output info
                    if (type.HasFlag(AttributeValues.IoType.Diagnosis) || type.HasFlag(AttributeValues.IoType.Input))
                    {
                        CreateRelatedIOEntry(GetSlotNumber(realModule), 1, 1, ioRelatedObjectsOutput, type, outputPnFrameData);
                    }
                    else if (type.HasFlag(AttributeValues.IoType.Output))
                    {
                        CreateRelatedIOEntry(GetSlotNumber(realModule), 1, length + 1, ioRelatedObjectsOutput, type, outputPnFrameData);
                    }
                }
            }
            inputRelatedObjects = ioRelatedObjectsInput.ToByteArray;
            outputRelatedObjects = ioRelatedObjectsOutput.ToByteArray;
        }

        /// <summary>
        /// The exception text names a different product than Calratia. Both N-IOCR variants always
        /// throw.
        /// </summary>
        protected override void CreateRelatedIOEntriesForNIOCRNoApi(IPnFrameData pnFrameData, out byte[] ioRelatedObjects, bool isAPDU)
        {
            //Not Supported
            throw new PNFunctionsException("N-IOCR is not supported for IEASiLink.");
        }

        /// <summary>
        /// Both N-IOCR overrides throw unconditionally, so callers must not request N-IOCR data for
        /// this strategy.
        /// </summary>
        protected override void CreateRelatedIOEntriesForNIOCR(IPnFrameData pnFrameData, out byte[] ioRelatedObjects, uint api, bool isAPDU)
        {
            //Not Supported
            throw new PNFunctionsException("N-IOCR is not supported for Calratia.");
        }

        #region UploadSdbToHwcn
        /// <summary>
        /// GetLogicalAddressBlocks returns all objects of type byte[] that contain the logical start addresses
        /// </summary>
        /// <param name="module">the module</param>
        /// <param name="offsetVGAIn">the offset for the logical input addresses</param>
        /// <param name="offsetVGAOut">the offset for the logical output addresses</param>
        /// <param name="inputDSNr">the input data record number</param>
        /// <param name="outputDSNr">the output data record number</param>
        /// <param name="vgaGenerationForIOXSDisabled"></param>
        /// <returns>a list of byte arrays that have to be evaluated</returns>
        public override IList<byte[]> GetLogicalAddressBlocks(object module, ref int offsetVGAIn, ref int offsetVGAOut, ref int inputDSNr, ref int outputDSNr, bool vgaGenerationForIOXSDisabled, bool preConditionForInputAddressIsTheFirstInAddressTable)
        {
            return base.GetLogicalAddressBlocks(module, ref offsetVGAIn, ref offsetVGAOut, ref inputDSNr, ref outputDSNr, vgaGenerationForIOXSDisabled, preConditionForInputAddressIsTheFirstInAddressTable);
        }
        #endregion //UploadSdbToHwcn
        #region Create SDB tables
        /// <summary>
        /// Create AddressTableEntry for an IIE station
        /// The first address table entry is the proxy entry
        /// </summary>
        /// <param name="module"></param>
        private void CreateMAPAddressEntry(IConfigObject module)
        {
            //Create a proxy entry which is needed in case of an IIE station
            AddressTableEntryStruct lowestSubslotAddressEntry = FindLowestSubslotAddressEntry(Addresses, IsAPDUController());
            AddressTableEntryStruct i500Entry = new AddressTableEntryStruct();
            lowestSubslotAddressEntry.CopyData(i500Entry.ToByteArray);
            i500Entry.SubslotNumber = 0;
            i500Entry.DSNr = 0xFF;
            i500Entry.VirtualAddress = 0xFFFF;
            i500Entry.VirtualAddressLength = 0;
            i500Entry.VirtualAddressIOPS = 0xFFFF;
            i500Entry.VirtualAddressIOPSLength = 0;
            i500Entry.VirtualAddressIOCS = 0xFFFF;
            i500Entry.VirtualAddressIOCSLength = 0;
            i500Entry.ParameterDS = 0;
            i500Entry.ConsistencyUnit = 0x00;
            uint api = module.AttributeAccess.GetAnyAttribute("PnAPI", new AttributeAccessCode(), 0u);
            if (GetBlockVersion((int)BlockVersionNumber.AddressEntry) == 0x0100)
            {
                i500Entry.SetAPIV100(api);
            }
            else
            {
                i500Entry.SetAPIV102(api);
            }

            Addresses.Insert(0, i500Entry);
        }

        private void CreateStationProxyAddressEntry()
        {
            AddressTableEntryStruct diagaddressEntry = Addresses[1];
            AddressTableEntryStruct lowestSubslotAddressEntry = new AddressTableEntryStruct();
            diagaddressEntry.CopyData(lowestSubslotAddressEntry.ToByteArray);
            lowestSubslotAddressEntry.SlotNumber = 0;
            lowestSubslotAddressEntry.SubslotNumber = 0xFFFF;
            lowestSubslotAddressEntry.VirtualAddress = 0xFFFF;
            lowestSubslotAddressEntry.VirtualAddressLength = 0;
            lowestSubslotAddressEntry.VirtualAddressIOPS = 0xFFFF;
            lowestSubslotAddressEntry.VirtualAddressIOPSLength = 0;
            lowestSubslotAddressEntry.VirtualAddressIOCS = 0xFFFF;
            lowestSubslotAddressEntry.VirtualAddressIOCSLength = 0;
            lowestSubslotAddressEntry.ParameterDS = 0;

            Addresses.Insert(0, lowestSubslotAddressEntry);
        }

        /// <summary>
        /// Create address table entries for the module and its submodules.
        /// </summary>
        /// <param name="module">The current module.</param>
        /// <param name="vgaGenerationForIOXSDisabled">Whether the VGA generation is disabled.</param>
        protected override void CreateAddressEntries(IConfigObject module, bool vgaGenerationForIOXSDisabled, bool preConditionForInputAddressIsTheFirstInAddressTable)
        {
            // Non-PDEV: a module with an IoType other than NoIo that is not virtual gets its own
            // entries first. Entries for each submodule follow. A module left with neither
            // submodules nor IO type still gets one call with a null submodule. A virtual module
            // with an IO type and no submodules gets no entries here.
            if (m_IsPdev)
            {
                base.CreateAddressEntries(module, vgaGenerationForIOXSDisabled, preConditionForInputAddressIsTheFirstInAddressTable);
                return;
            }

            var hasIoType = module.AttributeAccess.GetAnyAttribute("IoType", new AttributeAccessCode(), (int)AttributeValues.IoType.NoIo) != (int)AttributeValues.IoType.NoIo;
            // Generate an entry for the module itself if it has an IO type
            if (hasIoType && !DeviceItemType.IsVirtual(module))
            {
                CreateModuleSubmoduleAddressEntries(module, null, vgaGenerationForIOXSDisabled, preConditionForInputAddressIsTheFirstInAddressTable);
            }

            IList<IConfigBase> submodules = GetSubmodulesInternal((IConfigBase)module);
            // Add a module->submodule entry for every submodule, otherwise for every module once.
            foreach (IConfigBase subModule in submodules)
            {
                // A port returned as its own submodule arrives with module == submodule.
                // CreateModuleSubmoduleAddressEntries skips that call when the device item type
                // marks it as a port submodule.
                CreateModuleSubmoduleAddressEntries(module, subModule, vgaGenerationForIOXSDisabled, preConditionForInputAddressIsTheFirstInAddressTable);
            }

            // For modules without submodules and without IO type, generate the address table entry of the module.
            if (submodules.Count == 0 && !hasIoType)
            {
                CreateModuleSubmoduleAddressEntries(module, null, vgaGenerationForIOXSDisabled, preConditionForInputAddressIsTheFirstInAddressTable);
            }
        }
        #endregion //Create SDB tables

        #region Download SDB from Hwcn
        /// <summary>
        /// Creates subslot data for the submodule . In this PNFunction the function is overriden to set the IdentNr.
        /// </summary>
        /// <param name="submodule">the submodule</param>
        /// <param name="dummySubmodule">indicates a dummy submodule without address block</param>
        /// <param name="bAPDUController"></param>
        /// <returns>subslot data for the submodule</returns>
        protected override ARConfigSubslotStruct CreateSubslotData(IConfigBase submodule, bool dummySubmodule, bool bAPDUController)
        {
            // The base builds the subslot data. For four exact type names the submodule ident is
            // then forced to 1. The comparison is exact and case-sensitive, so the differing
            // letter case inside the second name must be kept as written.
            ARConfigSubslotStruct arConfigSubslotStruct = base.CreateSubslotData(submodule, dummySubmodule, bAPDUController);

            // Check for the PSM V5.0
            string mlfb = submodule.ConfigObject.ConfigObjectType.Name;
            if (mlfb == "CALRATIA\\SCALANCEX400\\MDD_6GK5414_3FC00_2AA2_PS" ||
                mlfb == "CALRATIA\\SCALANCEX400\\CPU\\MDD_6GK5_414_3fc00_2AA2_Cpu" ||
                mlfb == "CALRATIA\\SCALANCEX400\\MDD_6GK5408_2FD00_2AA2_PS" ||
                mlfb == "CALRATIA\\SCALANCEX400\\CPU\\MDD_6GK5_408_2FD00_2AA2_Cpu")
            {
                arConfigSubslotStruct.SubmoduleIdentNr = 1u;
            }

            return arConfigSubslotStruct;
        }

        /// <summary>
        /// Add one address table entry for the assigned module and submodule combination.
        /// </summary>
        /// <param name="module">The module, which holds the submodule.</param>
        /// <param name="submodule">The submodule.</param>
        /// <param name="vgaGenerationForIOXSDisabled">Parameter, which decides, whether a VGA will be generated for a module that has IOXS.</param>
        public override void CreateModuleSubmoduleAddressEntries(IConfigObject module, IConfigBase submodule, bool vgaGenerationForIOXSDisabled, bool preConditionForInputAddressIsTheFirstInAddressTable)
        {
            // Non-PDEV: address objects come from the submodule, or from the module when the
            // submodule is null. Each non-null entry built from them is appended with slot =
            // module PositionNumber (0 when missing) and subslot = submodule PnSubslotNumber (1
            // when missing, 1 without a submodule), and the API is then applied.
            if (m_IsPdev)
            {
                base.CreateModuleSubmoduleAddressEntries(module, submodule, vgaGenerationForIOXSDisabled, preConditionForInputAddressIsTheFirstInAddressTable);
                return;
            }

            // EM has no address entries, the only relevant address entry is in the EM port at index = 1, so skip the entry creation.
            if (submodule != null && module == submodule && DeviceItemType.Get(module).PortSubmodule)
            {
                return;
            }

            var attributeCode = new AttributeAccessCode();
            // Controller is a Shared Device
            var sortOrderAsDeviceWithShareFeature = IsAPDUController() ? SortOrder.APDU : SortOrder.Default;
            // Any non-zero PnPdevParametrizationDecentral value counts as decentral, and a missing
            // attribute counts as 0.
            bool isDecentralPdev = interfaceSubmodule.AttributeAccess.GetAnyAttribute("PnPdevParametrizationDecentral", attributeCode.GetNew(), 0u) != 0u;
            List<IPropertyContainer> sortedAddresses = SdbUtility.GetAddressObjectsSorted(submodule ?? module, sortOrderAsDeviceWithShareFeature, isDecentralPdev);

            foreach (var address in sortedAddresses)
            {
                AddressTableEntryStruct addressEntry = CreateAddressEntry(submodule ?? module, address, vgaGenerationForIOXSDisabled, false, true);
                if (addressEntry == null)
                {
                    continue;
                }

                // Add slotnumber
                addressEntry.SlotNumber = module.AttributeAccess.GetAnyAttribute("PositionNumber", attributeCode.GetNew(), 0);
                // Example: a submodule with PnSubslotNumber 2 in a module at position 3 gives slot
                // 3, subslot 2; a module-only call at position 3 gives slot 3, subslot 1.
                addressEntry.SubslotNumber = (submodule != null) ? submodule.AttributeAccess.GetAnyAttribute("PnSubslotNumber", attributeCode.GetNew(), 1) : 1;

                GetPnAPIForAddressBlock(submodule ?? module, addressEntry);

                Addresses.Add(addressEntry);
            }

            // Special case for CALRATIA devices which only incorporate the logic on a USIF hardware component and niether define an address space nor pass a logcial address to the device.
            // This can be only determined by the submodules. The only way to construct a valid SDB in this case is to create a dummy entry in the SDB for every module with every submodule.
            if (sortedAddresses.Count == 0 && IsControllerAsomBased)
            {
                IConfigBase tempSubmodule = null;
                // A head module takes its dummy from the first sorted head submodule. When there
                // is none, tempSubmodule stays null and is passed as is.
                if (DeviceItemType.IsHeadmodule(module))
                {
                    IList<IConfigBase> subModules = module.ConfigObject.GetHeadSubmodulesSorted();
                    if (subModules != null && subModules.Count > 0)
                    {
                        tempSubmodule = subModules[0];
                    }
                }

                AddressTableEntryStruct addressEntry = DeviceItemType.IsHeadmodule(module) ? CreateDummyAddressEntry(tempSubmodule, null, vgaGenerationForIOXSDisabled) : CreateDummyAddressEntry(submodule ?? module, null, vgaGenerationForIOXSDisabled);
                addressEntry.SlotNumber = module.AttributeAccess.GetAnyAttribute("PositionNumber", attributeCode.GetNew(), 0);
                addressEntry.SubslotNumber = (submodule != null) ? submodule.AttributeAccess.GetAnyAttribute("PnSubslotNumber", attributeCode.GetNew(), 1) : 1;

                GetPnAPIForAddressBlock(submodule ?? module, addressEntry);

                Addresses.Add(addressEntry);
            }
        }

        private static AddressTableEntryStruct FindLowestSubslotAddressEntry(IList<AddressTableEntryStruct> addresses, bool bAPDU)
        {
            AddressTableEntryStruct lowestSubslotAddressEntry;
            if (!bAPDU)
            {
                lowestSubslotAddressEntry = addresses[0];
            }
            else
            {
                lowestSubslotAddressEntry = addresses[0];
                foreach (AddressTableEntryStruct addressEntryStruct in addresses)
                {
                    if (addressEntryStruct.SubslotNumber < lowestSubslotAddressEntry.SubslotNumber)
                    {
                        lowestSubslotAddressEntry = addressEntryStruct;
                    }
                }
            }
            return lowestSubslotAddressEntry;
        }
        #endregion //Download SDB from Hwcn

        #region InitializePrmData
        /// <summary>
        /// Gets the parameter data blocks from all port modules including the interface submodule and stores them in the Parameters dictionary.
        /// </summary>
        public override void InitializePrmData()
        {
            // Non-PDEV: the Parameters dictionary is created on first use and cleared afterwards,
            // then filled again for each non-null core object in Modules. Each core object is
            // resolved to its config object and handed to GetParamSlotBlockInternal.
            if (m_IsPdev)
            {
                base.InitializePrmData();
                return;
            }

            if (Parameters == null)
            {
                Parameters = new Dictionary<IConfigObject, ParameterDataBlockStruct>();
            }
            else
            {
                // Clearing keeps the same dictionary instance, so any holder of the reference sees
                // the refilled contents.
                Parameters.Clear();
            }

            // Loop to get version parameterization of all modules of the calratia
            foreach (ICoreObject module in Modules)
            {
                if (module != null)
                {
                    IConfigBase coreObject = interfaceSubmodule.ConfigObject.HwcnBasicsFacade.GetConfigObject(module);
                    GetParamSlotBlockInternal(coreObject);
                }
            }
        }
        #endregion //InitializePrmData

        #region DeviceAddressMode
        /// <summary>
        /// Gets the device address mode from the interface.
        /// </summary>
        public override uint GetDeviceAddressMode()
        {
            // The mode starts at 0 and becomes 5 when the PN node's NodeIPConfiguration is
            // readable and equals 1, 2 or 3, or when PnIoIpSuiteViaOtherPath is true. The FSU
            // priority flag value is then added. Example: DHCP (1) without FSU priority gives 5
            // plus IODeviceModeFlags.None; a project address (0) with via-other-path off gives 0
            // plus the FSU value.
            uint addressMode = 0;
            uint isFSUPriority = interfaceSubmodule.AttributeAccess.GetAnyAttribute("PnIoDeviceFSUPriority", new AttributeAccessCode(), false) ? (uint)AttributeValues.IODeviceModeFlags.FSUPriority : (uint)AttributeValues.IODeviceModeFlags.None;

            IConfigBase pnNode = PnNavigationUtility.GetPNNode(interfaceSubmodule);

            AttributeAccessCode validCheckIpViaOtherPath = new AttributeAccessCode();
            bool isIpViaOtherPath =
                pnNode.AttributeAccess.GetAnyAttribute("PnIoIpSuiteViaOtherPath", validCheckIpViaOtherPath, false);

            AttributeAccessCode accessCode = new AttributeAccessCode();
            int ipConfiguration = pnNode.AttributeAccess.GetAnyAttribute("NodeIPConfiguration", accessCode, 0);
            if (accessCode.IsOkay && (ipConfiguration == NodeIpConfigurationDhcp || ipConfiguration == NodeIpConfigurationFunctionBlock || ipConfiguration == NodeIpConfigurationViaOtherPath))
            {
                addressMode = 5;
            }

            if (isIpViaOtherPath)
            {
                addressMode = 5;
            }

            return addressMode + isFSUPriority;
        }
        #endregion //DeviceAddressMode

        #region GetPnIODeviceDataBlock
        /// <summary>
        /// The base interpretation always runs, even for null data. Afterwards the uploaded address
        /// mode can change the IP settings of the node selected by GetNode(3). That happens only
        /// when the interface's NodeDynamicIPConfiguration equals 10 and the uploaded
        /// AddressModeFlags equal 5, the value GetDeviceAddressMode writes.
        /// </summary>
        public override void InterpretPnIODeviceDataBlock(byte[] data)
        {
            base.InterpretPnIODeviceDataBlock(data);

            if (data == null)
            {
                return;
            }

            IODeviceDataStruct IODeviceData = new IODeviceDataStruct(data);

            var validCheckDhcpConfig = new AttributeAccessCode();
            int dhcpConfig = interfaceSubmodule.AttributeAccess.GetAnyAttribute("NodeDynamicIPConfiguration", validCheckDhcpConfig, 0);

            IConfigBase node = interfaceSubmodule.GetNode(NodeIpConfigurationViaOtherPath);

            // Upload IP address not via DHCP option 82, but via Dynamic Host Configuration parameters 
            if (node != null && dhcpConfig == 10 && IODeviceData.AddressModeFlags == 5u)
            {
                AttributeAccessCode validCheckIpConfig = new AttributeAccessCode();
                int ipConfig = node.AttributeAccess.GetAnyAttribute("NodeIPConfiguration", validCheckIpConfig, 0);

                if (validCheckIpConfig.IsOkay)
                {
                    // Example: the node is at 0 (project) or 3 → it is set to 3. At 1 or 2 the
                    // configuration is left unchanged.
                    switch (ipConfig)
                    {
                        case NodeIpConfigurationProject:
                        case NodeIpConfigurationViaOtherPath:
                            node.ConfigObject.AttributeAccess.SetAnyAttribute<int>("NodeIPConfiguration", NodeIpConfigurationViaOtherPath);
                            break;
                    }

                    // Cleared for every readable configuration value, also when the switch changed
                    // nothing; an unreadable NodeIPConfiguration leaves both attributes untouched.
                    node.ConfigObject.AttributeAccess.SetAnyAttribute<bool>("PnIoIpSuiteViaOtherPath", false);
                }
            }
        }
        #endregion //GetPnIODeviceDataBlock

        #region HelperFunctions
        /// <summary>
        /// Fetches the parameters of the module and stores them in the dictionary Parameters.
        /// For a head module the first head submodule is used.
        /// </summary>
        /// <param name="module">The current module.</param>
        private void GetParamSlotBlockInternal(IConfigBase module)
        {
            // DeviceItemType.Get is dereferenced directly. A head module without head submodules
            // falls back to the module itself.
            if (DeviceItemType.Get(module).Headmodule)
            {
                IList<IConfigBase> subModules = module.ConfigObject.GetHeadSubmodulesSorted();
                if (subModules != null && subModules.Count > 0)
                {
                    module = subModules[0];
                }
            }
            GetParam_GetSlotBlock(module);
        }

        /// <summary>
        /// Sorts configuration objects by their position number.
        /// </summary>
        /// <param name="aModule">First module.</param>
        /// <param name="bModule">Second module.</param>
        /// <returns>Returns 0 if equal -1 if module a is smaller and 1 if module b is smaller.</returns>
        private static int ModuleComparer(IConfigBase aModule, IConfigBase bModule)
        {
            // Check if they are equal or one is null
            if (aModule == bModule)
            {
                return 0;
            }
            if (aModule == null)
            {
                return -1;
            }
            if (bModule == null)
            {
                return 1;
            }
            // Compare the two position numbers
            int aPositionNumber = aModule.GetPositionNumber();
            int bPositionNumber = bModule.GetPositionNumber();
            return aPositionNumber.CompareTo(bPositionNumber);
        }

        /// <summary>
        /// Creates the alternative redundancy dataset and adds it to the given parameter slot block.
        /// </summary>
        /// <param name="paramSlotBlock">The original parameter slot.</param>
        private void AddPDInterfaceMrpAlternativeRedundancy(ref ParameterSlotBlockStruct paramSlotBlock)
        {
            // The dataset is added only when both redundancy attributes could be read. It is
            // stored under dataset number 3, the number GenericMethodSetParameterBlock looks for;
            // otherwise the block stays empty.
            bool returnValueOk = false;
            byte[] dataset = GetPDInterfaceMrpAlternativeRedundancy(interfaceSubmodule, out returnValueOk);
            if (returnValueOk && dataset != null)
            {
                ParameterSlotDatasetStruct slot = new ParameterSlotDatasetStructShort();
                slot.SetDataset(dataset, 3);
                paramSlotBlock.AddDataset(slot);
            }
        }

        /// <summary>
        /// Builds the 10-byte alternative redundancy dataset. An unreadable attribute returns an
        /// empty array with returnValueOk false.
        /// </summary>
        private byte[] GetPDInterfaceMrpAlternativeRedundancy(IConfigObject interfaceSubmodule, out bool returnValueOk)
        {
            returnValueOk = false;

            //fetch data from attributes
            AttributeAccessCode validCheck = new AttributeAccessCode();

            // Only the access result of this read is used; a readable
            // PnAlternativeRedundancySupported with the value false still lets the dataset be
            // built.
            interfaceSubmodule.AttributeAccess.GetAnyAttribute("PnAlternativeRedundancySupported", validCheck, false);
            if (!validCheck.IsOkay)
            {
                return new byte[0];
            }
            // Reset keeps the second read's result from being mixed with the first.
            validCheck.Reset();

            bool AdddGenSupp = interfaceSubmodule.AttributeAccess.GetAnyAttribute("PnAlternativeRedundancy", validCheck, false);
            if (!validCheck.IsOkay)
            {
                return new byte[0];
            }

            // Bytes 1, 3, 4 and 5 are fixed, bytes 0, 2, 6, 7 and 8 stay 0, and byte 9 carries the
            // flag.
            byte[] bytes = new byte[10];

            bytes[1] = 1;
            bytes[3] = 6;//logical address block type low
            bytes[4] = 1;
            bytes[5] = 1;

            // AlternativeRedundancy
            if (AdddGenSupp)
            {
                // Example: PnAlternativeRedundancy true → byte 9 is 1, which
                // GenericMethodSetParameterBlock reads back from index 9 of dataset 3 and turns
                // into the attribute value true.
                bytes[9] = 1;
            }
            else
            {
                bytes[9] = 0;
            }
            returnValueOk = true;
            return bytes;
        }
        #endregion
    }
}
