/*
 * Holds static helpers behind the integrated shared-device property. The getter and setter
 * translate between a submodule's stored shared access and the value edited in the property grid,
 * and the description provider builds undo text. The device-name resolver walks links from
 * submodule to connector, head module and target. The event predicates filter config-object
 * events: link creation or deletion on particular relations, a Name change, or a change of the
 * ES-object-only feature. BuildPossibleValuesForInterfaceSubmodule builds the drop-down list with
 * the same Unknown and OutsideOfProject texts the type converters use.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.CommonServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Welrator.HwConfiguration.Basics.UIConventions;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues;
using Siemens.Welrator.HwConfiguration.Model;
using Siemens.Welrator.HwConfiguration.PNFunctions.Common;
using Siemens.Welrator.HwConfiguration.PNFunctions.IDevice.SharedIDevice;
using Siemens.Welrator.HwConfiguration.PNFunctions.IntegratedSharedDevice.ApplicationService;
using Siemens.Welrator.HwConfiguration.PNFunctions.IntegratedSharedDevice.Dto;
using Siemens.Welrator.HwConfiguration.PNFunctions.IODevice.SharedDevice.PISD.Adapter;
using Siemens.Welrator.HwConfiguration.PNFunctions.IODevice.SharedDevice.PISD.Constants;
using Siemens.Welrator.HwConfiguration.PNFunctions.IODevice.SharedDevice.PISD.Provider;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.IntegratedSharedDevice.Helpers
{
    internal static class SharedDevicePropertyAdapterHelper
    {
        internal static string AccessUnknown => Utility.GetResourceString("Access_Unknown");

        internal static string AccessOutsideOfProject => Utility.GetResourceString("Access_OutsideOfProject");

        /// <summary>
        /// Access with no assigned connector is returned as null; any other state returns the
        /// stored connector id as it is, so a NoAccess assignment yields whatever id is stored.
        /// </summary>
        internal static object GetHandlerSharedIoAssignment(PropertyAdapterBase adapter)
        {
            var sharedAccess = SharedDeviceUtility.GetAccessIntegrated(adapter.CoreObject);

            if (sharedAccess.AssignmentValue == SharedIoAssignment.Access
                && sharedAccess.AssignedIODeviceConnectorId == ObjectId.Null)
            {
                return null;
            }

            return sharedAccess.AssignedIODeviceConnectorId;
        }

        /// <summary>
        /// A null value keeps the defaults, which means Access with ObjectId.Null, the same state
        /// the getter reports as null.
        /// </summary>
        internal static void SetHandlerSharedIoAssignment(PropertyAdapterBase adapter, object propertyValue)
        {
            var assignedObjectId = ObjectId.Null;
            var assignmentValue = SharedIoAssignment.Access;
            // The facade comes from the adapter's service provider when offered, and is otherwise
            // loaded from the core object.
            var facade = adapter.GetService(typeof(IHwcnBasicsFacade)) as IHwcnBasicsFacade
                         ?? CoreObjectExtensions.LoadHwcnBasicsFacadeDlc(adapter.CoreObject);
            if (null != propertyValue)
            {
                switch (propertyValue)
                {
                    case SharedAccessResult sharedAccess:
                        assignedObjectId = sharedAccess.AssignedIODeviceConnectorId;
                        assignmentValue = sharedAccess.AssignmentValue;
                        break;
                    default:
                        // Any other value is parsed from its string form; an id that parses to
                        // ObjectId.Null selects NoAccess, and any other id selects Access.
                        assignedObjectId = ObjectId.Parse(propertyValue.ToString());
                        assignmentValue = assignedObjectId.Equals(ObjectId.Null) ? SharedIoAssignment.NoAccess : SharedIoAssignment.Access;
                        break;
                }
            }
            SharedDeviceUtility.SetAccessIntegrated(adapter.CoreObject, assignmentValue, false, true, facade, assignedObjectId);
        }

        internal static TypeConverter GetIntegratedSharedAccessTypeConverter(TypeConverter baseTypeConverter)
        {
            return new IntegratedSharedAccessTypeConverter(baseTypeConverter);
        }

        internal static void SharedAccessDescriptionProvider(IPropertyAdapter propertyAdapter,
            ICommand command,
            out MultiLanguageString simpleDescription,
            out MultiLanguageString detailedDescription,
            out MultiLanguageString tooltipText)
        {
            // Without a command, all three outputs are set to the literal "default".
            if (null == command)
            {
                simpleDescription = "default";
                detailedDescription = "default";
                tooltipText = "default";
                return;
            }
            // Reads the Name attribute of the adapter's core object so it can be inserted into the
            // undo text.
            var name = AttributeUtilities.GetAttribute((propertyAdapter as PropertyAdapterBase)?.CoreObject, "Siemens.Automation.ObjectFrame.ICoreAttributes", "Name").ToString();

            simpleDescription = new MultiLanguageString("Undo_SharedEvtaLinssignmentChange", typeof(PNFunctions), true, name);
            detailedDescription = "default";
            tooltipText = "default";
        }

        internal static string GetSharedAssignmentDeviceName(IConfigObject interfaceSubmodule)
        {
            var cpuName = string.Empty;
            // A missing SharedIoAssignment attribute reads as 0; a NoAccess value presets the
            // outside-of-project text.
            if (interfaceSubmodule.AttributeAccess.GetAnyAttribute<uint>(
                    "SharedIoAssignment",
                    new AttributeAccessCode(), uint.Parse("0")) == (uint)SharedIoAssignment.NoAccess)
            {
                cpuName = AccessOutsideOfProject;
            }
            var ioDeviceConnector = interfaceSubmodule.LinkAccess.GetLinkedObject((int)DeviceItemBaseData.DeviceItemToAssignedArTwo);
            if (ioDeviceConnector == null)
            {
                // An early return keeps the preset: empty for access, or the outside-of-project
                // text for NoAccess.
                return cpuName;
            }
            var headmodule = ((IConfigObject)ioDeviceConnector).LinkAccess.GetLinkedObject((int)DeviceItemData.HeadModuleToMastersystem);
            if (headmodule == null)
            {
                return cpuName;
            }
            var target = ((IConfigObject)headmodule).LinkAccess.GetLinkedObject((int)DeviceItemData.Target);
            if (null != target)
            {
                // A found target's name overrides the preset, even under NoAccess; for example,
                // NoAccess with a link chain ending at a target named PLC_1 returns PLC_1.
                cpuName = ((IConfigObject)target).AttributeAccess.GetAnyAttribute<string>("Name", new AttributeAccessCode(), string.Empty);
            }

            return cpuName;
        }

        internal static bool IODevice_LinkChanged(object sender, ConfigObjectEventArgs e)
        {
            if (null == sender)
            {
                throw new ArgumentNullException(nameof(sender));
            }
            if (null == e)
            {
                throw new ArgumentNullException(nameof(e));
            }
            // Event was created by connecting the interface submodule to the mastersystem
            var assigned = IsAssignedEvent(e);
            // Event was created by disconnecting the interface submodule
            var unassigned = IsUnassignedEvent(e);
            // True only for creation or deletion of a HeadModuleToMastersystem link; both helpers
            // are evaluated before the result is combined.
            return assigned || unassigned;
        }

        internal static bool AssignedController_ObjectChanged(object sender, ConfigObjectEventArgs e)
        {
            if (null == sender)
            {
                throw new ArgumentNullException(nameof(sender));
            }
            if (null == e)
            {
                throw new ArgumentNullException(nameof(e));
            }
            // True only for an ObjectChangedEventArgs on the Name attribute; other event kinds
            // give false.
            return (e as ObjectChangedEventArgs)?.Attribute == "Name";
        }

        /// <summary>
        /// Unlike the two handlers above, this one does not throw on null and returns false for
        /// anything other than a DeviceItemFeatures change.
        /// </summary>
        internal static bool IODevice_AttributeChanged(object sender, ConfigObjectEventArgs e)
        {
            var changedArgs = e as ObjectChangedEventArgs;

            if (null == changedArgs)
            {
                return false;
            }

            if (changedArgs.Attribute != "DeviceItemFeatures")
            {
                return false;
            }

            // Compares the flag taken from the event's old value with the flag read now from the
            // object; only a change of EsObjectOnly returns true.
            var oldEsObjectOnlyFlag = ((BusinessLogic.Constants.AttributeValues.DeviceItemFeatures)changedArgs.OldValue)
                .HasFlag(BusinessLogic.Constants.AttributeValues.DeviceItemFeatures.EsObjectOnly);

            var newEsObjectOnlyFlag = DeviceItemFeature.Get(changedArgs.ConfigObject.CoreObject).
                EsObjectOnly;

            return !(newEsObjectOnlyFlag == oldEsObjectOnlyFlag);
        }

        internal static bool IsAssignedEvent(ConfigObjectEventArgs e)
        {
            var linkCreatedEventArgs = e as LinkCreatedEventArgs;
            if (linkCreatedEventArgs?.Relation.Id == DeviceItemData.HeadModuleToMastersystem)
            {
                return true;
            }
            return false;
        }

        internal static bool IsUnassignedEvent(ConfigObjectEventArgs e)
        {
            var linkDeletedEventArgs = e as LinkDeletedEventArgs;
            if (linkDeletedEventArgs?.Relation.Id == DeviceItemData.HeadModuleToMastersystem)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Both deletion and creation of the DeviceItemToAssignedArTwo link count as an access
        /// change.
        /// </summary>
        internal static bool IsAccessChanged(ConfigObjectEventArgs e)
        {
            var linkDeletedEventArgs = e as LinkDeletedEventArgs;
            if (linkDeletedEventArgs?.Relation.Id == DeviceItemBaseData.DeviceItemToAssignedArTwo)
            {
                return true;
            }

            var linkCreatedEventArgs = e as LinkCreatedEventArgs;
            return linkCreatedEventArgs?.Relation.Id == DeviceItemBaseData.DeviceItemToAssignedArTwo;
        }

        /// <summary>
        /// Example: controllers C1 and C2 give [C1→id1, C2→id2, OutsideOfProject→ObjectId.Null];
        /// none gives [Unknown→null, OutsideOfProject→ObjectId.Null].
        /// </summary>
        internal static List<NamedValue> BuildPossibleValuesForInterfaceSubmodule(ICoreObject passedObject)
        {
            IList<IControllerHeadmodule> assignableControllers = SharedIDeviceService.GetAssignableControllersFromInterfaceSubmodule(passedObject);
            var returnValue = new List<NamedValue>();
            if (null == assignableControllers || !assignableControllers.Any())
            {
                returnValue.Add(new NamedValue(AccessUnknown, null));
            }
            else
            {
                returnValue.AddRange(assignableControllers.Select(row => new NamedValue(row.Name,
                    ObjectId.Parse(row.IODeviceConnectorId))));
            }
            returnValue.Add(new NamedValue(AccessOutsideOfProject, ObjectId.Null));
            return returnValue;
        }

        /// <summary>
        /// Wires the provider's four repositories into a CollectAssignedControllers instance.
        /// </summary>
        private static ICollectAssignedControllers GetNameCollectorService(
            IIntegratedSharedDeviceRepositoryProvider repositoryProvider)
        {
            return new CollectAssignedControllers(repositoryProvider.DecentralHeadmoduleRepository,
                repositoryProvider.DecentralInterfaceRepository,
                repositoryProvider.IODeviceConnectorRepository,
                repositoryProvider.CPUHeadmoduleRepository);
        }
    }
}
