namespace Siemens.Welrator.HwConfiguration.PNFunctions.IODevice.SdbStrategy
{
    using Siemens.Automation.ObjectFrame;
    using Siemens.Welrator.HwConfiguration.Basics.Acf;
    using Siemens.Welrator.HwConfiguration.Basics.AcfExtensions;
    using Siemens.Welrator.HwConfiguration.Basics.Basics;
    using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
    using Siemens.Welrator.HwConfiguration.Basics.Meta;
    using Siemens.Welrator.HwConfiguration.Basics.Utilities;
    using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants;
    using Siemens.Welrator.HwConfiguration.BusinessLogic.Properties;
    using Siemens.Welrator.HwConfiguration.BusinessLogic.Sdb.Parser.DeviceSdb;
    using Siemens.Welrator.HwConfiguration.Model;
    using Siemens.Welrator.HwConfiguration.PNFunctions.Common;
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// Sourcecode of the workaround for ET200s to set the virtual submodules of the MDI correctly. 
    /// </summary>
    [Acf("AcfPnSharedDeviceSdbStrategySimotion")]
    internal class AcfPnSharedDeviceSdbStrategySimotion : AcfPnSharedDeviceSdbStrategy
    {
        /// <summary>
        /// Initializes a new instance of the AcfPnSharedDeviceSdbStrategySimotion class.
        /// </summary>
        /// <param name="acfInfo">acf info</param>        
        public AcfPnSharedDeviceSdbStrategySimotion(IAcfInfo acfInfo) : base(acfInfo) { }

        /// <summary>
        /// Interprets the specified configuration data of the device level
        /// </summary>
        /// <param name="data">like usual structure of sdb records</param>
        public override void InterpretConfigurationData(byte[] data)
        {
            if (data != null)
            {
                //Create dictionary of slots and subslots in the station
                var hwcon = this.interfaceSubmodule.HwcnBasicsFacade;
                // Keys are 1x2 arrays holding {slot, subslot}. Array reference equality would
                // never match, which is why the custom comparer is required.
                var modules = new Dictionary<int[,], ICoreObject>(new ModuleSlotEqualityComparer());

                foreach (ICoreObject module in this.Modules)
                {
                    //ET200s is the only distrubuted station that has interface modules above the SlotRule which can be virtual.
                    int slot = AttributeUtilities.GetPositionNumber(module);
                    foreach (ICoreObject sm in PnNavigationUtility.GetSubmodulesSorted(module))
                    {
                        int subSlot = GetSubmodulesPnSubslotNumberFromCache(hwcon.GetConfigObject(sm));
                        // Add throws when two submodules report the same slot/subslot pair, so a
                        // duplicate position aborts interpretation.
                        int[,] key = { { slot, subSlot } };
                        modules.Add(key, sm);
                    }
                }

                // If the station has no submodules, there is nothing to receive data, so the
                // record is not parsed.
                if (modules.Count == 0)
                {
                    return;
                }

                //Compile sdb-record into logical structure
                //record data does not contain the first 10 byte after UnscaledBlockLength
                var configuration = (IDeviceSdbParser)hwcon.WorkingContext.DlcManager.Load("Siemens.Welrator.HwConfiguration.BusinessLogic.Sdb.Parser.DeviceSdb.DeviceSdbDlc", true);
                // The whole buffer is parsed. Per the note above, it starts after the 10 bytes
                // that follow UnscaledBlockLength.
                IConfiguration deviceconfig = configuration.InitConfiguration(data, 0, data.Length);

                //Split subblocks into parts (started point, length, etc.)                
                if (deviceconfig != null)
                {
                    foreach (ISlotBlock slotBlock in deviceconfig.SlotBlocks)
                    {
                        foreach (ISubmoduleDescription sd in slotBlock.SubmoduleDescriptions)
                        {
                            int[,] moduleKey = { { slotBlock.Slot_Nr, sd.Sub_Slot_Nr } };
                            ICoreObject sm;
                            // Record entries whose slot/subslot has no matching submodule in the
                            // station are skipped silently.
                            if (modules.TryGetValue(moduleKey, out sm))
                            {
                                IConfigBase smConfig = hwcon.GetConfigObject(sm);
                                IMethodData data2 = hwcon.CreateMethodData();
                                data2.Name = "DecompileIODevParamconfig";
                                data2.Arguments["SubBlock"] = sd.GetCompleteDataBlock();
                                smConfig.BaseActions.CallMethod(data2);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Helper class for custom equality comparison in dictionaries.
        /// </summary>
        protected class ModuleSlotEqualityComparer : IEqualityComparer<int[,]>
        {
            /// <summary>
            /// Compares one specific subslot in the station with the modules slot to detect varible BLOCK_PRM submodules.
            /// </summary>
            /// <param name="x">master module slot subslot</param>
            /// <param name="y">slave module slot subslot</param>
            /// <returns>true if equal</returns>
            public bool Equals(int[,] x, int[,] y)
            {
                // A null key never equals anything, not even another null.
                if (x == null || y == null)
                {
                    return false;
                }

                // Module can interpret submodule data if slot and subslot number are equal
                if ((x[0, 0] == y[0, 0]) && (x[0, 1] == y[0, 1]))
                {
                    return true;
                }

                return false;
            }

            /// <summary>
            /// Returns the HashCode
            /// </summary>
            /// <param name="obj">Not used.</param>
            /// <returns>HashCode</returns>
            public int GetHashCode(int[,] obj)
            {
                // This returns the comparer's own hash, so every key lands in the same bucket.
                // Lookups still work through Equals but take linear time. Any replacement hash
                // must agree with Equals on slot and subslot.
                return this.GetHashCode();
            }
        }
    }
}
