/*
 * Builds the list of uint object and attribute identifiers for PLC program content. The
 * constructor starts from a fixed array, gathers online extension hooks, lets each hook extend the
 * array with its own type identifiers, and finally copies the whole array into the list in order.
 * Hooks come from OnlineUtilities unless the working context's scope is "CardReader", plus, for
 * AOM version 3 or higher, a hook loaded by name through the DLC manager. The array is replaced,
 * not edited, each time a hook adds types, so later hooks append after earlier ones.
 */
using System.Collections;
using System.Collections.Generic;

using Siemens.Automation.Basics;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.PlcLanguages.BlockLogic.Online;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.Download.Model
{
    internal class PLCProgramTrimmerList : List<uint>
    {
        /// <summary>
        /// Forty-two fixed identifiers; the field is per instance, so replacing it in the
        /// constructor never affects other lists.
        /// </summary>
        private uint[] s_OMSpPLCprogramObjects = {
            2453,  // Ctrl_PLC
            2451,  // Ctrl_PLC.HWConfigurationLoadVersion
            7945,  // Ctrl_PLC.LoadObjectFileCompressed
            8067,  // Ctrl_PLC.TargetVolatileMemorySize
            2543,  // PLCTag.default_value
            7733,  // PLCTag.logical_address
            233,   // PLCTag.name
            2521,  // PLCTag.tag_address
            4578,  // PLCTag.TagComment
            8061,  // PLCTag.UA_RIB
            2527,  // PLCTagTable.tags
            2529,  // PLCTagTable.TargetInterfaceName
            2528,  // PLCTagTable.TargetVariableName
            232,   // PLCTagTable/DataBlock.Name
            3606,  // PLCTagTable/DataBlock.TagTableDefined
            7833,  // TagType.name
            2555,  // DataBlock.data_type
            2551,  // DataBlock.default_value
            2599,  // DataBlock.prog
            2626,  // DataBlock.SCADA
            2624,  // DataBlock.version
            2479,  // ElementaryDataType.initial_value
            3635,  // ElementaryDataType.type_changeable
            4271,  // ElementaryDataType.value
            2023,  // EnumDataType.enums
            2997,  // Event.handler
            2090,  // FBData.datatype
            2058,  // ParameterData.par_type
            2087,  // DTData.ComponentList
            2069,  // FunctionData.actual_def
            2026,  // ArrayData.el_type
            2084,  // ComplexDataType.component
            2061,  // ElementaryParamData.type
            2045,  // EnumComponent.enum_const
            2064,  // EnumConstData.value
            2106,  // FBData.instance
            2109,  // FBData.sources
            2098,  // FCData.instance
            2074,  // Formal.local_ref
            2103,  // Formal.local_var
            2055,  // GroupData.elements
            2080,  // PLCCode.vars
        };

        public PLCProgramTrimmerList(int aomVersion, Siemens.Automation.Basics.IWorkingContext workingContext, Siemens.Automation.ObjectFrame.ICoreObject target)
        {
            List<IIECPLOnlineExtensionHook> onlineExtensionHookList = null;

            // For the "CardReader" scope no installed hooks are gathered, although the DLC hook
            // below may still be added.
            if (workingContext.Scope != "CardReader")
            {
                List<IIECPLOnlineExtensionHook> allOnlineExtensionHooks = OnlineUtilities.GetAllOnlineExtensionHooks(workingContext, target);
                if (allOnlineExtensionHooks != null)
                {
                    onlineExtensionHookList = allOnlineExtensionHooks;
                }
            }

            if (aomVersion >= 3)
            {
                // The result is used only if it implements IIECPLOnlineExtensionHook; otherwise
                // the as-cast gives null and nothing is added.
                IIECPLOnlineExtensionHook item = workingContext.DlcManager.Load("Siemens.Simatic.AlarmServices.LangConnector.LoadFactory") as IIECPLOnlineExtensionHook;

                if (item != null)
                {
                    // The list is created here when no installed hooks were found, so the DLC hook
                    // can be the only entry.
                    if (onlineExtensionHookList == null)
                    {
                        onlineExtensionHookList = new List<IIECPLOnlineExtensionHook>();
                    }
                    onlineExtensionHookList.Add(item);
                }
            }

            if (onlineExtensionHookList != null)
            {
                foreach (IIECPLOnlineExtensionHook onlineExtensionHook in onlineExtensionHookList)
                {
                    // Null entries in the hook list are skipped.
                    if (onlineExtensionHook != null)
                    {
                        IList interestedAttributeList;
                        IList customExtendedTypeList;

                        // pass extend CoreType - CoreTypeSubType
                        var result =
                            onlineExtensionHook.ExpandExplore(out interestedAttributeList, out customExtendedTypeList);

                        // A hook whose ExpandExplore does not succeed contributes nothing; the
                        // interested-attribute output is not used here.
                        if (result.Succeeded)
                        {
                            // Example: with the 42 fixed ids, a first hook reporting 3 types grows
                            // the array to 45 and a second reporting 2 grows it to 47, with the
                            // fixed ids first and each hook's ids in hook order.
                            uint[] dynamicSpPLCProgramObjects = new uint[s_OMSpPLCprogramObjects.Length + customExtendedTypeList.Count];

                            for (int i = 0;  i < s_OMSpPLCprogramObjects.Length; i++)
                            {
                                dynamicSpPLCProgramObjects[i] = s_OMSpPLCprogramObjects[i];
                            }

                            for (int i = 0; i < customExtendedTypeList.Count; i++)
                            {
                                // The cast unboxes, so each reported element must be a boxed uint;
                                // a boxed int would raise InvalidCastException.
                                dynamicSpPLCProgramObjects[s_OMSpPLCprogramObjects.Length + i] = (uint)customExtendedTypeList[i];
                            }

                            s_OMSpPLCprogramObjects = dynamicSpPLCProgramObjects;
                        }
                    }
                }
            }

            // Identifiers are added as they are, with no duplicate check, so an id reported twice
            // appears twice.
            for (int i = 0; i < s_OMSpPLCprogramObjects.Length; i++)
            {
                Add(s_OMSpPLCprogramObjects[i]);
            }
        }
    }
}
