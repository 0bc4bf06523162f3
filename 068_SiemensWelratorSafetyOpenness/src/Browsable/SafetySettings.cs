/*
 * Exposes the failsafe program settings of a safety CPU as an Openness node, with named property
 * adapters for fixed and dynamic settings and one AssignmentOfBlockNumbers child. Reads come
 * straight from the IFProgramSettings object. Most writes are packed into a named parameter list
 * and run as an S7FP command through the command processor, which throws unless the result is
 * Warning or Handled; SafetyModeCanBeDisabled is the exception and is assigned directly. Two
 * dynamic boolean attributes appear only when the CPU supports consistent upload or the settings
 * support variable communication, and their adapters are writable only then. The settings and CPU
 * objects are given at construction and shared by every member.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.CommonServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.Openness.ObjectModel;
using Siemens.Automation.Openness.ObjectModel.Meta;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.Feedback;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Openness.Attribute;
using Siemens.Welrator.Safety.Openness.Exceptions;
using Siemens.Welrator.Safety.Openness.PropertyAdapter;

namespace Siemens.Welrator.Safety.Openness.Browsable
{
    /// <summary>
    /// Browsable representing the safety settings.
    /// </summary>
    internal class SafetySettings : BaseOpennessPropertyContainer, IAttributeProvider
    {
        #region Constructors

        /// <summary>
        /// Neither argument is checked for null here, so a null settings or CPU object surfaces
        /// only when a member first dereferences it; SafetyAdministration passes the CPU's own
        /// FProgramSettings as programSettings.
        /// </summary>
        public SafetySettings(IBrowsable parent, IWorkingContext workingContext, IFProgramSettings programSettings, IFCpu fCpu)
            : base(parent, workingContext, GetSupportedProperties())
        {
            m_ProgramSettings = programSettings;
            m_FCpu = fCpu;
        }
        #endregion

        #region Public methods

        /// <summary>
        /// Gets the supported properties of the Settings object.
        /// </summary>
        private static IEnumerable<string> GetSupportedProperties()
        {
            // Each name here has a case in OnGetPropertyAdapter; the two Dynamic names are also
            // the adapter names that CreateDynamicAttribute points to.
            yield return "Siemens.Welrator.Safety.Openness.PropertyAdapter.SafetySettings.ActivationOfFChangeHistory";
            yield return "Siemens.Welrator.Safety.Openness.PropertyAdapter.SafetySettings.CreateDriverInstanceDataBlocksWithoutPrefix";
            yield return "Siemens.Welrator.Safety.Openness.PropertyAdapter.SafetySettings.SafetyModeCanBeDisabled";
            yield return "Siemens.Welrator.Safety.Openness.PropertyAdapter.SafetySettings.SafetySystemVersion";
            yield return "Siemens.Welrator.Safety.Openness.PropertyAdapter.SafetySettings.Dynamic.EnableConsistentUploadFromFCpu";
            yield return "Siemens.Welrator.Safety.Openness.PropertyAdapter.SafetySettings.Dynamic.EnableFCommunicationIdTag";
        }

        /// <summary>
        /// Gets the related objects of the specified relation name matching the browsing filter and behaviors.
        /// </summary>
        protected override IBrowsableCollection OnGetRelatedObjects(string relationName, IBrowsingFilter filter, BrowsableCollectionBehavior collectionBehavior)
        {
            // A CPU that fails validation gives null before any child is built. Otherwise only the
            // AssignmentOfBlockNumbers relation yields a collection, holding exactly one child
            // that shares these settings and this CPU; any other name yields null.
            if(!OpennessFCpuValidator.IsFCpuValid(m_FCpu))
            {
                return null;
            }

            IBrowsableCollection browsableCollection = null;
            if (relationName == "Siemens.Welrator.Safety.Openness.Relations.SafetyAdministration.AssignmentOfBlockNumbers")
            {
                browsableCollection = new BrowsableCollection(new AssignmentOfBlockNumbers[] { new AssignmentOfBlockNumbers(this, WorkingContext, m_ProgramSettings, m_FCpu) },
                                                               collectionBehavior);
            }

            return browsableCollection;
        }

        /// <summary>
        /// Gets an property adapter of the Settings by name.
        /// </summary>
        protected override IPropertyAdapter OnGetPropertyAdapter(string name)
        {
            // Unknown names return null; each known name gets a freshly built adapter pairing a
            // getter with, for the fixed settings, a setter.
            switch (name)
            {
                case "Siemens.Welrator.Safety.Openness.PropertyAdapter.SafetySettings.ActivationOfFChangeHistory":
                    // Reading uses IsFChangeLogActive, while writing runs the
                    // S7FP.ActivateFChangelog command through SetValueViaCommand.
                    return new GenericOpennessPropertyAdapter<bool>(this, name, GetActivationOfFChangeHistory, SetActivationOfFChangeHistory);
                case "Siemens.Welrator.Safety.Openness.PropertyAdapter.SafetySettings.CreateDriverInstanceDataBlocksWithoutPrefix":
                    // The getter reads the flag from the settings object, but the setter goes
                    // through the command processor, so a write can throw from ExecuteSetValue.
                    return new GenericOpennessPropertyAdapter<bool>(this, name, () => m_ProgramSettings.CreationOfDriverIdbWithoutPrefixEnabled, value => SetValueViaCommand("S7FP.ChangeCreateDriverIdbsWithoutPrefix", value));
                case "Siemens.Welrator.Safety.Openness.PropertyAdapter.SafetySettings.SafetyModeCanBeDisabled":
                    // Unlike the other settings, this setter assigns the property on the settings
                    // object directly, so no command is created and no command result is checked.
                    return new GenericOpennessPropertyAdapter<bool>(this, name, () => m_ProgramSettings.SafetyModeCanBeDisabled, value => m_ProgramSettings.SafetyModeCanBeDisabled = value);
                case "Siemens.Welrator.Safety.Openness.PropertyAdapter.SafetySettings.SafetySystemVersion":
                    // The adapter value is a SafetySystemVersion browsable, not the raw version,
                    // and it can be null; see GetSafetySystemVersion.
                    return new GenericOpennessPropertyAdapter<SafetySystemVersion>(this, name, GetSafetySystemVersion, SetSafetySystemVersion);
                case "Siemens.Welrator.Safety.Openness.PropertyAdapter.SafetySettings.Dynamic.EnableConsistentUploadFromFCpu":
                    return CreateEnableConsistentUploadFromFCpuPropertyAdapter();
                case "Siemens.Welrator.Safety.Openness.PropertyAdapter.SafetySettings.Dynamic.EnableFCommunicationIdTag":
                    return CreateEnableFCommunicationIdTagAdapter();
            }
            return null;
        }

        /// <summary>
        /// Gets the FCpu containing the settings.
        /// </summary>
        public override IFCpu GetFCpu()
        {
            return m_FCpu;
        }
        #endregion

        #region Private methods
        private SafetySystemVersion GetSafetySystemVersion()
        {
            // When the CPU's core object reports IsTRef, no version object is returned. If GetFCpu
            // returns null, the ?. chain gives null, ?? turns it into false, and a version is
            // built anyway.
            if (GetFCpu()?.ExtractEncapsulatedCoreObject().IsTRef ?? false)
            {
                return null;
            }

            // Wraps the raw version from the settings in a new browsable on each call, with this
            // node as its parent.
            return new SafetySystemVersion(this, WorkingContext, m_ProgramSettings.SafetySystemVersion);
        }

        private void SetSafetySystemVersion(SafetySystemVersion safetySystemVersion)
        {
            // The ?. lets one check reject both a null wrapper and a wrapper whose Value is null.
            if (safetySystemVersion?.Value == null)
            {
                throw new InvalidSafetySystemVersionException("Safety system version must not be null.");
            }
            var ssv = safetySystemVersion.Value;
            // The raw Value, not the wrapper, is sent; any rejection by the validating command
            // comes back through the command result handled in ExecuteSetValue.
            SetValueViaCommand("S7FP.ChangeSafetySystemVersionWithValidation", ssv);
        }

        private bool IsVariableCommunicationSupported()
        {
            // Support for the ID tag attribute comes from the settings' feature query for
            // VariableCommunication, not from the CPU.
            return m_ProgramSettings.FeatureIsSupported(SafetyFeature.VariableCommunication);
        }

        #endregion Private methods

        #region Dynamic Attributes
        /// <summary>
        /// Uses the same checks as GetAttributes, so a single lookup and the enumeration agree; an
        /// unsupported or unknown name yields null.
        /// </summary>
        IAttribute IAttributeProvider.GetAttribute(string name, IAttributeProviderSupport support)
        {
            switch (name)
            {
                case "EnableConsistentUploadFromFCpu":
                    if(!m_FCpu.IsConsistentUploadSupported)
                    {
                        return null;
                    }
                    return CreateDynamicAttribute("EnableConsistentUploadFromFCpu");

                case "EnableFCommunicationIdTag":
                    if (!IsVariableCommunicationSupported())
                    {
                        return null;
                    }
                    return CreateDynamicAttribute("EnableFCommunicationIdTag");
            }
            return null;
        }

        /// <summary>
        /// Example: a CPU with consistent upload support but without variable communication gets
        /// only EnableConsistentUploadFromFCpu; with neither, the list is empty.
        /// </summary>
        IEnumerable<IAttribute> IAttributeProvider.GetAttributes(IAttributeProviderSupport support)
        {
            var result = new List<IAttribute>();
            if (m_FCpu.IsConsistentUploadSupported)
            {
                result.Add(CreateDynamicAttribute("EnableConsistentUploadFromFCpu"));
            }

            if (IsVariableCommunicationSupported())
            {
                result.Add(CreateDynamicAttribute("EnableFCommunicationIdTag"));
            }

            return result;
        }

        /// <summary>
        /// Creates a dynamic attribute adapter for consistent upload property
        /// </summary>
        /// <returns>The GenericOpennessPropertyAdapter for the property.</returns>
        private GenericOpennessPropertyAdapter<bool> CreateEnableConsistentUploadFromFCpuPropertyAdapter()
        {
            // With support, the adapter's setter routes through SetEnableConsistentUploadFromFCpu;
            // without it, the adapter has only a getter and the value stays readable.
            if(m_FCpu.IsConsistentUploadSupported)
            {
                return new GenericOpennessPropertyAdapter<bool>(this, "Siemens.Welrator.Safety.Openness.PropertyAdapter.SafetySettings.Dynamic.EnableConsistentUploadFromFCpu", () => GetEnableConsistentUploadFromFCpu(), (value) => SetEnableConsistentUploadFromFCpu(value));
            }
            else
            {
                return new GenericOpennessPropertyAdapter<bool>(this, "Siemens.Welrator.Safety.Openness.PropertyAdapter.SafetySettings.Dynamic.EnableConsistentUploadFromFCpu", () => GetEnableConsistentUploadFromFCpu());
            }
        }

        /// <summary>
        /// Creates a dynamic attribute adapter for ID-Tag
        /// </summary>
        /// <returns>The GenericOpennessPropertyAdapter for the property.</returns>
        private GenericOpennessPropertyAdapter<bool> CreateEnableFCommunicationIdTagAdapter()
        {
            // Same split as for consistent upload, keyed on IsVariableCommunicationSupported.
            if (IsVariableCommunicationSupported())
            {
                return new GenericOpennessPropertyAdapter<bool>(this, "Siemens.Welrator.Safety.Openness.PropertyAdapter.SafetySettings.Dynamic.EnableFCommunicationIdTag", () => GetEnableFCommunicationIdTag(), (value) => SetEnableFCommunicationIdTag(value));
            }
            else
            {
                return new GenericOpennessPropertyAdapter<bool>(this, "Siemens.Welrator.Safety.Openness.PropertyAdapter.SafetySettings.Dynamic.EnableFCommunicationIdTag", () => GetEnableFCommunicationIdTag());
            }
        }

        /// <summary>
        /// Maps a short name to a bool-typed DynamicAttribute whose second argument is the full
        /// adapter name handled in OnGetPropertyAdapter; only the two names used in this class are
        /// known, and any other string throws.
        /// </summary>
        private DynamicAttribute CreateDynamicAttribute(string attributeName)
        {
            if (attributeName.Equals("EnableConsistentUploadFromFCpu"))
            {
                return new DynamicAttribute("EnableConsistentUploadFromFCpu",
                    "Siemens.Welrator.Safety.Openness.PropertyAdapter.SafetySettings.Dynamic.EnableConsistentUploadFromFCpu",
                    typeof(bool));
            }
            else if (attributeName.Equals("EnableFCommunicationIdTag"))
            {
                return new DynamicAttribute("EnableFCommunicationIdTag",
                    "Siemens.Welrator.Safety.Openness.PropertyAdapter.SafetySettings.Dynamic.EnableFCommunicationIdTag",
                    typeof(bool));
            }

            throw new InvalidOperationException("Could not create unknown dynamic attribute '" + attributeName + "'");
        }
        /// <summary>
        /// Gets the Consistent upload property of the Settings object.
        /// </summary>
        /// <returns>True/False for enabled/disabled</returns>
        private bool GetEnableConsistentUploadFromFCpu()
        {
            return m_ProgramSettings.ConsistentUploadEnabled;
        }

        /// <summary>
        /// Gets the variable communication(IdTag) of the Settings object. 
        /// </summary>
        /// <returns>True/False for enabled/disabled</returns>
        private bool GetEnableFCommunicationIdTag()
        {
            return m_ProgramSettings.VariableCommunicationEnabled;
        }

        private void SetEnableFCommunicationIdTag(bool value)
        {
            // The boolean setters here differ only in command id; all go through
            // SetValueViaCommand with the same parameter shape.
            SetValueViaCommand("S7FP.ChangeVariableCommunicationEnabled", value);
        }

        private void SetEnableConsistentUploadFromFCpu(bool value)
        {
            SetValueViaCommand("S7FP.ChangeConsistentUploadEnabled", value);
        }

        private void SetActivationOfFChangeHistory(bool value)
        {
            SetValueViaCommand("S7FP.ActivateFChangelog", value);
        }
        private bool GetActivationOfFChangeHistory()
        {
            return m_ProgramSettings.IsFChangeLogActive;
        }

        private void SetValueViaCommand(string commandId, object value)
        {
            // The value travels as an object under Value, so both booleans and the raw safety
            // system version share this path; RequiresInputValidation is always passed as false,
            // and the core object is both ControllerTarget and the only command parameter.
            ICoreObject coreObject = GetFCpu().ExtractEncapsulatedCoreObject();
            NameObjectCollection parameterList = new NameObjectCollection
             {
                 ["ControllerTarget"] = coreObject,
                 ["Value"] = value,
                 ["RequiresInputValidation"] = false
             };

            ExecuteSetValue(commandId, coreObject, parameterList);
        }

        private void ExecuteSetValue(string commandId, ICoreObject coreObject, NameObjectCollection parameterList)
        {
            IList parameters = new List<ICoreObject> { coreObject };

            var command = CommandProcessor.CreateCommand(commandId, parameters, parameterList);

            CommandProcessor.Execute(command);

            // Warning and Handled count as success and any other return code throws.
            // ValidatorFeedback in the result is turned into its user exception; otherwise an
            // InvalidOperationException naming the command id is thrown.
            if ((command.CommandResult.ReturnCode != CommandReturnCodes.Warning) &&
                (command.CommandResult.ReturnCode != CommandReturnCodes.Handled))
            {
                if (command.CommandResult.ReturnValue is ValidatorFeedback feedback)
                {
                    throw feedback.CreateFeedbackUserException();
                }
                else
                {
                    throw new InvalidOperationException($"'{commandId}' could not be executed");
                }
            }
        }
        #endregion

        #region Members
        /// <summary>
        /// Source of every read and of the feature query; commands do not target it but the CPU's
        /// core object.
        /// </summary>
        private readonly IFProgramSettings m_ProgramSettings;
        /// <summary>
        /// Supplies validity, consistent upload support and the core object that every command
        /// targets.
        /// </summary>
        private readonly IFCpu m_FCpu;
        #endregion
    }
}
