/*
 * Exposes a safety CPU's administration node to the Openness object model. It hands out child
 * browsables for runtime groups and settings, and property adapters for the password state, the
 * login state and one or two offline serial numbers. The serial number attributes appear only when
 * the CPU's type information reports IsPlus (first number) or Is1500HSystem (second number), and
 * their adapters get a setter only in those cases. A write is first checked locally for null and
 * format. It is then packed into a named parameter list and run as the S7FP.ChangeSerialNumber
 * command through the command processor, which throws unless the result is Warning or Handled. The
 * CPU and access control objects are fixed at construction and shared by every member.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.CommonServices;
using Siemens.Automation.CommonServices.AccessControl;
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
    /// Browsable representing the safety administration of a safety CPU.
    /// </summary>
    internal class SafetyAdministration : BaseOpennessPropertyContainer, IAttributeProvider
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="Siemens.Welrator.Safety.Openness.Browsable.SafetyAdministration" /> class.
        /// </summary>
        public SafetyAdministration(IBrowsable parent, IWorkingContext workingContext, IFCpu fCpu, IFailsafeAccessControl failsafeAccessControl)
            : base(parent, workingContext, GetSupportedProperties())
        {
            // Both dependencies are rejected here when null, so every later member can dereference
            // m_FCpu and m_FailsafeAccessControl without further checks.
            m_FCpu = fCpu ?? throw new ArgumentNullException("fCpu");
            m_FailsafeAccessControl = failsafeAccessControl ?? throw new ArgumentNullException("failsafeAccessControl");
        }

        #endregion

        #region Public Methods
        /// <summary>
        /// Gets the FCpu containing the SafetyAdministration.
        /// </summary>
        public override IFCpu GetFCpu()
        {
            return m_FCpu;
        }

        /// <summary>
        /// Gets the related objects of the specified relation name matching the browsing filter and behaviors.
        /// </summary>
        protected override IBrowsableCollection OnGetRelatedObjects(string relationName, IBrowsingFilter filter, BrowsableCollectionBehavior collectionBehavior)
        {
            // A CPU that fails validation yields null for every relation name, and no child
            // browsable is built on it.
            if (!OpennessFCpuValidator.IsFCpuValid(m_FCpu))
            {
                return null;
            }

            // Stays null when relationName matches neither branch below, which is what callers get
            // for an unknown relation.
            IBrowsableCollection browsableCollection = null;

            // Only runtime groups that are valid and not deleted are wrapped, each in a new
            // RuntimeGroup whose parent is this node; a program with no such groups gives an empty
            // collection, not null.
            if (relationName == "Siemens.Welrator.Safety.Openness.Relations.SafetyAdministration.RuntimeGroups")
            {
                List<RuntimeGroup> runtimeGroups = new List<RuntimeGroup>();
                IEnumerable<RuntimeGroup> collection = from rtg in m_FCpu.FailsafeProgram.Runtimegroups
                                                       where rtg.IsValid && !rtg.IsDeleted
                                                       select new RuntimeGroup(this, WorkingContext, rtg);
                runtimeGroups.AddRange(collection);
                browsableCollection = new BrowsableCollection(runtimeGroups.ToArray(), collectionBehavior);
            }

            // This relation always yields exactly one SafetySettings child, built from the CPU's
            // FProgramSettings; the two relation names differ, so at most one of these branches
            // runs.
            if (relationName == "Siemens.Welrator.Safety.Openness.Relations.SafetyAdministration.Settings")
            {
                List<SafetySettings> settings = new List<SafetySettings>();
                settings.Add(new SafetySettings(this, WorkingContext, m_FCpu.FProgramSettings, m_FCpu));
                browsableCollection = new BrowsableCollection(settings.ToArray(), collectionBehavior);
            }


            return browsableCollection;
        }

        /// <summary>
        /// Gets an property adapter of the SafetyAdministration by name.
        /// </summary>
        protected override IPropertyAdapter OnGetPropertyAdapter(string name)
        {
            IPropertyAdapter propertyAdapter = null;

            // Names not handled here return null. The two boolean adapters are built with a getter
            // only. The serial number cases return directly because their helpers decide whether
            // the adapter also gets a setter.
            switch (name)
            {
                case "Siemens.Welrator.Safety.Openness.PropertyAdapter.IsSafetyOfflineProgramPasswordSet":
                    // The getter is a lambda over HasPassword, so the value is read when the
                    // adapter invokes it, not when the adapter is created.
                    propertyAdapter = new GenericOpennessPropertyAdapter<bool>(this, name, () => { return m_FCpu.FailsafeProgram.HasPassword; });
                    break;
                case "Siemens.Welrator.Safety.Openness.PropertyAdapter.IsLoggedOnToSafetyOfflineProgram":
                    propertyAdapter = new GenericOpennessPropertyAdapter<bool>(this, name, IsLoggedOnToSafetyOfflineProgram);
                    break;
                case "Siemens.Welrator.Safety.Openness.PropertyAdapter.SafetySettings.Dynamic.OfflineSerialNumber":
                    return CreateOfflineSerialNumberPropertyAdapter();
                case "Siemens.Welrator.Safety.Openness.PropertyAdapter.SafetySettings.Dynamic.HFSecondOfflineSerialNumber":
                    return CreateSecondOfflineSerialNumberPropertyAdapter();
            }

            return propertyAdapter;
        }

        /// <summary>
        /// Gets the supported properties of the SafetyAdministration object.
        /// </summary>
        private static IEnumerable<string> GetSupportedProperties()
        {
            // Each listed name has a matching case in OnGetPropertyAdapter; the two serial number
            // names are also the adapter names that CreateDynamicAttribute points to.
            yield return "Siemens.Welrator.Safety.Openness.PropertyAdapter.IsSafetyOfflineProgramPasswordSet";
            yield return "Siemens.Welrator.Safety.Openness.PropertyAdapter.IsLoggedOnToSafetyOfflineProgram";
            yield return "Siemens.Welrator.Safety.Openness.PropertyAdapter.SafetySettings.Dynamic.OfflineSerialNumber";
            yield return "Siemens.Welrator.Safety.Openness.PropertyAdapter.SafetySettings.Dynamic.HFSecondOfflineSerialNumber";
        }

        /// <summary>
        /// Check if the offline program is protected with a password and the access control has successfully logged in
        /// </summary>
        private bool IsLoggedOnToSafetyOfflineProgram()
        {
            // True only when the offline program has a password and the access control reports
            // AccessRight.Control for the CPU's core object; without a password the &&
            // short-circuits and GetLoginState is not called.
            return (m_FCpu.FailsafeProgram.HasPassword && m_FailsafeAccessControl.GetLoginState(m_FCpu.ExtractEncapsulatedCoreObject()) == AccessRight.Control) ? true : false;
        }
        #endregion

        #region Dynamic Attributes

        /// <summary>
        /// Resolves a short attribute name using the same capability checks as GetAttributes, so a
        /// single lookup and the enumeration agree; an unsupported or unknown name yields null.
        /// </summary>
        IAttribute IAttributeProvider.GetAttribute(string name, IAttributeProviderSupport support)
        {
            switch (name)
            {
                case "OfflineSerialNumber":
                    if (!HasOfflineSerialNumber())
                    {
                        return null;
                    }
                    return CreateDynamicAttribute("OfflineSerialNumber");

                case "HFSecondOfflineSerialNumber":
                    if (!HasSecondOfflineSerialNumber())
                    {
                        return null;
                    }
                    return CreateDynamicAttribute("HFSecondOfflineSerialNumber");
            }
            return null;
        }

        /// <summary>
        /// Built from the same two checks. A CPU where neither IsPlus nor Is1500HSystem holds gets
        /// an empty list, and one where both hold gets both attributes.
        /// </summary>
        IEnumerable<IAttribute> IAttributeProvider.GetAttributes(IAttributeProviderSupport support)
        {
            var result = new List<IAttribute>();
            if (HasOfflineSerialNumber())
            {
                result.Add(CreateDynamicAttribute("OfflineSerialNumber"));
            }

            if (HasSecondOfflineSerialNumber())
            {
                result.Add(CreateDynamicAttribute("HFSecondOfflineSerialNumber"));
            }

            return result;
        }

        /// <summary>
        /// Checks if the FCpu has the offline serial number.
        /// </summary>
        private bool HasOfflineSerialNumber()
        {
            // Capability comes only from the CPU's type information, not from whether serial
            // numbers are stored.
            return m_FCpu.TypeInformation.IsPlus;
        }

        /// <summary>
        /// Checks if the FCpu has the second offline serial number.
        /// </summary>
        private bool HasSecondOfflineSerialNumber()
        {
            return m_FCpu.TypeInformation.Is1500HSystem;
        }
        #endregion

        #region Dynamic Attribute Creation

        /// <summary>
        /// Maps a short name to a string-typed DynamicAttribute whose second argument is the full
        /// adapter name handled in OnGetPropertyAdapter; callers in this class pass only the two
        /// known names, and any other string throws.
        /// </summary>
        private DynamicAttribute CreateDynamicAttribute(string attributeName)
        {
            if (attributeName.Equals("OfflineSerialNumber"))
            {
                return new DynamicAttribute("OfflineSerialNumber",
                                            "Siemens.Welrator.Safety.Openness.PropertyAdapter.SafetySettings.Dynamic.OfflineSerialNumber",
                                            typeof(string));
            }
            else if (attributeName.Equals("HFSecondOfflineSerialNumber"))
            {
                return new DynamicAttribute("HFSecondOfflineSerialNumber",
                                            "Siemens.Welrator.Safety.Openness.PropertyAdapter.SafetySettings.Dynamic.HFSecondOfflineSerialNumber",
                                            typeof(string));
            }

            throw new InvalidOperationException("Could not create unknown dynamic attribute '" + attributeName + "'");
        }
        #endregion

        #region Serial Number PropertyAdapter

        /// <summary>
        /// With the capability, the adapter gets a setter routed through SetOfflineSerialNumber.
        /// Without it, the adapter has only a getter, so the value stays readable but has no write
        /// path here.
        /// </summary>
        private GenericOpennessPropertyAdapter<string> CreateOfflineSerialNumberPropertyAdapter()
        {
            if (HasOfflineSerialNumber())
            {
                return new GenericOpennessPropertyAdapter<string>(this, "Siemens.Welrator.Safety.Openness.PropertyAdapter.SafetySettings.Dynamic.OfflineSerialNumber", () => GetOfflineSerialNumber(), (value) => SetOfflineSerialNumber(value));
            }
            else
            {
                return new GenericOpennessPropertyAdapter<string>(this, "Siemens.Welrator.Safety.Openness.PropertyAdapter.SafetySettings.Dynamic.OfflineSerialNumber", () => GetOfflineSerialNumber());
            }
        }

        /// <summary>
        /// Same split as for the first serial number, keyed on Is1500HSystem; the setter ends up
        /// passing the second-number flag.
        /// </summary>
        private GenericOpennessPropertyAdapter<string> CreateSecondOfflineSerialNumberPropertyAdapter()
        {
            if (HasSecondOfflineSerialNumber())
            {
                return new GenericOpennessPropertyAdapter<string>(this, "Siemens.Welrator.Safety.Openness.PropertyAdapter.SafetySettings.Dynamic.HFSecondOfflineSerialNumber", () => GetSecondOfflineSerialNumber(), (value) => SetSecondOfflineSerialNumber(value));
            }
            else
            {
                return new GenericOpennessPropertyAdapter<string>(this, "Siemens.Welrator.Safety.Openness.PropertyAdapter.SafetySettings.Dynamic.HFSecondOfflineSerialNumber", () => GetSecondOfflineSerialNumber());
            }
        }

        private string GetOfflineSerialNumber()
        {
            // A null collection gives null; otherwise the first entry is returned, and
            // Enumerable.First throws if the collection is empty.
            var serialNumbers = m_FCpu.FProgramSettings.SerialNumbers;
            if (serialNumbers == null)
            {
                return null;
            }
            else
            {
                return serialNumbers.First();
            }
        }

        private void SetOfflineSerialNumber(string value)
        {
            // Both serial numbers use this same command id; only the IsSecondSerialNumber
            // parameter, false by default here, tells them apart.
            SetValueViaCommand("S7FP.ChangeSerialNumber", value);
        }

        private string GetSecondOfflineSerialNumber()
        {
            // A null collection gives null; otherwise the entry at index 1 is returned, and
            // Enumerable.ElementAt throws ArgumentOutOfRangeException when there are fewer than
            // two entries.
            var serialNumbers = m_FCpu.FProgramSettings.SerialNumbers;
            if (serialNumbers == null)
            {
                return null;
            }
            else
            {
                return serialNumbers.ElementAt(1);
            }
        }

        private void SetSecondOfflineSerialNumber(string value)
        {
            // Passes true for secondSerialNumber, which becomes the IsSecondSerialNumber parameter
            // of the shared command.
            SetValueViaCommand("S7FP.ChangeSerialNumber", value, true);
        }

        private void SetValueViaCommand(string commandId, object value, bool secondSerialNumber = false)
        {
            // Null must be rejected before the format check, because StringAllowedAsInputString
            // treats null as allowed.
            if (value == null)
            {
                throw new InvalidSerialNumberException("Serial number must not be null.");
            }

            // Example: "CPU-01/A" passes, while a 17-character value or one containing an
            // underscore throws before any command is created; empty or whitespace-only text
            // passes.
            if (!StringAllowedAsInputString(value as string))
            {
                throw new InvalidSerialNumberException("Serial number has no valid format. Allowed are letters, numbers, / and -, not longer than 16 characters.");
            }

            // The CPU's core object is both the ControllerTarget parameter and the only entry of
            // the command's parameter list built in ExecuteSetValue.
            ICoreObject coreObject = GetFCpu().ExtractEncapsulatedCoreObject();
            NameObjectCollection parameterList = new NameObjectCollection
            {
                ["ControllerTarget"] = coreObject,
                ["SerialNumber"] = value,
                ["IsSecondSerialNumber"] = secondSerialNumber
            };

            ExecuteSetValue(commandId, coreObject, parameterList);
        }

        private bool StringAllowedAsInputString(string inputValue)
        {
            // Empty or whitespace-only input counts as allowed and goes to the command unchanged;
            // only non-blank input must match the serial number pattern.
            if (string.IsNullOrWhiteSpace(inputValue))
            {
                return true;
            }
            return StringHasValidSerialNumberFormat(inputValue);
        }

        private bool StringHasValidSerialNumberFormat(string inputValue)
        {
            // Anchored at both ends, the pattern accepts 1 to 16 characters, each an ASCII letter,
            // digit, slash, space or hyphen; "AB 12-3/4" matches and "ABC_1" does not. A new Regex
            // is built on each call.
            Regex regex = new Regex("^[a-zA-Z0-9/ -]{1,16}$");
            return regex.IsMatch(inputValue);
        }
        #endregion

        #region Command Execution

        private void ExecuteSetValue(string commandId, ICoreObject coreObject, NameObjectCollection parameterList)
        {
            IList parameters = new List<ICoreObject> { coreObject };

            var command = CommandProcessor.CreateCommand(commandId, parameters, parameterList);

            CommandProcessor.Execute(command);
            
            // Warning and Handled both count as success and any other return code throws. When the
            // command returned ValidatorFeedback, the user exception built from it is thrown so
            // its message reaches the caller.
            if (command.CommandResult.ReturnCode != CommandReturnCodes.Warning &&
                command.CommandResult.ReturnCode != CommandReturnCodes.Handled)
            {
                if (command.CommandResult.ReturnValue is ValidatorFeedback feedback)
                {
                    throw feedback.CreateFeedbackUserException();
                }
                else
                {
                    // Fallback when the result carries no feedback; the message names only the
                    // command id.
                    throw new InvalidOperationException($"'{commandId}' could not be executed");
                }
            }
        }
        #endregion

        #region Members
        /// <summary>
        /// Set once in the constructor and non-null from then on; it supplies the failsafe program,
        /// settings, type information and core object used throughout.
        /// </summary>
        private readonly IFCpu m_FCpu;
        /// <summary>
        /// Used only by IsLoggedOnToSafetyOfflineProgram to query the login state.
        /// </summary>
        private readonly IFailsafeAccessControl m_FailsafeAccessControl;
        #endregion
    }
}
