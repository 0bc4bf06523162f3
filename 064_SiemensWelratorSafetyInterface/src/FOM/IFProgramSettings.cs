using System;
using System.Collections.Generic;
using Siemens.Welrator.Safety.Model;

namespace Siemens.Welrator.Safety.Interface.FOM
{
    /// <summary>
    /// Interface for safety program settings<br/>
    /// <b>NOTE: Do not implement this interface in code outside the failsafe API</b>
    /// </summary>
    public interface IFProgramSettings : IFObject
    {
        /// <summary>
        /// Gets or sets the block number assignment mode
        /// </summary>
        BlockNumberAssignment BlockNumberAssignmentMode { get; set; }

        /// <summary>
        /// Gets the program block ranges
        /// </summary>
        IFProgramBlockRanges BlockRanges { get; }

        /// <summary>
        /// Gets or sets the local data length
        /// </summary>
        int LocaldataLength { get; set; }

        /// <summary>
        /// Determines whether the failsafe mode can be disabled or not
        /// </summary>
        bool SafetyModeCanBeDisabled { get; set; }

        /// <summary>
        /// Gets or sets the flag whether fast commissioning is active
        /// </summary>
        bool FastCommissioningEnabled { get; set; }

        /// <summary>
        /// Gets or sets safety system version
        /// </summary>
        string SafetySystemVersion { get; set; }

        /// <summary>
        /// Event triggered if ConsistentUploadEnabled has changed
        /// </summary>
        event EventHandler ConsistentUploadEnabledChanged;

        /// <summary>
        /// Event triggered if SafetyModeCanBeDisabled has changed by user interaction
        /// </summary>
        event EventHandler SafetyModeCanBeDisabledChanged;

        /// <summary>
        /// Event triggered if SafetySystemVersion has changed
        /// </summary>
        event EventHandler SafetySystemVersionChanged;

        /// <summary>
        /// Event triggered of VariableCommunicationEnabled has changed
        /// </summary>
        event EventHandler VariableCommunicationEnabledChanged;

        /// <summary>
        /// Event triggered of CreationOfDriverIdbWithoutPrefixEnabled has changed
        /// </summary>
        event System.EventHandler CreationOfDriverIdbWithoutPrefixAdapterChanged;

        /// <summary>
        /// Event triggered if SafetyModeDeactivationTimeOut has changed
        /// </summary>
        event System.EventHandler SafetyModeTimeOutChanged;

        /// <summary>
        /// Event triggered when the fast commissioning compile kind has changed
        /// </summary>
        event EventHandler FastCommissioningCompileKindChanged;

        /// <summary>
        /// Determines whether the specified safety feature is supported
        /// </summary>
        /// <param name="safetyFeature">The safety feature to check</param>
        /// <returns>true if the feature is supported, otherwise false</returns>
        bool FeatureIsSupported(SafetyFeature safetyFeature);

        /// <summary>
        /// Gets the status of the specified safety feature
        /// </summary>
        /// <param name="safetyFeature">The safety feature to check</param>
        /// <returns>The status of the feature</returns>
        FeatureStatus GetFeatureStatus(SafetyFeature safetyFeature);

        /// <summary>
        /// Determines whether the safety system version is at least the specified version
        /// </summary>
        /// <param name="version">The minimum version</param>
        /// <returns>true if the safety system version is equal or higher, otherwise false</returns>
        bool IsSafetySystemVersionAtLeast(Version version);

        /// <summary>
        /// Gets the fast commissioning compile kind.
        /// </summary>
        FastCommissioningCompileKind FastCommissioningCompileKind { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the f change log is active.
        /// </summary>
        /// <value>True if f change log is active, otherwise false.</value>
        bool IsFChangeLogActive { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether consistent upload of applied changes is enabled
        /// </summary>
        /// <value>True if consistent upload is enabled, otherwise false</value>
        bool ConsistentUploadEnabled { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether variable communication is enabled
        /// </summary>
        /// <value>True if variable communication is enabled, otherwise false</value>
        bool VariableCommunicationEnabled { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the creation of driver idb without failsafe prefix is enabled<br/>
        /// </summary>
        /// <value>True if the creation is enabled is, otherwise false</value>
        bool CreationOfDriverIdbWithoutPrefixEnabled { get; set; }

        /// <summary>
        /// Gets or sets the compile workflow add-in used for generation
        /// </summary>
        string UsedCompileWorkflowAddIn { get; set; }

        /// <summary>
        /// Gets or sets the F program password plus.
        /// </summary>
        /// <value>The password plus used for generation.</value>
        string FProgramPasswordPlus { get; set; }

        /// <summary>
        /// True if the F program password was changed.
        /// </summary>
        bool FProgramPasswordChanged { get; set; }

        /// <summary>
        /// Gets list of all serial numbers of safetyprogram <see cref="Model.CommonSerialNumbers"/>
        /// </summary>
        IEnumerable<string> SerialNumbers { get; set; }

        /// <summary>
        /// Gets or sets the safety hardware signature<br/>
        /// Legacy propertiy. Be careful using it. In the former framework the hardware signature contains 2 different signature.
        /// 1. For au1 to au7 4Byte: ObjectGenerationDateF
        /// 2. For au8 4 Bytes Safety HW plus functional HW
        /// </summary>
        uint SafetyHardwareSignature { get; set; }

        /// <summary>
        /// Gets or sets the functional hardware signature.
        /// </summary>
        /// <returns>The functional hardware signature<br/>
        /// Legacy propertiy. Be careful using it!!!
        /// In the former framework the hardware signature contains 2 different signature.
        /// 1. For au1 to au7 4Byte: ObjectGenerationDateF
        /// 2. For au8 4 Bytes: Safety HW + functional HW
        /// </returns>
        uint FunctionalHardwareSignature { get; set; }

        /// <summary>
        /// Gets or sets the functional software signature.
        /// </summary>
        /// <returns>The functional software signature of the program. 4 Bytes</returns>
        uint FunctionalSoftwareSignature { get; set; }

        /// <summary>Gets or sets the safety communication address signature</summary>
        uint CommunicationAddressSignature { get; set; }

        /// <summary>
        /// Gets or sets the global db number
        /// </summary>
        uint GlobDBNr { get; set; }

        /// <summary>
        /// Gets or sets the count of compilation by user. The property should be count up to identify if something is generated during the sessions
        /// </summary>
        uint CompileCount { get; set; }

        /// <summary>
        /// Checks if the setting TransientMergeChangeProgramState is set
        /// </summary>
        /// <returns>true if element is set</returns>
        bool TransientMergeChangeProgramState { get; set; }

        /// <summary>Gets or sets a value indicating whether the safety program is failsafe created by using consistent upload</summary>
        bool FailsafeCreatedByConsistentUpload { get; set; }

        /// <summary>
        /// Checks if the setting TransientUpgradeProgramState is set
        /// </summary>
        /// <returns>true if element is set</returns>
        bool TransientUpgradeProgramState { get; set; }

        /// <summary>
        /// Gets or sets FailsafeLastUpgradeTimeStamp property value.
        /// </summary>
        DateTime FailsafeLastUpgradeTimeStamp { get; set; }

        /// <summary>
        /// Checks if the setting ConvertedLogStatus is set
        /// </summary>
        /// <returns>Converted Log Status</returns>
        string FConvertLogStatus { get; set; }

        /// <summary>
        /// Check if the Safetymode can be disabled
        /// </summary>
        bool DisabledSafetyModeTimeoutSupported { get; }

        /// <summary>
        /// Gets or sets the monitoring time for disabling using the OB.
        /// </summary>
        uint SafetyModeDeactivationTimeOut { get; set; }

        /// <summary>
        /// Gets or sets the Overall Signature that is written in Signature Log in case of Convert Project(au6->au7).<br/>
        /// Revitalization Flag will be considered automatically.
        /// </summary>
        string OverallSignatureAfterConvert { get; set; }
    }
}
