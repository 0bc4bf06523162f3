/*
 * Builds the hardware-configuration print structure for failsafe CPUs. The root node comes from
 * the component provider, and every module node found under it is enriched, sorted and checked
 * before layout appends periphery info. For each module, software rows for DB name, DB number and
 * runtime groups start as "--" and are overwritten from the block of the module's user-relevant
 * cover instance when one exists. The safety checks compare hardware rows against members of that
 * block's interface and set a hardware row to "--" when a check fails. The static Try helpers read
 * a child member of a named struct variable in a block interface and return false with a default
 * value when the block, struct or member is absent.
 */
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.CommonServices.Printing.Content;
using Siemens.Welrator.HwConfiguration.FHwcn.Safety.Printing;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.Supplements.F_Cover;
using Siemens.Welrator.Safety.Interface.FOM.Supplements.DriverConcepts;
using Siemens.Welrator.Safety.Interface.FOM.Supplements.DriverConcepts.F_COVER;
using Siemens.Welrator.Safety.Printing.Resources;

namespace Siemens.Welrator.Safety.Printing
{
    /// <summary>
    /// HardwareConfiguration structure logic for all S7p failsafe CPU generations custom functionality.
    /// </summary>
    internal sealed class StructureHardwareConfigurationPlus : StructureHardwareConfigurationPlc
    {
        /// <summary>
        /// Initialization is redirected so that the failsafe root node and the per-module
        /// processing below are used for setup.
        /// </summary>
        protected override void InitStructure() => InitStructurePlus();

        protected override void LayoutStructure(IClientContentDocument clientContentDocument)
        {
            // With no document nothing is laid out, not even the base content.
            if (clientContentDocument == null)
            {
                return;
            }

            // The base layout runs first, so the periphery info is appended after the standard
            // hardware content.
            base.LayoutStructure(clientContentDocument);

            AddPeripheryInfo(clientContentDocument); // ADD PERIPHERY INFO
        }

        private void InitStructurePlus()
        {
            IPrintNode hardwareConfigurationPrintNode = ComponentProvider.FailsafeHwcnPrintNode;

            // RootNode must be assigned before ProcessModuleDataPlus, because the module walk
            // starts from it.
            RootNode = hardwareConfigurationPrintNode;

            ProcessModuleDataPlus();
        }

        private void ProcessModuleDataPlus()
        {
            // Each module goes through hardware rows, software rows, sorting, checks and special
            // elements in that order. The checks find rows by key, so those rows must already
            // exist. The call passes false, so no Software_ comparison rows are added on this
            // path.
            foreach (IPrintNode modulePrintNode in StructureHardwareConfiguration.GetModulesDeep(RootNode))
            {
                AddHardwareInfo(modulePrintNode);

                AddSoftwareInfoPlus(modulePrintNode); // ADD SOFTWARE INFO

                SortModulePrintElements(modulePrintNode);

                RunSafetyChecksPlus(modulePrintNode, false);

                SetSpecialPrintElements(modulePrintNode);
            }
        }
        private void AddSoftwareInfoPlus(IPrintNode modulePrintNode)
        {
            // Placeholder rows are added only when their key is missing, so a repeated call does
            // not duplicate them. A null node skips this step but still goes on to the module
            // lookup below.
            if (modulePrintNode != null)
            {
                if (modulePrintNode["Software_DbName"] == null)
                {
                    modulePrintNode.Add(CreatePrintElement("Software_DbName", Master.Hwcn_SoftwareDBName, "--"));
                }
                if (modulePrintNode["Software_DbNumber"] == null)
                {
                    modulePrintNode.Add(CreatePrintElement("Software_DbNumber", Master.Hwcn_SoftwareDBNumber, "--"));
                }
                if (modulePrintNode["Software_DbUsedInRuntimegroup"] == null)
                {
                    modulePrintNode.Add(CreatePrintElement("Software_DbUsedInRuntimegroup", Master.Hwcn_SoftwareUsedInRuntimegroup, "--"));
                }
            }

            // A new IFCpu is created from the controller target on every call, which means once
            // per module.
            IFCpu cpu = FailsafeObjectFactory.Create<IFCpu>(ComponentProvider.ControllerTarget);
            // When no failsafe module matches the node, the three software rows keep their "--"
            // values.
            if (StructureHardwareConfiguration.TryFindModuleForPrintNode(modulePrintNode, cpu, out var fModule))
            {
                ICoverModule fCoverModule = fModule.GetDriverConceptModule<ICoverModule>();
                // DB data comes only from the block of the user-relevant cover instance. With no
                // such instance or block, nothing is overwritten.
                if (fCoverModule.HasUserRelevantInstance)
                {
                    IFBlock blockOfUserRelevantInstance = fCoverModule.UserRelevantInstance.Block;

                    if (blockOfUserRelevantInstance != null)
                    {
                        // Each value is written only when its row is present, because the indexer
                        // yields null for a missing key.
                        if (modulePrintNode["Software_DbName"] != null)
                        {
                            string dbName = blockOfUserRelevantInstance.Name;
                            modulePrintNode["Software_DbName"].Value = dbName;
                        }

                        if (modulePrintNode["Software_DbNumber"] != null)
                        {
                            string dbNumber = blockOfUserRelevantInstance.BlockNumber.ToString();
                            modulePrintNode["Software_DbNumber"].Value = dbNumber;
                        }

                        string dbUsedInRuntimegroup;
                        // Used in the F-program and mapped to runtime groups: each group number is
                        // formatted with the short-name pattern, and the results are joined with
                        // ",". For example, groups 1 and 3 give two formatted entries with a comma
                        // between them. Used but unmapped gives the "yes" text. Not used gives the
                        // "no" text.
                        if (blockOfUserRelevantInstance.UsedInFProgram)
                        {
                            // The map is keyed by the block's F-block extension, not by the block
                            // itself. The ContainsKey guard sends unmapped blocks to the plain
                            // "yes" text.
                            if (ComponentProvider.FailsafePrintDataEngine.BlockRtgMap.ContainsKey(blockOfUserRelevantInstance.FBlockExtension))
                            {
                                List<int> rtgs = ComponentProvider.FailsafePrintDataEngine.BlockRtgMap[blockOfUserRelevantInstance.FBlockExtension];
                                dbUsedInRuntimegroup = string.Join(",", rtgs.Select(t => string.Format(Master.Global_RuntimegroupShortname, t)).ToArray());
                            }
                            else
                            {
                                dbUsedInRuntimegroup = Master.BlockTable_UsedAndCompiledYes;
                            }
                        }
                        else
                        {
                            dbUsedInRuntimegroup = Master.BlockTable_UsedAndCompiledNo;
                        }

                        if (modulePrintNode["Software_DbUsedInRuntimegroup"] != null)
                        {
                            modulePrintNode["Software_DbUsedInRuntimegroup"].Value = dbUsedInRuntimegroup;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Each parameter follows the same pattern. When printBothDatasources is true, a Software_
        /// row is added and filled from the block or module, or set to "--" if the value cannot be
        /// read. When the block is used in the F-program, the matching StructureGeneralInfo check
        /// runs, and a false result sets the hardware row to "--" if that row exists.
        /// </summary>
        private void RunSafetyChecksPlus(IPrintNode modulePrintNode, bool printBothDatasources)
        {
            IFCpu cpu = FailsafeObjectFactory.Create<IFCpu>(ComponentProvider.ControllerTarget);

            if (StructureHardwareConfiguration.TryFindModuleForPrintNode(modulePrintNode, cpu, out var fModule))
            {
                // Nothing is checked for modules without a user-relevant cover instance.
                ICoverModule fCoverModule = fModule.GetDriverConceptModule<ICoverModule>();

                //check F_COVER
                if (fCoverModule.HasUserRelevantInstance)
                {
                    IFBlock blockOfUserRelevantInstance = fCoverModule.UserRelevantInstance.Block;
                    // A null block counts as not used, so every check is skipped for it. The Try
                    // helpers also return false for a null block, so any Software_ rows get "--".
                    bool isUsedInFProgram = blockOfUserRelevantInstance != null && blockOfUserRelevantInstance.UsedInFProgram;

                    if (printBothDatasources)
                    {
                        modulePrintNode.Add(CreatePrintElement("Software_MonitoringTime", Master.Hwcn_FMonitoringTime, "--"));

                        if (TryGetFengineMonitoringTimePlus<int>(blockOfUserRelevantInstance, out var monitoringTime))
                        {
                            // The int is turned into text and then parsed again by the transform,
                            // which prints values of zero or less as "--".
                            modulePrintNode["Software_MonitoringTime"].Value = TransformDriverMonitoringTimeToString_ForPlus(monitoringTime.ToString());
                        }
                        else
                        {
                            modulePrintNode["Software_MonitoringTime"].Value = "--";
                        }
                    }
                    if (isUsedInFProgram)
                    {
                        if (!StructureGeneralInfo.CheckMonitoringTimePlus(modulePrintNode, blockOfUserRelevantInstance))
                        {
                            if (modulePrintNode["FMonitoringTime"] != null)
                            {
                                modulePrintNode["FMonitoringTime"].Value = "--";
                            }
                        }
                    }

                    // Behavior after a channel fault is handled only when
                    // CanCheckBehaviourAfterChannelFaultPlus accepts this module and node.
                    if (StructureGeneralInfo.CanCheckBehaviourAfterChannelFaultPlus(fModule, modulePrintNode))
                    {
                        if (printBothDatasources)
                        {
                            modulePrintNode.Add(CreatePrintElement("Software_BehaviorAfterChannelFault", Master.Hwcn_BehaviorAfterChannelFault, "--"));

                            // The FIO access version string picks which member is read. A value of
                            // 0 maps to channel-granular passivation and 1 to module-granular
                            // passivation. Any other value, such as -1 from unrecognized text,
                            // matches no case, and this code sets no value.
                            if (TryGetFengineBehaviorAfterChannelFaultPlus(blockOfUserRelevantInstance, StructureGeneralInfo.GetFioAccessVersionString(cpu), out var behaviorAfterChannelFault))
                            {
                                switch (behaviorAfterChannelFault)
                                {
                                    case 0:
                                        modulePrintNode["Software_BehaviorAfterChannelFault"].Value = Master.Hwcn_ChannelGranularPassivation;
                                        break;
                                    case 1:
                                        modulePrintNode["Software_BehaviorAfterChannelFault"].Value = Master.Hwcn_ModuleGranularPassivation;
                                        break;
                                }
                            }
                            else
                            {
                                modulePrintNode["Software_BehaviorAfterChannelFault"].Value = "--";
                            }
                        }

                        if (isUsedInFProgram)
                        {
                            // The FIO access version string is computed again from the CPU for
                            // each check that needs it.
                            if (!StructureGeneralInfo.CheckBehaviourAfterChannelFaultPlusForModule(modulePrintNode, fModule, StructureGeneralInfo.GetFioAccessVersionString(cpu)))
                            {
                                if (modulePrintNode["BehaviorAfterChannelFault"] != null)
                                {
                                    modulePrintNode["BehaviorAfterChannelFault"].Value = "--";
                                }
                            }
                        }
                    }

                    if (printBothDatasources)
                    {
                        modulePrintNode.Add(CreatePrintElement("Software_StartAddressInput", Master.Hwcn_FStartAddressInput, "--"));

                        if (TryGetStartAddressInputPlus<int>(blockOfUserRelevantInstance, out var startAddressInput))
                        {
                            modulePrintNode["Software_StartAddressInput"].Value = startAddressInput.ToString();
                        }
                        else
                        {
                            modulePrintNode["Software_StartAddressInput"].Value = "--";
                        }
                    }

                    if (isUsedInFProgram)
                    {
                        if (!StructureGeneralInfo.CheckStartAddressInputPlus(modulePrintNode, blockOfUserRelevantInstance))
                        {
                            if (modulePrintNode["FStartAddress"] != null)
                            {
                                modulePrintNode["FStartAddress"].Value = "--";
                            }
                        }
                    }

                    if (printBothDatasources)
                    {
                        modulePrintNode.Add(CreatePrintElement("Software_StartAddressOutput", Master.Hwcn_FStartAddressOutput, "--"));

                        // The output start address is read from the module rather than the block,
                        // because the helper chooses between the shadow instance and the
                        // user-relevant instance itself.
                        if (TryGetStartAddressOutputPlus<int>(fModule, out var startAddressOutput))
                        {
                            modulePrintNode["Software_StartAddressOutput"].Value = startAddressOutput.ToString();
                        }
                        else
                        {
                            modulePrintNode["Software_StartAddressOutput"].Value = "--";
                        }
                    }

                    if (isUsedInFProgram)
                    {
                        // The output check also takes the module, not the block of the
                        // user-relevant instance.
                        if (!StructureGeneralInfo.CheckStartAddressOutputPlus(modulePrintNode, fModule))
                        {
                            if (modulePrintNode["FStartAddressOutput"] != null)
                            {
                                modulePrintNode["FStartAddressOutput"].Value = "--";
                            }
                        }
                    }

                    if (printBothDatasources)
                    {
                        modulePrintNode.Add(CreatePrintElement("Software_HardwareIdentifier", Master.Hwcn_HardwareIdentifier, "--"));

                        // The hardware identifier comes from the wHARDWARE_ID member under M_REC
                        // of the user-relevant block.
                        if (TryGetHardwareIdentifierPlus<int>(blockOfUserRelevantInstance, out var hwId))
                        {
                            modulePrintNode["Software_HardwareIdentifier"].Value = hwId.ToString();
                        }
                        else
                        {
                            modulePrintNode["Software_HardwareIdentifier"].Value = "--";
                        }
                    }

                    if (isUsedInFProgram)
                    {
                        if (!StructureGeneralInfo.CheckHardwareIdentifierPlus(modulePrintNode, blockOfUserRelevantInstance))
                        {
                            if (modulePrintNode["HardwareId"] != null)
                            {
                                modulePrintNode["HardwareId"].Value = "--";
                            }
                        }
                    }

                    // F-passivation is handled only when CanCheckFPassivationPlus accepts the
                    // module.
                    if (StructureGeneralInfo.CanCheckFPassivationPlus(fModule))
                    {
                        if (printBothDatasources)
                        {
                            modulePrintNode.Add(CreatePrintElement("Software_FPassivation", Master.Hwcn_FPassivation, "--"));

                            if (TryGetFPassivationPlus<bool>(blockOfUserRelevantInstance, out var fPassivation))
                            {
                                // A true member value prints "Channel" and a false value prints
                                // "Device/Module".
                                modulePrintNode["Software_FPassivation"].Value = fPassivation ? "Channel" : "Device/Module";
                            }
                            else
                            {
                                modulePrintNode["Software_FPassivation"].Value = "--";
                            }
                        }

                        if (isUsedInFProgram)
                        {
                            if (!StructureGeneralInfo.CheckFPassivationPlus(modulePrintNode, blockOfUserRelevantInstance))
                            {
                                if (modulePrintNode["FPassivation"] != null)
                                {
                                    modulePrintNode["FPassivation"].Value = "--";
                                }
                            }
                        }
                    }

                    if (printBothDatasources)
                    {
                        modulePrintNode.Add(CreatePrintElement("Software_FCrcSeed", Master.Hwcn_FCrcSeed, "--"));

                        // True means CRC-Seed32 and false means CRC-Seed16. The source of the flag
                        // depends on the FIO access version; see TryGetFCrcSeedPlus.
                        if (TryGetFCrcSeedPlus(fModule, StructureGeneralInfo.GetFioAccessVersionString(cpu), out var fCrcSeed))
                        {
                            modulePrintNode["Software_FCrcSeed"].Value = fCrcSeed ? "CRC-Seed32" : "CRC-Seed16";
                        }
                        else
                        {
                            modulePrintNode["Software_FCrcSeed"].Value = "--";
                        }
                    }

                    if (isUsedInFProgram)
                    {
                        if (!StructureGeneralInfo.CheckFCrcSeedPlus(modulePrintNode, fModule, StructureGeneralInfo.GetFioAccessVersionString(cpu)))
                        {
                            if (modulePrintNode["FCrcSeed"] != null)
                            {
                                modulePrintNode["FCrcSeed"].Value = "--";
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Text that cannot be parsed counts as 0. For example, "150" is formatted with the
        /// cycle-time pattern, while "0", "-5" or "abc" all give "--".
        /// </summary>
        private string TransformDriverMonitoringTimeToString_ForPlus(string rawMonitoringTime)
        {
            if (!int.TryParse(rawMonitoringTime, out int monitoringTime))
            {
                monitoringTime = 0;
            }

            if (monitoringTime <= 0)
            {
                return "--";
            }
            else
            {
                return string.Format(Master.Global_CycleTimeFormat, monitoringTime);
            }
        }

        /// <summary>
        /// Extracts the monitoringTime of the Cover Failsafer Modul.
        /// </summary>
        public static bool TryGetFengineMonitoringTimePlus<T>(IFBlock block, out T monitoringTime)
        {
            // Each Try helper first confirms the full M_REC path and only then reads it. A false
            // result therefore always comes with default(T), so callers must test the return value
            // rather than the output.
            if (HasMiMember(block, "M_REC", "dnF_WD_TIME"))
            {
                monitoringTime = GetMiMember<T>(block, "M_REC", "dnF_WD_TIME");
                return true;
            }
            monitoringTime = default(T);
            return false;
        }

        /// <summary>
        /// Extracts the startAddressInput of the Cover Failsafer Modul.
        /// </summary>
        public static bool TryGetStartAddressInputPlus<T>(IFBlock block, out T startAddressInput)
        {
            if (HasMiMember(block, "M_REC", "dnSTART_ADDRESS"))
            {
                startAddressInput = GetMiMember<T>(block, "M_REC", "dnSTART_ADDRESS");
                return true;
            }

            startAddressInput = default(T);
            return false;
        }

        /// <summary>
        /// Extracts the startAddressOutput of the Cover Failsafer Modul.
        /// </summary>
        public static bool TryGetStartAddressOutputPlus<T>(IFModule fModule, out T startAddressOutput)
        {
            // A null module returns false with default(T).
            if (fModule != null)
            {
                IFBlock block = null;
                ICoverModule fCoverModule = fModule.GetDriverConceptModule<ICoverModule>();
                // A module that is both input and output reads from the shadow instance, and every
                // other module reads from the user-relevant instance. If the chosen instance is
                // missing, block stays null and the member check below fails.
                if (fModule.IsInput && fModule.IsOutput)
                {
                    // Use the shadow instance of the FCover Driverkonzept (SHADOW-AI) for filling modules beeing both - Input and Output.
                    if (fCoverModule.HasShadowInstance)
                    {
                        block = fCoverModule.ShadowInstance.Block;
                    }
                }
                else
                {
                    // Use the user relevant instance of the FCover Driverkonzept (KU-AI) for filling all the other module types.
                    if (fCoverModule.HasUserRelevantInstance)
                    {
                        block = fCoverModule.UserRelevantInstance.Block;
                    }
                }

                // The output address is read from the M_SEND struct, while the other values use
                // M_REC.
                if (HasMiMember(block, "M_SEND", "dnSTART_ADDRESS"))
                {
                    startAddressOutput = GetMiMember<T>(block, "M_SEND", "dnSTART_ADDRESS");
                    return true;
                }
            }

            startAddressOutput = default(T);
            return false;
        }

        /// <summary>
        /// Extracts the hardwareIdentifier of the Cover Failsafer Modul.
        /// </summary>
        public static bool TryGetHardwareIdentifierPlus<T>(IFBlock block, out T hardwareIdentifier)
        {
            if (HasMiMember(block, "M_REC", "wHARDWARE_ID"))
            {
                hardwareIdentifier = GetMiMember<T>(block, "M_REC", "wHARDWARE_ID");
                return true;
            }

            hardwareIdentifier = default(T);
            return false;
        }

        /// <summary>
        /// Extracts the fPassivation of the Cover Failsafer Modul.
        /// </summary>
        public static bool TryGetFPassivationPlus<T>(IFBlock block, out T fPassivation)
        {
            if (HasMiMember(block, "M_REC", "bF_PASSIVATION"))
            {
                fPassivation = GetMiMember<T>(block, "M_REC", "bF_PASSIVATION");
                return true;
            }

            fPassivation = default(T);
            return false;
        }

        /// <summary>
        /// Extracts the fCrcSeed of the Cover Failsafer Modul.
        /// </summary>
        public static bool TryGetFCrcSeedPlus(IFModule fModule, string fioAccessVersion, out bool fCrcSeed)
        {
            if (fModule != null)
            {
                ICoverModule fCoverModule = fModule.GetDriverConceptModule<ICoverModule>();

                // Versions above V1.2 take the PROFIsafe mode from UserRelevantCriteria:
                // CRC_Seed32 gives true and LegacyMode gives false. A null criteria or any other
                // mode falls through to a false result. Version V1.2 and older read
                // bNOT_F_CRC_SEED from M_REC instead.
                if (StructureGeneralInfo.IsVersionGreaterThan(fioAccessVersion, "V1.2"))
                {
                    // use new interface
                    if (fCoverModule.UserRelevantCriteria != null)
                    {
                        if (fCoverModule.UserRelevantCriteria.PsMode == ProfisafeMode.PROFIsafe_CRC_Seed32)
                        {
                            fCrcSeed = true;
                            return true;
                        }
                        else if (fCoverModule.UserRelevantCriteria.PsMode == ProfisafeMode.PROFIsafe_LegacyMode)
                        {
                            fCrcSeed = false;
                            return true;
                        }
                    }
                }
                else
                {
                    if (fCoverModule.HasUserRelevantInstance)
                    {
                        IFBlock block = fCoverModule.UserRelevantInstance.Block;
                        if (HasMiMember(block, "M_REC", "bNOT_F_CRC_SEED"))
                        {
                            // The member holds the negated flag, so it is inverted. A member value
                            // of false yields fCrcSeed true, which prints as CRC-Seed32.
                            bool notCrcSeed = GetMiMember<bool>(block, "M_REC", "bNOT_F_CRC_SEED");
                            fCrcSeed = !notCrcSeed;
                            return true;
                        }
                    }
                }
            }

            fCrcSeed = false;
            return false;
        }

        /// <summary>
        /// Extracts the behaviorAfterChannelFault of the Cover Failsafer Modul.
        /// </summary>
        public static bool TryGetFengineBehaviorAfterChannelFaultPlus(IFBlock block, string fioAccessVersion, out int behaviorAfterChannelFault)
        {
            // The -1 value stays in place whenever the member is missing and false is returned.
            behaviorAfterChannelFault = -1; // initialize with an invalid value
            // Versions above V1.2 read bNO_CHG, and older versions read bNO_RIO_NO_CHG, both under
            // M_REC.
            string dataMemberName = StructureGeneralInfo.IsVersionGreaterThan(fioAccessVersion, "V1.2") ? "bNO_CHG" : "bNO_RIO_NO_CHG";

            if (HasMRecMember(block, dataMemberName))
            {
                string stringValue = GetMRecMember(block, dataMemberName);
                // True is returned once the member exists, even when its text converts to -1.
                behaviorAfterChannelFault = GetValueFromBoolDataMemberValue(stringValue);
                return true;
            }

            return false;
        }

        private static bool HasMRecMember(IFBlock block, string dataMemberName)
        {
            return HasMiMember(block, "M_REC", dataMemberName);
        }

        private static string GetMRecMember(IFBlock block, string dataMemberName)
        {
            return GetMiMember(block, "M_REC", dataMemberName);
        }

        /// <summary>
        /// Returns true only when the block is non-null, its interface has the variable, the
        /// variable plays the struct role and it has a child with the given name.
        /// </summary>
        private static bool HasMiMember(IFBlock block, string miName, string dataMemberName)
        {
            if (block != null && block.BlockInterface.HasVariable(miName))
            {
                IFDataMember dataMember = block.BlockInterface.GetVariableByName(miName);
                if (dataMember.AreYouA(DataMemberContext.RoleStruct) && dataMember.GetChildByNameOrDefault(dataMemberName) != null)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Follows the same path as HasMiMember but returns the child's raw Value text. It returns
        /// null if any step of the path is missing.
        /// </summary>
        private static string GetMiMember(IFBlock block, string miName, string dataMemberName)
        {
            if (block != null && block.BlockInterface.HasVariable(miName))
            {
                IFDataMember dataMember = block.BlockInterface.GetVariableByName(miName);

                if (dataMember.AreYouA(DataMemberContext.RoleStruct))
                {
                    IFDataMember childDataMember = dataMember.GetChildByNameOrDefault(dataMemberName);
                    if (childDataMember != null)
                    {
                        return childDataMember.Value;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// The typed variant converts through GetValue&lt;T&gt; and returns default(T) when the
        /// path is missing. Callers check HasMiMember first, so the default appears only for absent
        /// members.
        /// </summary>
        private static T GetMiMember<T>(IFBlock block, string miName, string dataMemberName)
        {
            if (block != null && block.BlockInterface.HasVariable(miName))
            {
                IFDataMember dataMember = block.BlockInterface.GetVariableByName(miName);
                if (dataMember.AreYouA(DataMemberContext.RoleStruct))
                {
                    IFDataMember childDataMember = dataMember.GetChildByNameOrDefault(dataMemberName);
                    if (childDataMember != null)
                    {
                        return childDataMember.GetValue<T>();
                    }
                }
            }

            return default(T);
        }

        /// <summary>
        /// "1" maps to 1 and "0" maps to 0. Otherwise bool.TryParse is tried, which ignores case,
        /// so "True" gives 1 and "false" gives 0. Anything else, including null or empty text,
        /// gives -1.
        /// </summary>
        private static int GetValueFromBoolDataMemberValue(string stringValue)
        {
            if (stringValue == "1")
            {
                return 1;
            }
            else if (stringValue == "0")
            {
                return 0;
            }
            else if (bool.TryParse(stringValue, out var parseResult))
            {
                return parseResult ? 1 : 0;
            }

            return -1;
        }
    }
}
