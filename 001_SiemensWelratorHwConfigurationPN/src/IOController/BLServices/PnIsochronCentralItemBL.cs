/*
 * Supplies BL properties for one isochron item, which is a module or a submodule. Each property is
 * registered only when its name is requested. Most getters read attributes straight from the
 * config object and fall back to defaults when an attribute is missing; ClockSyncMode is the only
 * property that can be written. For a submodule, Name and SlotNumber first look up the parent
 * container through ContainerOfSubmodule and put the container's name or position in front,
 * separated by a slash.
 */
namespace Siemens.Welrator.HwConfiguration.PNFunctions.IOController.BLServices
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using Siemens.Automation.ObjectFrame;
    using Siemens.Welrator.HwConfiguration.Basics.Basics;
    using Siemens.Welrator.HwConfiguration.Basics.Utilities;
    using Siemens.Welrator.HwConfiguration.Basics.Utilities.BLWrapper;
    using Siemens.Welrator.HwConfiguration.Basics.Utilities.LogicalExpression;
    using Siemens.Welrator.HwConfiguration.PNFunctions.Constants.BLWrappers;

    /// <summary>
    /// Related objects: the container of a submodule
    /// </summary>
    internal class ContainerOfSubmodule : ContextRelatedObjectsBase
    {
        public ContainerOfSubmodule(ICoreObject submodule) : base(submodule)
        {
        }

        // no default filter
        protected override ILogicalExpression DefaultFilter => null;

        /// <summary>
        /// Returns at most one object, the submodule's container. The result is empty when no
        /// container is found or when a filter is set and rejects the container; a null Filter lets
        /// the container through, and DefaultFilter is null here.
        /// </summary>
        public override IEnumerable<ICoreObject> DefaultRelatedObjects()
        {
            var container = NavigationUtilities.GetContainer(this.Element);

            if (container == null || (this.Filter != null && !this.Filter.LetsThrough(container)))
            {
                return Enumerable.Empty<ICoreObject>();
            }

            return new List<ICoreObject> { container };
        }
    }

    /// <summary>
    /// BL service for Isochron Central items
    /// </summary>
    internal class PnIsochronCentralItemBL : BLServiceBase
    {
        #region Construction

        protected PnIsochronCentralItemBL(string blServiceName, IConfigBase interfaceSubmodule) : base(blServiceName, interfaceSubmodule)
        {

        }

        protected PnIsochronCentralItemBL(string blServiceName, ICoreObject interfaceSubmodule) : base(blServiceName, interfaceSubmodule)
        {
        }

        #endregion

        #region Overrides BLServiceBase

        /// <summary>
        /// A null list is ignored. ClockSyncMode and ClockSyncModeIsReadOnly are not added here;
        /// they only appear when they are requested by name.
        /// </summary>
        protected override void CollectGenericBehavioralPropertyNames(IList<string> behavioralPropertyNames)
        {
            if (behavioralPropertyNames == null)
            {
                return;
            }

            behavioralPropertyNames.Add("Name");
            behavioralPropertyNames.Add("IsochronousModeRequired");
            behavioralPropertyNames.Add("SlotNumber");
        }

        /// <summary>
        /// A name that no case matches registers nothing and raises no error. ClockSyncMode is the
        /// only property with a validator and a setter. ClockSyncMode and ClockSyncModeIsReadOnly
        /// are also the only registrations that pass m_BaseBehaviorInterfaceType.
        /// </summary>
        protected override void OnBLPropertyRegistrationRequest(string blPropertyName)
        {
            switch(blPropertyName)
            {
                case "ClockSyncMode":
                    this.BehaviorManager.RegisterBLProperty<bool, PnIsochronItemBLC.ClockSyncModeBLPCheck>(
                        "ClockSyncMode",
                        ValidateIsochronActivatedBLP,
                        GetClockSyncModeBLP,
                        SetClockSyncModeBLP,
                        false,
                        false,
                        m_BaseBehaviorInterfaceType);
                    break;

                case "Name":
                    this.BehaviorManager.RegisterBLProperty<string>(
                        "Name",
                        GetNameBLP,
                        null,
                        false,
                        false);
                    break;

                case "IsochronousModeRequired":
                    this.BehaviorManager.RegisterBLProperty<bool>(
                        "IsochronousModeRequired",
                        GetIsochronousModeRequiredBLP,
                        null,
                        false,
                        false);
                    break;

                case "SlotNumber":
                    this.BehaviorManager.RegisterBLProperty<string>(
                        "SlotNumber",
                        GetSlotNumberBLP,
                        null,
                        false,
                        false);
                    break;
                    
                case "ClockSyncModeIsReadOnly":
                    this.BehaviorManager.RegisterBLProperty<bool>(
                        "ClockSyncModeIsReadOnly",
                        GetClockSyncModeIsReadOnlyBlp,
                        null,
                        false,
                        false,
                        m_BaseBehaviorInterfaceType);
                    break;
            }
        }

        private string GetNameBLP(AttributeAccessCode code)
        {
            return this.GetName();
        }

        private bool GetClockSyncModeBLP(AttributeAccessCode code)
        {
            return this.GetClockSyncMode(code);
        }

        /// <summary>
        /// Writes the attribute directly and returns the access code from the write, with no
        /// conversion or check here.
        /// </summary>
        private AttributeAccessCode SetClockSyncModeBLP(bool clockSyncMode)
        {
            return this.ConfigObject.AttributeAccess.SetAnyAttribute("ClockSyncMode", clockSyncMode);
        }

        private bool GetIsochronousModeRequiredBLP(AttributeAccessCode code)
        {
            return this.GetIsochronousModeRequired(code);
        }

        private string GetSlotNumberBLP(AttributeAccessCode code)
        {
            return this.GetSlotNumber(code);
        }
        #endregion

        #region Implementation

        /// <summary>
        /// Ignores the value and always returns None, so no value is rejected by this check.
        /// </summary>
        private PnIsochronItemBLC.ClockSyncModeBLPCheck ValidateIsochronActivatedBLP(bool value)
        {
            return PnIsochronItemBLC.ClockSyncModeBLPCheck.None;
        }

        private bool GetClockSyncModeIsReadOnlyBlp(AttributeAccessCode ac)
        {
            // The property is writable when either attribute is true. When both are missing, both
            // default to false and the result is true, meaning read-only.
            if (ConfigObject.AttributeAccess.GetAnyAttribute<bool>("EnableClockSyncModeUI", ac, false) || ConfigObject.AttributeAccess.GetAnyAttribute<bool>("IsClockSyncModeSelected", ac, false))
            {
                return false;
            }

            return true;
        }

        private string GetName()
        {
            var name = string.Empty;

            // For a submodule the result is "containerName/submoduleName", for example
            // "Module_1/Sub_2"; for anything else it is just the object's own name.
            if (DeviceItemType.Get(ConfigObject).Submodule)
            {
                var container = GeneralUtilities.GetRuntimeContainerWithBLExtension(CoreObject, new ContainerOfSubmodule(CoreObject));
                name = string.Format("{0}/{1}", AttributeUtilities.GetName(container), AttributeUtilities.GetName(CoreObject));
            }
            else
            {
                name = AttributeUtilities.GetName(CoreObject);
            }

            return name;
        }

        /// <summary>
        /// Submodule example: container position 2 and no PnSubslotNumber attribute give the
        /// default 1, so the result is "2/1". A module gives its PositionNumber, which is "0" when
        /// the attribute is missing. A submodule without a container, or an item that is neither a
        /// module nor a submodule, gives an empty string.
        /// </summary>
        private string GetSlotNumber(AttributeAccessCode ac)
        {
            var slotNumber = string.Empty;

            if (DeviceItemType.Get(ConfigObject).Submodule)
            {
                var container = GeneralUtilities.GetRuntimeContainerWithBLExtension(CoreObject, new ContainerOfSubmodule(CoreObject));

                if (container != null)
                {
                    var moduleNumber = AttributeUtilities.GetPositionNumber(container);
                    var submoduleNumber = ConfigObject.AttributeAccess.GetAnyAttribute<int>("PnSubslotNumber", ac, 1);

                    slotNumber = string.Format("{0}/{1}", moduleNumber, submoduleNumber);
                }
            }
            else if (DeviceItemType.Get(ConfigObject).Module)
            {
                var moduleNumber = ConfigObject.AttributeAccess.GetAnyAttribute<int>("PositionNumber", ac, 0);
                slotNumber = string.Format("{0}", moduleNumber);
            }

            return slotNumber;
        }

        private bool GetClockSyncMode(AttributeAccessCode code)
        {
            return ConfigObject.AttributeAccess.GetAnyAttribute<bool>("ClockSyncMode", code, false);
        }

        /// <summary>
        /// Reads the attribute "PnIsochroneModeRequired", whose name differs from the BL property
        /// name; the result is false when the attribute is missing.
        /// </summary>
        private bool GetIsochronousModeRequired(AttributeAccessCode ac)
        {
            return ConfigObject.AttributeAccess.GetAnyAttribute("PnIsochroneModeRequired", ac, false);
        }

        #endregion

        /// <summary>
        /// Interface type handed to the BehaviorManager when ClockSyncMode and
        /// ClockSyncModeIsReadOnly are registered.
        /// </summary>
        private Type m_BaseBehaviorInterfaceType = typeof(IBaseBehavior);
    }
}
