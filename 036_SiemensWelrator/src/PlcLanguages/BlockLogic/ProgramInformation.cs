using System;
using System.Linq;
using Siemens.Automation.Basics.Extensions;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.BusinessLogic;
using Siemens.Welrator.Lang.BlockHandling.Interfaces.DataInterfaces;
using Siemens.Welrator.Lang.Model;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.Lang.Symbols.Internal;
using Siemens.Welrator.Lang.Toolbox;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// Utils for working with the <see cref="IProgramInformationSourceData"/>.
    /// </summary>
    public static class ProgramInformation
    {
        /// <summary>
        /// Get LastModification time stamp of ProgramInformation
        /// </summary>
        public static DateTime GetLastTaskCardSettingsModification(ICoreObject controllerTarget)
        {
            if (controllerTarget == null)
            {
                throw new ArgumentNullException(nameof(controllerTarget));
            }

            var programInformationSourceData =
                (IProgramInformationSourceData)GetCoreInterface(controllerTarget, typeof(IProgramInformationSourceData));

            return programInformationSourceData.LastTaskCardSettingsModification;
        }

        /// <summary>
        /// Increments the counter for the not supported after upload objects.
        /// </summary>
        /// <param name="controllerTarget">The target.</param>
        public static void IncrementNotSupportedAfterUpload(ICoreObject controllerTarget)
        {
            if (controllerTarget == null)
            {
                throw new ArgumentNullException(nameof(controllerTarget));
            }

            ChangeNotSupportedCounter(controllerTarget, 1);
        }

        /// <summary>
        /// Decrements the counter for the not supported after upload objects.
        /// </summary>
        /// <param name="controllerTarget">The target.</param>
        public static void DecrementNotSupportedAfterUpload(ICoreObject controllerTarget)
        {
            if (controllerTarget == null)
            {
                throw new ArgumentNullException(nameof(controllerTarget));
            }

            ChangeNotSupportedCounter(controllerTarget, -1);
        }

        private static void ChangeNotSupportedCounter(ICoreObject controllerTarget, int delta)
        {
            IGenericAttributeSet target = GetCoreInterface(controllerTarget);
            // A missing attribute counts as 0.
            int counter = target.GetAttribute<int>("NotSupportedAfterUploadCounter", 0);
            counter += delta;

            // A counter that drops to zero or below removes the attribute, so an extra decrement
            // starting from zero leaves it absent rather than negative.
            object newValue = counter <= 0 ? null : (object)counter;
            target.SetAttribute("NotSupportedAfterUploadCounter", newValue);
        }

        /// <summary>
        /// Forcedly adapt the NotSupportedAfterUploadCounter to the passed reference value
        /// </summary>
        /// <param name="plc"></param>
        /// <param name="referenceValue"></param>
        public static void AdaptNotSupportedAfterUpload(VELVOTROInfo plc, int referenceValue)
        {
            if (plc == null) { throw new ArgumentNullException(nameof(plc)); }

            IGenericAttributeSet target = GetCoreInterface(plc.ControllerTarget);
            // The same rule as the counter: zero or negative values remove the attribute.
            object newValue = referenceValue <= 0 ? null : (object)referenceValue;
            target.SetAttribute("NotSupportedAfterUploadCounter", newValue);
        }

        /// <summary>
        /// Checks if the <see cref="VELVOTROInfo"/> contains not supported objects after upload.
        /// </summary>
        /// <param name="plc"></param>
        /// <returns></returns>
        public static bool ContainsNotSupportedAfterUploadObjects(this VELVOTROInfo plc)
        {
            if (plc == null) { throw new ArgumentNullException(nameof(plc)); }

            // Not Supported objects are only valid after an upload. Since upload in the sense of e.g. an upload action is not available
            // anymore there can be no objects of this type on a PLUS target. Note: On the other hand if we check PlusTargets we can imlement an onloine
            // scenario
            if (plc.IsPlusPLC)
            { return false; }

            return GetCoreInterface(plc.ControllerTarget).GetAttribute<int>("NotSupportedAfterUploadCounter", 0) > 0;
        }

        /// <summary>
        /// Does the ProgramInformation require a complete instance update on the next global user request?
        /// This flag should be set if block attributes have changed that are part of the technological object
        /// instance data interface. This causes proper attribute value evaluation of the block interface factory.
        /// </summary>
        /// <returns>True if instance update is required, otherwise false.</returns>
        public static bool GetNeedsInstanceUpdate(ICoreObject controllerTarget)
        {
            return GetFlag(controllerTarget, "NeedsInstanceUpdate");
        }

        /// <summary>
        /// Set if a complete instance update is required on the next global user request.
        /// This flag should be set if block attributes have changed that are part of the technological object
        /// instance data interface. This causes proper attribute value evaluation of the block interface factory.
        /// </summary>
        /// <param name="controllerTarget">The controller target object</param>
        /// <param name="newValue">if set to <c>true</c> an instance update is required.</param>
        public static void SetNeedsInstanceUpdate(this ICoreObject controllerTarget, bool newValue = true)
        {
            SetFlag(controllerTarget, "NeedsInstanceUpdate", newValue);
        }

        /// <summary>
        /// The level is stored as the enum member name and parsed back with Enum.Parse, so renaming
        /// enum members breaks values that were stored before.
        /// </summary>
        const string s_ExpandoNextBuildLevel = "NextBuildLevel";

        /// <summary>
        /// Get next build level from expando. Build level tells which steps of compiler chain should be started for complete
        /// compile of project.
        /// </summary>
        public static NextBuildLevel GetNextBuildLevel(this VELVOTROInfo plc)
        {
            string stringLevel = (string)GetExpandoInformationAttribute(plc.ControllerTarget, s_ExpandoNextBuildLevel);

            if (stringLevel == null) { return NextBuildLevel.None; }
            // An unknown stored name makes Enum.Parse throw ArgumentException.
            return (NextBuildLevel)Enum.Parse(typeof(NextBuildLevel), stringLevel);
        }

        /// <summary>
        /// Set the next build level in expando. Build level tells which steps of compiler chain should be started for complete
        /// compile of project. SetNextBuildLevel always stores the lowest next build level.
        /// </summary>
        public static void SetNextBuildLevel(VELVOTROInfo plc, NextBuildLevel level)
        {
            if (plc == null) { throw new ArgumentNullException(nameof(plc)); }

            // Symbolic H systems never record a build level.
            if ((plc.HSystem == HSystem.Symbolic))
            { return; }

            IGenericAttributeSet target = GetCoreInterface(plc.ControllerTarget, typeof(IExpandoInformationData));
            string curr = target.GetAttribute<string>(s_ExpandoNextBuildLevel, null);

            if (curr != null)
            {
                var currLevel = (NextBuildLevel)Enum.Parse(typeof(NextBuildLevel), curr);
                // Only a higher enum value replaces the stored one; an equal or lower value leaves
                // it as it is. Example: with Full stored, a later request for a lower level has no
                // effect.
                if (level <= currLevel) { return; }
            }

            target.SetAttribute(s_ExpandoNextBuildLevel, level.ToString());
        }

        /// <summary>
        /// Reset next build level that highest possible build level is used
        /// </summary>
        public static void ResetNextBuildLevel(VELVOTROInfo plc)
        {
            // Removing the attribute makes GetNextBuildLevel return None.
            SetExpandoInformationAttribute(plc.ControllerTarget, s_ExpandoNextBuildLevel, null);
        }

        /// <summary>
        /// Flushes the data associated with the specified plc target.
        /// </summary>
        /// <param name="controllerTarget">The core object of the plc target whose data associated with should be saved.</param>
        public static void FlushData(ICoreObject controllerTarget)
        {
            var programInfoDataBl = GetProgramInformationDataBL(controllerTarget);
            ((IFlushHook)programInfoDataBl).Flush(((IBusinessLogicObject)programInfoDataBl).CoreObject, true);
        }

        /// <summary>
        /// Gets the program information data BL.
        /// </summary>
        /// <param name="blockOrTarget">The ICoreObject representing the controller target of the passed block. If you pass the core object representing
        /// an IEC block it will be recognized and the program information of the favoured controller is returned.</param>
        /// <returns>The <see cref="IProgramInformationDataBL"/>.</returns>
        public static IProgramInformationDataBL GetProgramInformationDataBL(ICoreObject blockOrTarget)
        {
            if (blockOrTarget == null)
            {
                throw new ArgumentNullException(nameof(blockOrTarget));
            }

            var programInformationDataBl = GetProgramInformationObject(blockOrTarget).GetBusinessLogic<IProgramInformationDataBL>("BlockLogic.ProgramInformationDataFactory");
            // Missing business logic is raised as an exception here, so callers never receive
            // null.
            if (programInformationDataBl == null)
            {
                throw new InvalidOperationException("Could not get the ProgramInformationData BL via interface " + nameof(IProgramInformationDataBL));
            }

            return programInformationDataBl;
        }

        /// <summary>
        /// Gets the <see cref="IProgramInformationSourceData"/> associated with the specified blockOrTarget.
        /// </summary>
        /// <param name="blockOrTarget">The ICoreObject representing the controller target of the passed block. If you pass the core object representing
        /// an IEC block it will be recognized and the program information of the favoured controller is returned.</param>
        /// <returns>The <see cref="IProgramInformationSourceData"/>.</returns>
        /// <exception cref="InvalidOperationException"> if program information data can not be found</exception>
        public static ICoreObject GetProgramInformationObject(ICoreObject blockOrTarget)
        {
            var progInfo = TryGetProgramInformationObject(blockOrTarget);
            if (progInfo == null)
            {
                throw new InvalidOperationException("the program information object is missing.");
            }
            return progInfo;
        }

        /// <summary>
        /// Gets the <see cref="IProgramInformationSourceData"/> associated with the specified blockOrTarget.
        /// </summary>
        /// <param name="blockOrTarget">The ICoreObject representing the controller target of the passed block. If you pass the core object representing
        /// an IEC block it will be recognized and the program information of the favoured controller is returned.</param>
        /// <returns>The <see cref="IProgramInformationSourceData"/> if found, null otherwise.</returns>
        public static ICoreObject TryGetProgramInformationObject(ICoreObject blockOrTarget)
        {
            // The cast assumes the target info, when present, implements VELVOTROInfo; otherwise it
            // throws.
            var plcInfo = blockOrTarget == null ?
                null : (VELVOTROInfo)IecplUtilities.GetTargetInfo(blockOrTarget);

            return plcInfo == null ? null : plcInfo.ProgramInfo;
        }

        /// <summary>
        /// Gets the value for the given attribute for the ProgramInformationJSON BL
        /// </summary>
        /// <param name="controllerTarget">The target name</param>
        /// <param name="attributeName">The name of the attribute to retrieve from the ProgramInformation BL.</param>
        /// <param name="defaultValue">The default value to be returned in case the attribute is not set.</param>
        /// <returns>The value of the attribute if found, otherwise the default value provided.</returns>
        public static object GetExpandoInformationAttribute(ICoreObject controllerTarget, string attributeName, object defaultValue = null)
        {
            object value = GetCoreInterface(controllerTarget, typeof(IExpandoInformationData)).GetAttribute(attributeName);

            return value ?? defaultValue;
        }

        /// <summary>
        /// Sets the value for the given attribute for the ProgramInformationJSON BL
        /// </summary>
        /// <param name="controllerTarget">The target name</param>
        /// <param name="attributeName">The name of the attribute to retrieve from the ProgramInformation BL.</param>
        /// <param name="attributeValue">attributeValue to set or null to remove</param>
        public static void SetExpandoInformationAttribute(ICoreObject controllerTarget, string attributeName, object attributeValue)
        {
            GetCoreInterface(controllerTarget, typeof(IExpandoInformationData)).SetAttribute(attributeName, attributeValue);
        }

        /// <summary>
        /// Gets the core interface.
        /// </summary>
        /// <param name="controllerTarget">The controller target.</param>
        /// <param name="interfaceType">Type of the interface.</param>
        /// <returns>The <see cref="IGenericAttributeSet"/>.</returns>
        private static IGenericAttributeSet GetCoreInterface(ICoreObject controllerTarget, Type interfaceType = null)
        {
            // Without an explicit interface the generic expando attributes are used, which is a
            // different store from IExpandoInformationData, so the same name in both holds
            // separate values.
            return GetProgramInformationObject(controllerTarget).GetAttributeSet(interfaceType ?? typeof(ICoreExpandoAttributes)) as IGenericAttributeSet;
        }

        /// <summary>
        /// Gets a flag value from program information
        /// </summary>
        /// <param name="controllerTarget">The controller target name</param>
        /// <param name="attributeName">Flag name</param>
        /// <returns>true if flag is set.</returns>
        private static bool GetFlag(ICoreObject controllerTarget, string attributeName)
        {
            return GetCoreInterface(controllerTarget).GetAttribute<bool>(attributeName, false);
        }

        /// <summary>
        /// Sets a flag value at program information
        /// </summary>
        /// <param name="controllerTarget">The controller target name</param>
        /// <param name="attributeName">Flag name</param>
        /// <param name="flag">Flag value</param>
        private static void SetFlag(ICoreObject controllerTarget, string attributeName, bool flag)
        {
            var programInfo = GetCoreInterface(controllerTarget);
            // A cleared flag is stored as null and so removed, and GetFlag reads the missing entry
            // back as false.
            var val = flag ? (object)true : null; // only store set flags
            programInfo.SetAttribute(attributeName, val);
        }
    }
}
