/*
 * Marks configuration objects as persistent read-only and creates transfer area mapping relations
 * for IDevice interfaces. SetUploadProxyToReadOnly resolves the logical container of an interface
 * submodule and hands it to IterateSetToReadOnlyDeviceItems, which walks every element below it
 * and sets the flag on each. SetPvcHandlingTransferArea sets or clears the same
 * "IsPersistentReadOnly" attribute on virtual transfer areas and their virtual children, according
 * to a handling code. MethodCreateTransferAreaMappingRule builds a new transfer module relation
 * and returns it only when it can be initialized consistently.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.HwConfiguration.Basics.Acf;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Welrator.HwConfiguration.Model;
using Siemens.Welrator.HwConfiguration.PNFunctions.Common;
using Siemens.Automation.DomainModel;
using SimaticUtil = Siemens.Welrator.HwConfiguration.PNFunctions.Common.Utility;
using NavUtil = Siemens.Welrator.HwConfiguration.Basics.Utilities.NavigationUtilities;
using SiemensObjectFrame = Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.PNFunctions.TransferModule;
using DeviceItemType = Siemens.Welrator.HwConfiguration.Basics.Utilities.DeviceItemType;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.IDevice
{
    /// <summary>
    /// Contains basic acf functionality, parameter, methods for pn mode
    /// </summary>
    public abstract partial class AcfPnModeDeviceIFBase : AcfBase, IAcfIDevice
    {
        /// <summary>
        /// Both headings are resolved from resource keys once, during type initialization, and are
        /// shared by every instance of the class.
        /// </summary>
        internal static readonly string HeadingAddressMappingSubslot = SimaticUtil.GetResourceString("Heading_AddressMappingSubslot");
        internal static readonly string HeadingAddressMappingSlot = SimaticUtil.GetResourceString("Heading_AddressMappingSlot");

        /// <summary>
        /// Sets the attribute Persistent readonly of the devices under IO-Device to `true`
        /// </summary>
        /// <param name="interfaceSubmodule">Interface_Subm. in case of an IDevice</param>
        public static void SetUploadProxyToReadOnly(IConfigBase interfaceSubmodule)
        {
            // A null submodule throws here, whereas SetPvcHandlingTransferArea returns silently on
            // null.
            if (interfaceSubmodule == null)
                throw new ArgumentNullException("interfaceSubmodule");

            IHwcnBasicsFacade basisFacade = interfaceSubmodule.ConfigObject.HwcnBasicsFacade;

            // The walk starts at the node linked as LogicalContainer, not at the interface
            // submodule itself, so items beside the submodule inside that container are marked as
            // well.
            IConfigObject deviceSystemNode = basisFacade.GetConfigObject(interfaceSubmodule.ConfigObject.CoreObject.GetLinkedObject(Siemens.Automation.DomainModel.DeviceItemData.LogicalContainer));

            // With no container node nothing is marked and the call ends quietly.
            if (deviceSystemNode == null)
                return;

            IterateSetToReadOnlyDeviceItems(deviceSystemNode, basisFacade);
        }

        /// <summary>
        /// Sets the attribute IsPersistentReadOnly on all device items below the given item.
        /// </summary>
        /// <param name="item">device item to iterate</param>
        /// <param name="hwcnBasicsFacade">BasicsFacade</param>
        static void IterateSetToReadOnlyDeviceItems(IConfigObject item, IHwcnBasicsFacade hwcnBasicsFacade)
        {
            // Only the Elements link is followed, with case-sensitive reference names; the
            // collection is disposed when the loop ends.
            using (var deviceItemSubElements = ((IConfigObject)item.ConfigObject).ConfigObject.CoreObject.GetLinkedObjects(Siemens.Automation.DomainModel.DeviceItemData.Elements, SiemensObjectFrame.GetLinkedObjectsFlags.CaseSensitiveObjectRefName))
            {
                foreach (ICoreObject subElement in deviceItemSubElements)
                {
                    DeviceItemType type = DeviceItemType.Get(subElement);
                    // The config object is needed both for the recursive call and for flagging the
                    // element afterwards.
                    IConfigObject subElementConfigObj = hwcnBasicsFacade.GetConfigObject(subElement);

                    // For an interface submodule, the first object linked under DeviceItemNodes is
                    // also flagged; any further linked nodes are not.
                    if (type.InterfaceSubmodule)
                    {
                        //check if there is a linked object since we deal with a send interface
                        using (ICoreObjectCollection deviceItemNodeColl = subElement.GetLinkedObjects(Siemens.Welrator.HwConfiguration.Model.DeviceItemData.DeviceItemNodes))
                        {
                            if (deviceItemNodeColl != null && deviceItemNodeColl.Count > 0)
                            {
                                // This uses the same AddAnyAttribute arguments as the per-element
                                // flag below, so both carry the same attribute definition.
                                hwcnBasicsFacade.GetConfigObject(deviceItemNodeColl[0]).AttributeAccess.AddAnyAttribute<bool>("IsPersistentReadOnly", "IsPersistentReadOnly", true, false, true);

                                NavUtil.GetIOConnectors(subElement);
                            }
                        }
                    }

                    //recursion
                    IterateSetToReadOnlyDeviceItems(subElementConfigObj, hwcnBasicsFacade);

                    // The element is flagged only after its whole subtree has been processed, so a
                    // leaf is marked before its parent. Recursion depth equals the depth of the
                    // element hierarchy.
                    subElementConfigObj.AttributeAccess.AddAnyAttribute<bool>("IsPersistentReadOnly", "IsPersistentReadOnly", true, false, true);
                }
            }
        }

        /// <summary>
        /// Sets the PCV handling transfer area. Needed for acfIDevice.
        /// </summary>
        /// <param name="interfaceSubmodule">Interface_Subm. in case of an IDevice</param>
        /// <param name="handling">The handling.</param>
        public static void SetPvcHandlingTransferArea(IConfigBase interfaceSubmodule, short handling)
        {
            // Null input is ignored instead of raising an exception.
            if (interfaceSubmodule == null)
            {
                return;
            }
            // One access code is shared by all reads; GetNew() is passed on each read, so IsOkay
            // describes only the most recent GetAnyAttribute call.
            AttributeAccessCode attrCode = new AttributeAccessCode();

            // The virtual IDevices are collected into a list before any attribute is changed.
            List<IConfigObject> iDevices = NavUtil.GetVirtualIDevices(interfaceSubmodule).ToList();

            var basisFacade = interfaceSubmodule.ConfigObject.HwcnBasicsFacade;
            foreach (var ido in iDevices)
            {
                // Only direct children that are virtual are treated as transfer areas; non-virtual
                // children and their subtrees are skipped.
                foreach (ICoreObject ta in ido.ConfigObject.CoreObject.GetLinkedObjects(Siemens.Welrator.HwConfiguration.Model.DeviceItemData.Children))
                {
                    if (DeviceItemType.IsVirtual(ta))
                    {
                        IConfigObject taConfigObj = basisFacade.GetConfigObject(ta);
                        // When the attribute cannot be read, the value defaults to false and
                        // attrCode is left not okay; the branches below rely on that state.
                        bool persistentReadOnly = taConfigObj.AttributeAccess.GetAnyAttribute<bool>("IsPersistentReadOnly", attrCode.GetNew(), false);

                        // Handling 0 makes the flag true and handling 1 makes it false; any other
                        // value leaves all flags as they are. Example: with handling 0 and no
                        // attribute present, the read gives false with a not-okay code, so the
                        // attribute is added with value true.
                        switch (handling)
                        {
                            case 0:
                                if (!persistentReadOnly)
                                {
                                    // A not-okay code leads to AddAnyAttribute; a successful read
                                    // leads to SetAnyAttribute on the existing attribute.
                                    if (!attrCode.IsOkay)
                                    {
                                        taConfigObj.AttributeAccess.AddAnyAttribute<bool>("IsPersistentReadOnly", "IsPersistentReadOnly", true, false, true);
                                    }
                                    else
                                    {
                                        taConfigObj.AttributeAccess.SetAnyAttribute<bool>("IsPersistentReadOnly", true);
                                    }
                                }
                                break;
                            case 1:
                                // With handling 1 and a missing attribute, the default false means
                                // nothing is written, so no attribute is created.
                                if (persistentReadOnly)
                                {
                                    if (!attrCode.IsOkay)
                                    {
                                        taConfigObj.AttributeAccess.AddAnyAttribute<bool>("IsPersistentReadOnly", "IsPersistentReadOnly", false, false, true);
                                    }
                                    else
                                    {
                                        taConfigObj.AttributeAccess.SetAnyAttribute<bool>("IsPersistentReadOnly", false);
                                    }
                                }
                                break;
                        }



                        //send/receive interface
                        foreach (ICoreObject intf in ta.GetLinkedObjects(Siemens.Welrator.HwConfiguration.Model.DeviceItemData.Children))
                        {
                            // The virtual children of each transfer area follow the same rules as
                            // the area itself. persistentReadOnly is overwritten, and attrCode is
                            // refreshed through GetNew(), so nothing carries over from the
                            // parent's read.
                            if (DeviceItemType.IsVirtual(intf))
                            {
                                IConfigObject intfConfigObj = basisFacade.GetConfigObject(intf);

                                persistentReadOnly = intfConfigObj.AttributeAccess.GetAnyAttribute<bool>("IsPersistentReadOnly", attrCode.GetNew(), false);

                                // The handling codes mean the same here as for the parent transfer
                                // area: 0 sets the flag, 1 clears it, and other values change
                                // nothing.
                                switch (handling)
                                {
                                    case 0:
                                        if (!persistentReadOnly)
                                        {
                                            if (!attrCode.IsOkay)
                                            {
                                                intfConfigObj.AttributeAccess.AddAnyAttribute<bool>("IsPersistentReadOnly", "IsPersistentReadOnly", true, false, true);
                                            }
                                            else
                                            {
                                                intfConfigObj.AttributeAccess.SetAnyAttribute<bool>("IsPersistentReadOnly", true);
                                            }
                                        }
                                        break;
                                    case 1:
                                        if (persistentReadOnly)
                                        {
                                            if (!attrCode.IsOkay)
                                            {
                                                intfConfigObj.AttributeAccess.AddAnyAttribute<bool>("IsPersistentReadOnly", "IsPersistentReadOnly", false, false, true);
                                            }
                                            else
                                            {
                                                intfConfigObj.AttributeAccess.SetAnyAttribute<bool>("IsPersistentReadOnly", false);
                                            }
                                        }
                                        break;
                                }
                            }
                        }
                    }
                }
            }
        }


        /// <summary>
        /// Handles the "CreateTransferAreaMappingRule" method, which creates a new TransferAreaMapping
        /// </summary>
        /// <param name="methodData">The method data holding the parent transfer area; receives the new relation.</param>
        void MethodCreateTransferAreaMappingRule(IMethodData methodData)
        {
            // The "as" cast gives null when the argument is missing or is not an IConfigBase, and
            // that null is passed on into the container.
            IConfigBase transferSubmodule = methodData.Arguments["ParentTransferArea"] as IConfigBase;

            TransferModuleRelationWrapper.InitializeCode consistentFlags;
            // The relation is created before its consistency is checked, and the check below
            // decides whether it is handed back.
            TransferModuleRelationWrapper newRel = TransferModuleRelationWrapper.CreateNewTransferModule(new TransferModuleRelationWrapperContainer(transferSubmodule), false);

            consistentFlags = newRel.CanBeInitializedConsistently;

            // ReturnValue is set only for InitializeOk; for every other code it keeps whatever
            // value it already had, so the caller receives no new relation.
            if (consistentFlags == TransferModuleRelationWrapper.InitializeCode.InitializeOk)
            {
                methodData.ReturnValue = newRel.TransferModuleRelation;
            }
        }
    }
}
